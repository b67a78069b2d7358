/*
 * Freely placed piece that needs a wall directly behind it: valid only when the backward ray hits
 * a collider whose name contains Wall. No collision test runs.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType7 : BuildBlock
    {

        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
        }

        public override Vector3 GetCellPos(Vector3 Pos)
        {
            return Pos;
        }

        string[] NotBuildOn = { "Wall" };
        protected override bool Checks()
        {
            int a = CheckBack(NotBuildOn);
            return (a < 0);
        }
    }
}
