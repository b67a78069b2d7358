/*
 * Checks its block's placement again every physics step, updating its green or red tint.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockMoving : MonoBehaviour
    {

        public BuildBlock buildBlock;

        void FixedUpdate()
        {
            buildBlock.ChecksCanBuild();
        }

    }
}
