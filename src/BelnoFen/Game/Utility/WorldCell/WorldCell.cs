/*
 * Holds one grid cell's saved templates and the live objects built from them, in three categories:
 * static, unique and animal. Each LoadWorld coroutine first clears its category if it is already
 * loaded, then takes a pooled object per template by name, places and parents it, and records it;
 * unique and animal objects also get their id and are reported to WorldEvents. The matching
 * DestroyPrefab method reports the removal, returns the objects to the pool and clears the list
 * and flag. WorldToCellLoad chooses which of these to call from the cell's distance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelnoFen.Game.Utility.WorldCell
{
    [System.Serializable]
    public class WorldCell
    {
        /// <summary>
        /// Live objects of the cell, filled by the loaders and emptied by the DestroyPrefab
        /// methods.
        /// </summary>
        public List<GameObject> staticObjectChild = new List<GameObject>();
        public List<UniqueObject> uniqueObjectChild = new List<UniqueObject>();
        public List<UniqueObject> animalObjectChild = new List<UniqueObject>();

        public WorldCellInfo info;
        /// <summary>
        /// Set when a load starts and cleared by the matching destroy; WorldToCellLoad reads them
        /// to choose between loading and unloading.
        /// </summary>
        public bool staticIsLoad;
        public bool uniqueIsLoad;
        public bool animalIsLoad;

        public Transform parent;
        /// <summary>
        /// Distance from the cell's RealPos to the target, written by WorldToCellLoad.LoadCell and
        /// used to order loads.
        /// </summary>
        public float curDist;

        public IEnumerator LoadWorldStatic()
        {
            // Reloading a loaded category first returns its objects, so they are not duplicated.
            if (staticIsLoad)
            {
                DestroyPrefabStatic();
            }

            staticIsLoad = true;

            foreach (var item in info.staticObjectListTemplate)
            {
                GameObject obj = PullObjects.Get(item.name);

                // A template whose name yields no pooled object is skipped without error.
                if (obj == null)
                {
                    continue;
                }

                obj.transform.position = item.position;
                obj.transform.rotation = item.rotation;
                obj.transform.localScale = item.scale;
                // Assigning parent this way keeps the world pose just set, so the templates hold
                // world values.
                obj.transform.parent = this.parent;
                obj.SetActive(true);

                staticObjectChild.Add(obj);
            }
            // The single yield comes after all placements, so a whole category appears within one
            // step.
            yield return null;
        }
        public IEnumerator LoadWorldUnique()
        {
            if (uniqueIsLoad)
            {
                DestroyPrefabUnique();
            }

            uniqueIsLoad = true;

            foreach (var item in info.uniqueObjectListTemplate)
            {
                GameObject obj = PullObjects.Get(item.name);

                if (obj == null)
                {
                    continue;
                }

                obj.transform.position = item.position;
                obj.transform.rotation = item.rotation;
                obj.transform.localScale = item.scale;
                obj.transform.parent = this.parent;

                UniqueObject uobj = obj.GetComponent<UniqueObject>();
                uobj.uniqueId = item.uniqueId;
                uobj.Show();
                uniqueObjectChild.Add(uobj);
            }

            // Sent once with the whole list after every object is shown, with true here and false
            // in DestroyPrefabUnique.
            WorldEvents.UpdateWorldCell(uniqueObjectChild, UniqueObjectType.Unique, true);
            yield return null;
        }
        public IEnumerator LoadWorldAnimal()
        {
            if (animalIsLoad)
            {
                DestroyPrefabAnimal();
            }

            animalIsLoad = true;

            foreach (var item in info.animalObjectListTemplate)
            {
                GameObject obj = PullObjects.Get(item.name);

                if (obj == null)
                {
                    continue;
                }

                obj.transform.position = item.position;
                obj.transform.rotation = item.rotation;
                obj.transform.localScale = item.scale;
                obj.transform.parent = this.parent;

                var aci = obj.GetComponent<AnimalComponentManager>();
                aci.SetNPC();

                UniqueObject uobj = obj.GetComponent<UniqueObject>();
                uobj.uniqueId = item.uniqueId;
                uobj.Show();
                animalObjectChild.Add(uobj);
            }

            WorldEvents.UpdateWorldCell(animalObjectChild, UniqueObjectType.Animal, true);
            yield return null;
        }

        public void DestroyPrefabStatic()
        {
            staticIsLoad = false;

            // Walks from the end so RemoveAt never shifts an index still to be visited.
            for (int i = staticObjectChild.Count; i > 0; i--)
            {
                PullObjects.Return(staticObjectChild[i - 1], false);
                staticObjectChild.RemoveAt(i - 1);
            }
            staticObjectChild.Clear();
        }
        public void DestroyPrefabUnique()
        {
            uniqueIsLoad = false;
            // The event goes out before the objects are hidden and returned, while the list still
            // holds them.
            WorldEvents.UpdateWorldCell(uniqueObjectChild, UniqueObjectType.Unique, false);

            for (int i = uniqueObjectChild.Count; i > 0; i--)
            {
                uniqueObjectChild[i - 1].Hide();
                PullObjects.Return(uniqueObjectChild[i - 1].gameObject, false);
                uniqueObjectChild.RemoveAt(i - 1);
            }
            uniqueObjectChild.Clear();
        }

        public void DestroyPrefabAnimal()
        {
            animalIsLoad = false;
            WorldEvents.UpdateWorldCell(animalObjectChild, UniqueObjectType.Animal, false);

            for (int i = animalObjectChild.Count; i > 0; i--)
            {
                // A destroyed object compares equal to null under Unity's overloaded operator; it
                // is not returned to the pool, but its slot is still removed.
                if (animalObjectChild[i - 1] != null)
                {
                    if (animalObjectChild[i - 1].gameObject != null)
                    {
                        PullObjects.Return(animalObjectChild[i - 1].gameObject, true);
                    }
                }
                animalObjectChild.RemoveAt(i - 1);
            }
            animalObjectChild.Clear();
        }
    }

    /// <summary>
    /// Saved data for one grid cell: CellPos is its integer grid index with y zero, RealPos the
    /// world point of that index, and one template list per category.
    /// </summary>
    [System.Serializable]
    public class WorldCellInfo
    {
        public SerializableVector3 CellPos;
        public SerializableVector3 RealPos;
        public List<WorldStaticObjectTemplate> staticObjectListTemplate = new List<WorldStaticObjectTemplate>();
        public List<WorldUniqueObjectTemplate> uniqueObjectListTemplate = new List<WorldUniqueObjectTemplate>();
        public List<WorldUniqueObjectTemplate> animalObjectListTemplate = new List<WorldUniqueObjectTemplate>();
    }
}
