/*
 * Places a piece one of its own block sizes beside the clicked one, along the main direction
 * toward the cursor. It hangs half its own height below the clicked piece's top and checks what
 * lies beneath it.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType3 : BuildBlock
    {

        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
        }

        public override Vector3 GetCellPos(Vector3 Pos)
        {
            if (clickObject)
            {
                Vector3 clickObjPos = clickObject.GetRealPosition();
                // Horizontal placement follows GetPosition, which for a type 1 clicked piece is
                // the position of what that piece is attached to, while height uses the clicked
                // piece's own position.
                Vector3 pos = clickObject.GetPosition();
                Vector3 newPos = (Pos - clickObjPos).normalized;
                // The base FindMaxValue may pick y, which zeroes x and z and leaves the piece
                // centred over the clicked one.
                newPos = FindMaxValue(newPos);
                newPos.x *= blockSize.x;
                newPos.z *= blockSize.z;
                newPos.y = clickObject.blockSize.y - blockSize.y / 2;
                if (clickObject.name.Contains("Floor"))
                {
                    newPos.y -= clickObject.blockSize.y / 2;
                }

                newPos.x += pos.x;
                newPos.z += pos.z;
                newPos.y += clickObjPos.y;
                isInvalidPos = false;
                return newPos;
            }
            else
            {
                isInvalidPos = true;
                return Pos;
            }
        }

        string[] NotBuildOn = { "Roof", "Interior" };
        protected override bool Checks()
        {
            bool aa = !CheckCollision();
            if (!aa)
                return false;
            int a = CheckDown(NotBuildOn);
            // An empty ray result (0) is accepted; only a Roof or Interior hit below refuses the
            // piece.
            return (aa && a >= 0);
        }

    }
}
