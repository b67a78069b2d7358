/*
 * Streams pooled world objects in and out around a target transform, using the cell file written
 * by WorldCellSave. WorldCellLoad reads that file into one WorldCell per stored cell.
 * UpdateCameraDistance derives squared load and unload radii per category. UpdateCells then
 * measures each cell's distance to the target, unloads far categories at once and queues near ones
 * for the LoadPrefab coroutine, nearest first. A timer re-runs UpdateCells each second when the
 * target has entered another grid cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelnoFen.Utility;
using UnityEngine;

namespace BelnoFen.Game.Utility.WorldCell
{
    public class WorldToCellLoad : MonoBehaviour
    {
        public bool isInit;
        public Transform WorldObject;
        public Transform TargetPoint;
        /// <summary>
        /// Indexed like the saved cellInfo list; GetWorldObject fills slots on first use, and
        /// UpdateCells skips empty ones.
        /// </summary>
        public WorldCell[] dictResourcesCell;

        public WorldToCellPointCollection worldPoint;

        /// <summary>
        /// Pending loads, sorted farthest first so LoadPrefab can take the nearest from the end.
        /// </summary>
        private List<LoadingCell> ItemToLoad = new List<LoadingCell>();
        private float cameraDistance;

        private float distLoad = 750;
        private float distDestroy = 875;

        /// <summary>
        /// Each range scales the shared radii for its category; 0 leaves only MinCameraDistance.
        /// </summary>
        [Range(0, 1)]
        public float range_Static = 1f;
        private float distLoad_Static = 750;
        private float distDestroy_Static = 875;

        [Range(0, 1)]
        public float range_Unique = 1f;
        private float distLoad_Unique = 750;
        private float distDestroy_Unique = 875;

        [Range(0, 1)]
        public float range_Animal = 1f;
        private float distLoad_Animal = 750;
        private float distDestroy_Animal = 875;

        private bool IsLoading;
        private Coroutine LoadPrefabCorutine;
        private Vector3 TargetPosition;
        /// <summary>
        /// Grid cell of the target at the last UpdateCells; the timer compares against it.
        /// </summary>
        private Vector3 TargetPointLastCell;

        private void Start()
        {
            UpdateCameraDistance();
            // Called by name, so renaming that method stops the refresh without a compile error;
            // the first run comes after one second, then one each second.
            InvokeRepeating("UpdateCellsFromTimerRepeating", 1, 1);
        }

        [ContextMenu("Find Crab")]
        void FindCrab()
        {
            foreach (WorldCell item in dictResourcesCell)
            {
                foreach (var temp in item.info.animalObjectListTemplate)
                {
                }

            }
        }

        #region InitWorld
        [ContextMenu("Load from file")]
        private void WorldCellLoad()
        {
            Debug.Log("World Load from file");
            worldPoint = WorldToCellPointCollection.Load();


            dictResourcesCell = null;
            // One slot per saved cell, so index i pairs with cellInfo[i].
            dictResourcesCell = new WorldCell[worldPoint.cellInfo.Count];

            PointLoadObjects();

            // After copying, worldPoint is kept only for its grid math in GetCell.
            worldPoint.cellInfo = null;

            isInit = true;
        }

        private void PointLoadObjects()
        {
            int total = worldPoint.cellInfo.Count;
            for (int i = 0; i < total; i++)
            {
                GetWorldObject(i).info = worldPoint.cellInfo[i];
            }
        }

        private WorldCell GetWorldObject(int id)
        {
            if (dictResourcesCell[id] == null)
            {
                dictResourcesCell[id] = new WorldCell();
                dictResourcesCell[id].parent = this.WorldObject;
            }
            return dictResourcesCell[id];
        }
        #endregion

        /// <summary>
        /// Load radius is 2.5 times the camera distance and unload radius 1.5 times that; each
        /// category multiplies both by its range but never goes below MinCameraDistance. Example:
        /// distance 300 gives 750 and 1125, and range 0.5 gives static 375 and 562.5.
        /// </summary>
        public void UpdateCameraDistance()
        {

            cameraDistance = MyGameManager.cameraDistance;
            distLoad = cameraDistance * 2.5f;
            distDestroy = distLoad * 1.5f;

            distLoad_Static = Mathf.Max(MyGameManager.MinCameraDistance, distLoad * range_Static);
            distDestroy_Static = Mathf.Max(MyGameManager.MinCameraDistance, distDestroy * range_Static);

            distLoad_Unique = Mathf.Max(MyGameManager.MinCameraDistance, distLoad * range_Unique);
            distDestroy_Unique = Mathf.Max(MyGameManager.MinCameraDistance, distDestroy * range_Unique);

            distLoad_Animal = Mathf.Max(MyGameManager.MinCameraDistance, distLoad * range_Animal);
            distDestroy_Animal = Mathf.Max(MyGameManager.MinCameraDistance, distDestroy * range_Animal);

            // All radii are squared from here on, e.g. 750 becomes 562500; LoadCell compares them
            // with the getDistanceXZ result as they are.
            distLoad *= distLoad;
            distDestroy *= distDestroy;

            distLoad_Static *= distLoad_Static;
            distDestroy_Static *= distDestroy_Static;

            distLoad_Unique *= distLoad_Unique;
            distDestroy_Unique *= distDestroy_Unique;

            distLoad_Animal *= distLoad_Animal;
            distDestroy_Animal *= distDestroy_Animal;

            // Reapplies the new radii at once; worldPoint and TargetPoint must already be set.
            UpdateCells();
        }

        public void UpdateCells()
        {
            // A running loader is stopped and its queue rebuilt, so no load planned for an old
            // target position runs.
            if (LoadPrefabCorutine != null)
            {
                StopCoroutine(LoadPrefabCorutine);
                LoadPrefabCorutine = null;
            }

            IsLoading = false;

            TargetPosition = TargetPoint.position;
            TargetPointLastCell = worldPoint.GetCell(TargetPosition);

            ItemToLoad.Clear();
            for (int i = 0; i < dictResourcesCell.Length; i++)
            {
                LoadCell(dictResourcesCell[i]);
            }

            if (ItemToLoad.Count > 0)
            {
                LoadPrefabCorutine = StartCoroutine(LoadPrefab());
            }
        }

        private void LoadCell(WorldCell cell)
        {
            if (cell == null)
            {
                return;
            }

            cell.curDist = MyUtils.getDistanceXZ(cell.info.RealPos, TargetPosition);

            // Loading needs a distance of at most the load radius and unloading at least the
            // larger unload radius; a cell between the two keeps its state, so small moves near a
            // border do not toggle it.
            if (!cell.staticIsLoad && cell.curDist <= distLoad_Static)
            {
                ItemToLoadAdd(cell, CellAction.LOAD_STATIC);
            }
            else if (cell.staticIsLoad && cell.curDist >= distDestroy_Static)
            {
                cell.DestroyPrefabStatic();
            }

            if (!cell.uniqueIsLoad && cell.curDist <= distLoad_Unique)
            {
                ItemToLoadAdd(cell, CellAction.LOAD_UNIQUE);
            }
            else if (cell.uniqueIsLoad && cell.curDist >= distDestroy_Unique)
            {
                cell.DestroyPrefabUnique();
            }

            if (!cell.animalIsLoad && cell.curDist <= distLoad_Animal)
            {
                ItemToLoadAdd(cell, CellAction.LOAD_ANIMAL);
            }
            else if (cell.animalIsLoad && cell.curDist >= distDestroy_Animal)
            {
                cell.DestroyPrefabAnimal();
            }
        }

        private void ItemToLoadAdd(WorldCell cell, CellAction action)
        {
            ItemToLoad.Add(new LoadingCell(cell, action));
            // Descending by distance: cells at 10, 50 and 30 sort to 50, 30, 10, so the one at 10
            // loads first.
            ItemToLoad.Sort(delegate (LoadingCell v1, LoadingCell v2)
            {
                return v2.cell.curDist.CompareTo(v1.cell.curDist);
            });
        }

        #region LoadPrefabCorutine
        private IEnumerator LoadPrefab()
        {
            IsLoading = true;
            while (ItemToLoad.Count > 0)
            {
                // One queued action per physics step spreads loading over several steps.
                yield return new WaitForFixedUpdate();
                int last = ItemToLoad.Count - 1;
                IEnumerator method = null;
                switch (ItemToLoad[last].action)
                {
                    case CellAction.LOAD_STATIC:
                        method = ItemToLoad[last].cell.LoadWorldStatic();
                        break;
                    case CellAction.LOAD_UNIQUE:
                        method = ItemToLoad[last].cell.LoadWorldUnique();
                        break;
                    case CellAction.LOAD_ANIMAL:
                        method = ItemToLoad[last].cell.LoadWorldAnimal();
                        break;
                    default:
                        break;
                }
                // Unity runs a yielded IEnumerator as a nested coroutine to its end; the entry is
                // removed only after that.
                yield return method;
                ItemToLoad.RemoveAt(last);
            }
            IsLoading = false;
        }
        #endregion

        private void UpdateCellsFromTimerRepeating()
        {
            // A different cell index gives a nonzero distance and triggers a full refresh;
            // movement inside one cell does not.
            var t1 = worldPoint.GetCell(TargetPoint.position);
            if (MyUtils.getDistanceXZ(t1, TargetPointLastCell) > 0)
            {
                UpdateCells();
            }
        }
    }
}
