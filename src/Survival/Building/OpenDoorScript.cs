/*
 * Plays the door's open and close Animator states by name, choosing inward or outward from
 * InWhatWay, and tracks whether the door counts as open.
 */
using UnityEngine;

namespace Survival.Building
{
    public class OpenDoorScript : MonoBehaviour
    {

        private Animator DoorAnimator;
        public AnimationClip OpenDoorIn;
        public AnimationClip OpenDoorOut;
        public AnimationClip CloseDoorIn;
        public AnimationClip CloseDoorOut;
        /// <summary>
        /// "In" selects the inward states; anything else, including empty, selects the outward
        /// ones.
        /// </summary>
        public string InWhatWay = string.Empty;
        public bool DoorOpen = false;

        public void Start()
        {
            DoorAnimator = GetComponent<Animator>();
        }

        public void OpenDoor()
        {
            if (InWhatWay.CompareTo("In") == 0)
            {
                if (DoorAnimator != null)
                {
                    DoorAnimator.Play("OpenDoorIn");
                }
            }
            else
            {
                if (DoorAnimator != null)
                {
                    DoorAnimator.Play("OpenDoorOut");
                }
            }
            // Set even when no Animator was found, so the open flag does not depend on the
            // animation.
            DoorOpen = true;
        }

        public void CloseDoor()
        {
            if (InWhatWay.CompareTo("In") == 0)
            {
                if (DoorAnimator != null)
                {
                    DoorAnimator.Play("CloseDoorIn");
                }
            }
            else
            {
                if (DoorAnimator != null)
                {
                    DoorAnimator.Play("CloseDoorOut");
                }
            }
            // DoorOpen stays true until a delay of CloseDoorIn's length ends, so OpenDoorHelp
            // ignores entries during the closing animation. CloseDoorIn must be assigned for this
            // line.
            Invoke("TimeCloseDoor", CloseDoorIn.length);
        }

        void TimeCloseDoor()
        {
            InWhatWay = string.Empty;
            DoorOpen = false;
        }
    }
}
