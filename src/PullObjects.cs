/*
 * Pools scene objects by prefab name. Get returns an inactive instance from that name's list, or
 * instantiates a new one from the prefab found in the first matching folder of prefabPaths. Return
 * either deactivates the object and parks it under a holder for its name, or destroys it and drops
 * it from the pool. The pool key is the object's name, which AddObject sets to the requested name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PullObjects : MonoBehaviour
{

    private static PullObjects _instance;
    public static PullObjects instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PullObjects>();
            }
            return _instance;
        }
    }

    public Dictionary<string, GameObject> loadPrefab = new Dictionary<string, GameObject>();
    public Dictionary<string, Transform> parents = new Dictionary<string, Transform>();
    /// <summary>
    /// Holds every instance created per name, active or not; an instance counts as free while it is
    /// inactive.
    /// </summary>
    public Dictionary<string, List<GameObject>> child = new Dictionary<string, List<GameObject>>();

    [ContextMenu("Print Stat")]
    public void PrintStat()
    {
        Debug.Log("Load item: " + child.Keys.Count);
        foreach (string key in child.Keys)
        {
            Debug.Log(key + " " + child[key].Count);
        }
    }

    /// <summary>
    /// Searched in order and the first hit wins; the final empty entry tries the bare name.
    /// </summary>
    static string[] prefabPaths = new string[]{
        "prefab/Static/Stones/",
        "prefab/Static/stvol/",
        "prefab/Static/Grass/",
        "prefab/Static/",
        "prefab/Resources/",
        "prefab/Weapon/",
        "prefab/Buildings/",
        "prefab/Bullet/",
        "prefab/Dinos/",
        ""
    };

    //---------------PRELOAD--------
    [ContextMenu("PreLoad")]
    public void PreLoad()
    {
        // Builds seven inactive copies of palm2.
        PreLoad("palm2", 7);
    }

    public void PreLoad(string name, int count)
    {
        // Always creates count new instances, even when free ones already exist.
        for (int i = 0; i < count; i++)
        {
            AddObject(name);
        }
    }

    //---------------PUBLIC METHOD-----
    public static GameObject Get(String name)
    {
        return instance.GetObject(name);
    }

    public static void Return(GameObject obj, bool destroy = false)
    {
        instance.ReturnObject(obj, destroy);
    }

    public GameObject GetObject(String name)
    {
        if (!child.ContainsKey(name)) {
            return AddObject(name);
        }

        // Skips entries that are null after being destroyed elsewhere. The returned object is
        // still inactive, so the caller must activate it; until then, the next Get for the same
        // name returns the same object.
        GameObject result = child[name].Find(
            delegate (GameObject item) {
                return item != null && !item.activeSelf;
            }
        );

        if (result != null){
            return result;
        }
        return AddObject(name);
    }

    public void ReturnObject(GameObject obj, bool destroy = false)
    {
        if (!destroy)
        {
            // The holder is looked up by obj.name. An object the pool did not create still gets a
            // holder, but Get never hands it out because it is in no list.
            obj.transform.parent = GetParent(obj.name);
            obj.SetActive(false);
            return;
        }
        String name = obj.name;
        List<GameObject> list;
        if(child.TryGetValue(name, out list))
        {
            // When the last instance of a name is destroyed, its list and cached prefab are
            // dropped, so the next Get searches prefabPaths again. Its holder in parents stays.
            list.Remove(obj);
            if(list.Count == 0)
            {
                child.Remove(name);  
                loadPrefab.Remove(name);
            }
        }
        GameObject.Destroy(obj);
    }

    //----------MAIN------------

    private GameObject AddObject(String name)
    {
        GameObject item = GetPrefab(name);
        // A prefab that cannot be found gives null, and GetObject passes that null on to the
        // caller.
        if (item == null) {
            return null;
        }

        GameObject result = (GameObject)GameObject.Instantiate(item);
        result.SetActive(false);
        result.name = name;
        result.transform.parent = GetParent(name);
        List<GameObject> nameList;
        if (!child.TryGetValue(result.name, out nameList))
        {
            nameList = new List<GameObject>();
            child.Add(name, nameList);
        }
        nameList.Add(result);
        child[name] = nameList;
        return result;
    }

    private GameObject GetPrefab(String name)
    {
        GameObject item = null;
        if (!loadPrefab.TryGetValue(name, out item))
        {
            for (int i = 0; i < prefabPaths.Length; i++)
            {
                item = QualityManager.GetObject(prefabPaths[i] + name);
                if (item != null)
                    break;
            }
            // Misses are not cached, so every later request for the name searches all ten paths
            // again.
            if (item == null) {
                Debug.Log("Can't load " + name);
                return null;
            }
            loadPrefab.Add(name, item);
        }
        return item;
    }

    private Transform GetParent(String name)
    {
        Transform result;
        if (!parents.TryGetValue(name, out result))
        {
            // Creates one holder per name, named "_" plus the name, under the pool's own
            // transform.
            result = new GameObject() { transform = { parent = this.transform }, name = String.Format("_{0}", name) }.transform;
            parents.Add(name, result);
        }
        return result;
    }
}
