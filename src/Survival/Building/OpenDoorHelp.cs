/*
 * Trigger zone on one side of a door. It opens the door for any non-trigger collider that enters,
 * and closes it again when that collider leaves the same zone.
 */
using UnityEngine;

namespace Survival.Building
{
    public class OpenDoorHelp : MonoBehaviour
    {

        public OpenDoorScript ODS;

        void OnTriggerEnter(Collider c)
        {
            if (!c.isTrigger)
            {
                if (!ODS.DoorOpen)
                {
                    // A zone named exactly OpenDoorIn opens the door inward; any other name opens
                    // it outward.
                    if (name.CompareTo("OpenDoorIn") == 0)
                    {
                        ODS.InWhatWay = "In";
                    }
                    else
                    {
                        ODS.InWhatWay = "Out";
                    }
                    ODS.OpenDoor();
                }
            }
        }

        void OnTriggerExit(Collider c)
        {
            if (!c.isTrigger)
            {
                if (ODS.DoorOpen)
                {
                    // Only leaving the zone that opened the door closes it; leaving the other zone
                    // does nothing.
                    if (ODS.InWhatWay.CompareTo("In") == 0 && name.CompareTo("OpenDoorIn") == 0)
                    {
                        ODS.CloseDoor();
                    }
                    if (ODS.InWhatWay.CompareTo("Out") == 0 && name.CompareTo("OpenDoorOut") == 0)
                    {
                        ODS.CloseDoor();
                    }
                }
            }
        }
    }
}
