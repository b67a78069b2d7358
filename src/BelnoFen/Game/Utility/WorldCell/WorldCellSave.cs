/*
 * Editor tool, run from the component's context menu, that bakes the scene into the cell file. It
 * collects templates from the active direct children of every object marked with
 * WorldGroupeStaticObject, WorldGroupeUniqueObject or WorldGroupeAnimalObject. It then sizes a
 * grid between the two corner transforms, bins each template into its cell and writes the
 * collection to WorldToCellPointCollection.GetPath(). WorldToCellLoad reads that file back at run
 * time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelnoFen.Game.Utility.WorldCell
{
    public class WorldCellSave : MonoBehaviour
    {
        /// <summary>
        /// Corners of the world area: LD becomes the grid origin, and the larger of the x and z
        /// extents to RU sets the cell count.
        /// </summary>
        public Transform vPointLD;
        public Transform vPointRU;

        /// <summary>
        /// Target edge length of a cell in world units; InitSize rounds the count, so the actual
        /// cells can differ.
        /// </summary>
        public int CELL_SIZE = 300;

        [ContextMenu("Save World Item Position from Group")]
        public void SaveWorldPosition()
        {
            string path = WorldToCellPointCollection.GetPath();
            Debug.Log("Save Start");

            WorldToCellPointCollection wtc = new WorldToCellPointCollection();
            var StaticObject = GetStaticObjectTemplate();
            var UniqueObjects = GetUniqueObjectsTemplate();
            var AnimalObjects = GetAnimalObjectsTemplate();

            Debug.Log("StaticObjects " + StaticObject.Count);
            Debug.Log("UniqueObjects " + UniqueObjects.Count);
            Debug.Log("AnimalObjects " + AnimalObjects.Count);

            // The static CELL_SIZE must be set before InitSize, which reads it; BinaryFormatter
            // does not write static fields, so this value counts only through the grid InitSize
            // builds from it.
            WorldToCellPointCollection.CELL_SIZE = CELL_SIZE;
            wtc.InitSize(vPointLD.position, vPointRU.position);
            wtc.AddStaticObjects(StaticObject);
            wtc.AddUniqueObjects(UniqueObjects);
            wtc.AddAnimalObjects(AnimalObjects);

            Debug.Log(wtc.cellInfo.Count);

            wtc.Save(path);
            Debug.Log("Save End");
        }

        private List<WorldStaticObjectTemplate> GetStaticObjectTemplate()
        {
            List<WorldStaticObjectTemplate> listWT = new List<WorldStaticObjectTemplate>();
            foreach (var item in GameObject.FindObjectsOfType<WorldGroupeStaticObject>())
            {
                Transform gropeObject = item.transform;

                for (int j = gropeObject.childCount - 1; j >= 0; j--)
                {
                    Transform child = gropeObject.GetChild(j);

                    // Only the child's own active flag is checked; inactive children are left out
                    // of the file.
                    if (!child.gameObject.activeSelf)
                    {
                        continue;
                    }

                    // The name is the key WorldCell later passes to PullObjects.Get; if no pooled
                    // object answers to it, the object is skipped at load time.
                    string name = child.name;
                    Vector3 pos = child.position;
                    // World scale is stored; WorldCell writes it back to localScale under the cell
                    // parent.
                    Vector3 scale = child.lossyScale;
                    Quaternion rotate = child.rotation;
                    listWT.Add(new WorldStaticObjectTemplate(name, pos, rotate, scale));
                }
            }
            return listWT;
        }

        private List<WorldUniqueObjectTemplate> GetUniqueObjectsTemplate()
        {
            List<WorldUniqueObjectTemplate> listWT = new List<WorldUniqueObjectTemplate>();
            foreach (var item in GameObject.FindObjectsOfType<WorldGroupeUniqueObject>())
            {
                Transform gropeObject = item.transform;

                for (int j = gropeObject.childCount - 1; j >= 0; j--)
                {
                    Transform child = gropeObject.GetChild(j);

                    if (!child.gameObject.activeSelf)
                    {
                        continue;
                    }

                    // Children without a UniqueObject have no id to store and are skipped.
                    UniqueObject uo = child.GetComponent<UniqueObject>();

                    if (uo == null)
                    {
                        continue;
                    }

                    string name = child.name;
                    Vector3 pos = child.position;
                    Vector3 scale = child.lossyScale;
                    Quaternion rotate = child.rotation;
                    listWT.Add(new WorldUniqueObjectTemplate(uo.uniqueId, name, pos, rotate, scale));
                }
            }
            return listWT;
        }

        /// <summary>
        /// Same scan as for unique objects, but over WorldGroupeAnimalObject groups, with the
        /// templates going to the animal list.
        /// </summary>
        private List<WorldUniqueObjectTemplate> GetAnimalObjectsTemplate()
        {
            List<WorldUniqueObjectTemplate> listWT = new List<WorldUniqueObjectTemplate>();
            foreach (var item in GameObject.FindObjectsOfType<WorldGroupeAnimalObject>())
            {
                Transform gropeObject = item.transform;

                for (int j = gropeObject.childCount - 1; j >= 0; j--)
                {
                    Transform child = gropeObject.GetChild(j);

                    if (!child.gameObject.activeSelf)
                    {
                        continue;
                    }

                    UniqueObject uo = child.GetComponent<UniqueObject>();

                    if (uo == null)
                    {
                        continue;
                    }

                    string name = child.name;
                    Vector3 pos = child.position;
                    Vector3 scale = child.lossyScale;
                    Quaternion rotate = child.rotation;
                    listWT.Add(new WorldUniqueObjectTemplate(uo.uniqueId, name, pos, rotate, scale));
                }
            }
            return listWT;
        }
    }
}
