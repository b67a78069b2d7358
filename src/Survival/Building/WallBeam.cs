/*
 * Decides what a wall end shows (a straight beam, a corner piece or nothing) from three raycasts,
 * two along the wall and one across it. It enables its collider only while something is shown.
 * When its rays find another beam, this one hides and hands the update to that beam.
 */
using UnityEngine;

namespace Survival.Building
{
    public class WallBeam : MonoBehaviour
    {
        public GameObject goAngle;
        public GameObject goBeam;
        /// <summary>
        /// Length of the side rays; the back ray is 1.5 times this.
        /// </summary>
        float dist = 10;
        /// <summary>
        /// Last other beam found by ChechRay. It is not cleared between updates, so once it is set,
        /// the beam or corner choice below is skipped.
        /// </summary>
        private WallBeam collBeam;
        private BoxCollider BC;
        private int Res1;
        private int Res2;
        private int Res3;

        void Awake()
        {
            BC = GetComponent<BoxCollider>();
        }

        public void DisableBeam()
        {
            SetActiveBeam(0);
            BC.enabled = false;
        }

        public void UpdateBeam()
        {
            Vector3 pos = transform.position;
            Res1 = ChechRay(pos, transform.right, dist, Color.green);
            Res2 = ChechRay(pos, -transform.right, dist, Color.red);
            // The back ray starts dist/3 ahead and runs 1.5*dist backward; with dist 10, it covers
            // +3.33 to -11.67 along forward.
            Res3 = ChechRay(pos + (transform.forward * dist / 3), -transform.forward, dist * 1.5f, Color.white);
            SetActiveBeam(0);

            // BC is disabled before handing over, so if it is the collider the neighbour's rays
            // would hit, the neighbour cannot find this beam and call back.
            if (Res1 == 2 || Res2 == 2 || Res3 == 2)
            {
                SetActiveBeam(0);
                BC.enabled = false;
                collBeam.UpdateBeam();
                return;
            }

            if (Res1 != 0 || Res2 != 0 || Res3 != 0)
            {
                if (!collBeam)
                {
                    // Only the right ray hitting a wall gives a corner at 0 degrees, and only the
                    // left gives -90; any other mix shows the straight beam.
                    if (Res1 == 1 && Res2 == 0 && Res3 == 0)
                    {
                        SetActiveBeam(2);
                        goAngle.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    }
                    else if (Res1 == 0 && Res2 == 1 && Res3 == 0)
                    {
                        SetActiveBeam(2);
                        goAngle.transform.localRotation = Quaternion.Euler(0, -90, 0);
                    }
                    else
                    {
                        SetActiveBeam(1);
                    }
                }
            }

            // The collider is enabled only while a beam or corner is visible.
            if (goBeam.activeSelf || goAngle.activeSelf)
            {
                BC.enabled = true;
                return;
            }
            BC.enabled = false;
        }

        void SetActiveBeam(int i)
        {
            switch (i)
            {
                case 0:
                    goBeam.SetActive(false);
                    goAngle.SetActive(false);
                    break;
                case 1:
                    goBeam.SetActive(true);
                    goAngle.SetActive(false);
                    break;
                case 2:
                    goBeam.SetActive(false);
                    // Without an angle object, the corner case falls back to the straight beam.
                    if (goAngle)
                    {
                        goAngle.SetActive(true);
                    }
                    else
                    {
                        goBeam.SetActive(true);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns 0 for no relevant hit, 1 for a House-tagged collider whose name contains Wall,
        /// and 2 for another beam tagged HouseWallBean. A 2 ends the scan and records collBeam; a
        /// later non-matching hit never clears an earlier 1.
        /// </summary>
        private int ChechRay(Vector3 Orig, Vector3 Direct, float dis, Color color)
        {
            Ray r = new Ray(Orig, Direct);
            int RaycastHit = 0;
            var hits = Physics.RaycastAll(r, dis);
            foreach (var hit in hits)
            {
                if (hit.collider.tag.CompareTo("House") == 0)
                {
                    if (hit.collider.name.Contains("Wall"))
                    {
                        RaycastHit = 1;
                    }
                }
                else if (hit.collider.tag.Contains("HouseWallBean") && !hit.collider.gameObject.Equals(gameObject))
                {
                    collBeam = hit.collider.gameObject.GetComponent<WallBeam>();
                    RaycastHit = 2;
                    break;
                }
            }
            return RaycastHit;
        }
    }
}
