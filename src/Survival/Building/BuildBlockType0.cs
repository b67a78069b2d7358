/*
 * Grid-snapped piece whose grid cell is its own collider size and which needs support below. Its
 * optional child object is hidden while placing and shown afterwards, unless CheckPosition with
 * type -1 returns true for the child's position.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType0 : BuildBlock
    {
        public GameObject childObj;

        protected override void InitObjectAction()
        {


            if (childObj != null)
                childObj.SetActive(false);
        }

        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
            if (childObj != null && !SceneIsland.instance.spawnBuildingController.CheckPosition(-1, childObj.transform.position))
                childObj.SetActive(true);
        }

        protected override bool Checks()
        {
            // Both tests run; the piece is valid only with no collision and a downward hit whose
            // name contains none of Roof, Stairs or Interior.
            bool aa = !CheckCollision();
            int a = CheckDown(NotBuildOn);
            return (aa && a > 0);
        }

        private string[] NotBuildOn = { "Roof", "Stairs", "Interior" };
        public override Vector3 GetCellPos(Vector3 Pos)
        {
            Vector3 newPos = Pos;
            // The int casts truncate toward zero, so with size 2, an x of 3.7 snaps to 2 and -3.1
            // snaps to -2. The y axis rounds to the nearest step instead: 0.9 gives (0.9+1)/2 =
            // 0.95, hence 0.
            newPos.x = blockSize.x * (int)(newPos.x / blockSize.x);
            newPos.y = blockSize.y * (int)((newPos.y + (blockSize.y / 2)) / blockSize.y);
            newPos.z = blockSize.z * (int)(newPos.z / blockSize.z);
            if (clickObject)
            {
                if (clickObject.name.Contains("Floor"))
                {
                    newPos.y -= clickObject.blockSize.y / 2;
                }
            }
            return newPos;
        }
    }
}
