/*
 * Attaches a wall piece, with beams at both ends, either on top of a clicked type 1 piece or on
 * the nearest horizontal edge of another clicked piece. When autorotat is set, it turns to face
 * away from that piece. Its beams are hidden while placing and recalculated once the piece is
 * finished.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType1 : BuildBlock
    {
        /// <summary>
        /// Sign of the last non-zero z chosen by FindMaxValue, used when the direction has no z
        /// part; it starts at +1.
        /// </summary>
        private float oldPossZ = 1;
        public WallBeam LeftBeam;
        public WallBeam RightBeam;
        protected override void InitObjectAction()
        {
            if (LeftBeam)
                LeftBeam.DisableBeam();
            if (RightBeam)
                RightBeam.DisableBeam();
        }

        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
            if (LeftBeam)
                LeftBeam.UpdateBeam();
            if (RightBeam)
                RightBeam.UpdateBeam();
        }

        public override Vector3 GetCellPos(Vector3 Pos)
        {
            if (clickObject)
            {
                // Unit direction from the clicked piece's pivot toward the cursor point.
                Vector3 newPos = (Pos - clickObject.GetRealPosition()).normalized;
                if (clickObject.buildType == 1)
                {
                    // Stacking on another type 1 piece: same rotation, placed one clicked height
                    // higher.
                    if (autorotat)
                        transform.rotation = clickObject.GetRotation();
                    newPos = clickObject.GetRealPosition();
                    newPos.y += clickObject.blockSize.y;
                }
                else
                {
                    newPos = FindMaxValue(newPos);

                    if (autorotat)
                    {
                        // A z of +1 or -1 gives a yaw of 90 or -90; an x of +1 gives 180 and an x
                        // of -1 gives 0.
                        if (newPos.z != 0)
                        {
                            transform.rotation = Quaternion.Euler(0, 90 * newPos.z, 0);
                        }
                        else if (newPos.x != 0)
                        {
                            transform.rotation = Quaternion.Euler(0, 90 + 90 * newPos.x, 0);
                        }
                    }

                    // Offset to the clicked piece's edge at its top. For example, a Floor of size
                    // (4,0.2,4) at the origin with the cursor at (3,0,1) gives direction x=1, a
                    // yaw of 180 and a final position of (2,0.1,0).
                    newPos.x = newPos.x * clickObject.blockSize.x / 2;
                    newPos.y = clickObject.blockSize.y;
                    newPos.z = newPos.z * clickObject.blockSize.z / 2;
                    if (clickObject.name.Contains("Stairs"))
                    {
                        newPos.y = 0;
                    }
                    if (clickObject.name.Contains("Floor"))
                    {
                        newPos.y -= clickObject.blockSize.y / 2;
                    }
                    newPos = newPos + clickObject.GetRealPosition();
                }
                isInvalidPos = false;
                return newPos;
            }
            // With nothing clicked, the cursor point is returned and marked invalid.
            isInvalidPos = true;
            return Pos;
        }

        /// <summary>
        /// Ignores y and picks x only when |x| is strictly greater than |z|, so ties go to z. A
        /// direction with no z at all, such as straight up, reuses oldPossZ.
        /// </summary>
        public override Vector3 FindMaxValue(Vector3 newPos)
        {
            newPos.y = 0;
            if ((Mathf.Abs(newPos.x) > Mathf.Abs(newPos.y)) && (Mathf.Abs(newPos.x) > Mathf.Abs(newPos.z)))
            {
                newPos.x = newPos.x / Mathf.Abs(newPos.x);
                newPos.y = newPos.z = 0;
            }
            else
            {
                if (newPos.z != 0)
                {
                    newPos.z = newPos.z / Mathf.Abs(newPos.z);
                    oldPossZ = newPos.z;
                }
                else
                {
                    newPos.z = this.oldPossZ;
                }
                newPos.x = newPos.y = 0;
            }
            return newPos;
        }

        protected override bool Checks()
        {
            bool a = !CheckCollision();
            if (!a)
                return false;
            if (clickObject)
            {
                // Refuses to attach to a type 4 piece or to anything whose name contains Interior;
                // with nothing clicked, only the collision test applies.
                if (clickObject.buildType == 4 || clickObject.name.Contains("Interior"))
                {
                    a = false;
                }
            }
            return a;
        }
    }
}
