/*
 * Door or window insert that takes the clicked piece's exact position and rotation. It is valid
 * only in a wall opening of the matching kind. The objects in disableObject are hidden while
 * placing and shown once the piece is finished.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType2 : BuildBlock
    {
        public GameObject[] disableObject;

        protected override void InitObjectAction()
        {
            SetObjectActive(false);
        }

        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
            SetObjectActive(true);
        }

        private void SetObjectActive(bool value)
        {
            foreach (GameObject obj in disableObject)
            {
                obj.SetActive(value);
            }
        }

        /// <summary>
        /// Left empty, so SetTriggerEnable never switches this piece's triggers.
        /// </summary>
        public override void SetTriggerEnable(bool flag)
        {
        }

        public override Vector3 GetCellPos(Vector3 Pos)
        {
            if (clickObject)
            {
                transform.rotation = clickObject.GetRotation();
                isInvalidPos = false;
                return clickObject.GetRealPosition();
            }
            else
            {
                isInvalidPos = true;
                return Pos;
            }
        }

        /// <summary>
        /// A name containing Window needs a clicked name containing WallWindow, and a name
        /// containing Door needs WallDoor. Any other name, or nothing clicked, is invalid.
        /// </summary>
        protected override bool Checks()
        {
            if (clickObject)
            {
                var flag = !CheckCollision();
                if (!flag)
                    return false;
                if (name.Contains("Window"))
                {
                    return (flag && clickObject.name.Contains("WallWindow"));
                }
                else if (name.Contains("Door"))
                {
                    return (flag && clickObject.name.Contains("WallDoor"));
                }
            }
            return false;
        }
    }
}
