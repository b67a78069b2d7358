/*
 * Defines the world grid, stores for each occupied cell the templates that fall into it, and reads
 * and writes that data as one BinaryFormatter file. InitSize fixes the origin and the cell step
 * from two corners. The Add methods map each template position to a cell with GetCell and append
 * it to that cell's info, creating the info on first use. GetCell and GetPosition convert between
 * world positions and cell indices on the x–z plane.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace BelnoFen.Game.Utility.WorldCell
{
    [System.Serializable]
    public class WorldToCellPointCollection
    {
        /// <summary>
        /// Static, so BinaryFormatter does not save it; only InitSize reads it.
        /// </summary>
        public static int CELL_SIZE = 300;

        [SerializeField]
        private SerializableVector3 vPointLD;
        [SerializeField]
        private SerializableVector3 vPointRU;
        /// <summary>
        /// World size of one cell step per axis, set by InitSize.
        /// </summary>
        [SerializeField]
        private SerializableVector3 vDelta;

        [SerializeField]
        private int cellCount;

        public List<WorldCellInfo> cellInfo = new List<WorldCellInfo>();

        /// <summary>
        /// FileMode.Create replaces any existing file.
        /// </summary>
        public void Save(string path)
        {
            BinaryFormatter bFormatter = new BinaryFormatter();
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                bFormatter.Serialize(stream, this);
            }
        }

        public static WorldToCellPointCollection Load()
        {
            string path = GetPath();

            // A missing file yields null rather than an exception.
            if (!File.Exists(path))
            {
                return null;
            }
            byte[] buf = File.ReadAllBytes(path);

            MemoryStream ms = new MemoryStream();
            BinaryFormatter bFormatter = new BinaryFormatter();

            ms.Write(buf, 0, buf.Length);
            ms.Seek(0, System.IO.SeekOrigin.Begin);

            var res = (WorldToCellPointCollection)bFormatter.Deserialize(ms);

            return res;
        }

        public static string GetPath()
        {
            return Application.dataPath + "/Editor/GameData/ItemsPoint.bytes";
        }

        public void InitSize(Vector3 LD, Vector3 RU)
        {
            vPointLD = LD;
            vPointRU = RU;

            float size = Mathf.Max(vPointRU.x - vPointLD.x, vPointRU.z - vPointLD.z);
            // Example: extents of 1000 by 600 with CELL_SIZE 300 give 1000/300 + 0.5 ≈ 3.83,
            // rounded to 4 cells per side; the steps are then 250 and 150, so cells follow each
            // axis's extent.
            cellCount = Mathf.RoundToInt(size / CELL_SIZE + 0.5f);

            vDelta.x = (vPointRU.x - vPointLD.x) / cellCount;
            vDelta.y = (vPointRU.y - vPointLD.y) / cellCount;
            vDelta.z = (vPointRU.z - vPointLD.z) / cellCount;
        }

        public void AddStaticObjects(List<WorldStaticObjectTemplate> objs)
        {
            foreach (var item in objs)
            {
                WorldCellInfo wci = GetWorldCellInfo(item.position);
                wci.staticObjectListTemplate.Add(item);
            }
        }

        public void AddUniqueObjects(List<WorldUniqueObjectTemplate> objs)
        {
            foreach (var item in objs)
            {
                WorldCellInfo wci = GetWorldCellInfo(item.position);
                wci.uniqueObjectListTemplate.Add(item);
            }
        }

        public void AddAnimalObjects(List<WorldUniqueObjectTemplate> objs)
        {
            foreach (var item in objs)
            {
                WorldCellInfo wci = GetWorldCellInfo(item.position);
                wci.animalObjectListTemplate.Add(item);
            }
        }

        private WorldCellInfo GetWorldCellInfo(Vector3 itemPos)
        {
            Vector3 targetGetCell = GetCell(itemPos);
            // Cell indices are whole numbers stored as floats, so a distance under 1 means the
            // same cell; the search is linear over all cells.
            WorldCellInfo wci = cellInfo.Find(delegate (WorldCellInfo match)
            {
                return (match.CellPos - targetGetCell).magnitude < 1f;
            });

            if (wci != null)
            {
                return wci;
            }

            // Cells are created only for positions that receive an object, so cellInfo holds
            // occupied cells only.
            wci = new WorldCellInfo();
            wci.CellPos = targetGetCell;
            wci.RealPos = GetPosition(targetGetCell);
            cellInfo.Add(wci);

            return wci;
        }

        public Vector3 GetCell(Vector3 targetPosition)
        {
            // Adding 0.5 before the int cast rounds to the nearest index for points past LD, e.g.
            // offset 380 with step 250 gives 1.52 + 0.5 → 2; y is always 0.
            int x = (int)((targetPosition.x - vPointLD.x) / vDelta.x + 0.5f);
            int y = 0;
            int z = (int)((targetPosition.z - vPointLD.z) / vDelta.z + 0.5f);
            return new Vector3(x, y, z);
        }

        public Vector3 GetPosition(Vector3 targetCell)
        {
            Vector3 res;
            // Inverse of GetCell for the grid point: index 2 with step 250 gives LD.x + 500.
            res.x = vPointLD.x + vDelta.x * targetCell.x;
            res.y = 0;
            res.z = vPointLD.z + vDelta.z * targetCell.z;
            return res;
        }

        public List<WorldUniqueObjectTemplate> GetUniqueObject(string tag)
        {
            return null;
        }
    }
}
