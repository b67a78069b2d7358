/*
 * Freely placed piece that needs support below. Roof, Stairs, Wall or SmallInterior underneath
 * refuse it, plain Interior names are allowed, and any collision refuses it.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType8 : BuildBlock
    {

        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
        }

        public override Vector3 GetCellPos(Vector3 Pos)
        {
            return Pos;
        }

        string[] NotBuildOn = { "Roof", "Stairs", "Wall", "SmallInterior" };

        protected override bool Checks()
        {
            bool aa = !CheckCollision();
            if (!aa)
                return false;
            int a = CheckDown(NotBuildOn);
            return (aa && a > 0);
        }
    }
}
