/*
 * Like BuildBlockType3, places a piece one of its own block sizes beside the clicked one along the
 * main direction. It rests on the clicked piece's top instead of hanging below it, and on a Roof
 * it keeps the roof's own height.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType4 : BuildBlock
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
                Vector3 pos = clickObject.GetPosition();
                Vector3 newPos = (Pos - clickObjPos).normalized;
                newPos = FindMaxValue(newPos);
                newPos.x *= blockSize.x;
                newPos.z *= blockSize.z;
                // Anything other than a Roof gives one clicked height up, which the next step
                // lowers by half of that height for a Floor.
                newPos.y = clickObject.name.Contains("Roof") ? 0 : clickObject.blockSize.y;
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

        string[] NotBuildOn = { "Roof", "Stairs" };
        protected override bool Checks()
        {
            bool aa = !CheckCollision();
            if (!aa)
                return false;
            int a = CheckDown(NotBuildOn);
            // Nothing below is acceptable; only a Roof or Stairs hit below refuses the piece.
            return (aa && a >= 0);
        }
    }
}
