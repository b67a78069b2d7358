/*
 * Freely placed piece, valid only with no collision and something below whose name contains none
 * of Roof, Stairs, Wall or Interior.
 */
using UnityEngine;
using DG.Tweening;

namespace Survival.Building
{
    public class BuildBlockType6 : BuildBlock
    {

        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
        }

        public override Vector3 GetCellPos(Vector3 Pos)
        {
            return Pos;
        }

        /// <summary>
        /// Matching is by substring, so Wall also excludes names such as WallDoor.
        /// </summary>
        string[] NotBuildOn = { "Roof", "Stairs", "Wall", "Interior" };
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
