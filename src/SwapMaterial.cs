/*
 * Context-menu tool that walks every GameObject in all loaded scenes, gathers their Image
 * components and assigns mat to the mostly opaque ones whose material is null or whose name
 * contains Default, Fast or mat's own name. Each swapped image's object also gets a
 * LowEffectUpdateSize component if it lacks one. The number of swapped images over the total found
 * is logged at the end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SwapMaterial : MonoBehaviour
{
    public Material mat;

    [ContextMenu("Swap")]
    public void Swap()
    {
        var images = GetAll<Image>();
        int swaped = 0;
        foreach(var image in images)
        {
            // Matching on mat.name means images that already use mat are counted and assigned
            // again on a second run.
            if (image.material == null || image.material.name.Contains("Default") 
                || image.material.name.Contains("Fast") || image.material.name.Contains(mat.name))
            {
                // Only images with alpha above half are swapped; e.g. alpha 0.5 is left alone.
                if (image.color.a > 0.5f)
                {
                    swaped++;
                    image.material = mat;
                    if (image.GetComponent<LowEffectUpdateSize>() == null)
                    {
                        image.gameObject.AddComponent<LowEffectUpdateSize>();
                    }
                }
            }
        }
        Debug.Log( swaped + "/" + images.Count);
    }

    List<T> GetAll<T>()
    {
        List<GameObject> find_obj = new List<GameObject>();
        var scene_count = SceneManager.sceneCount;
        for (int i = 0; i < scene_count; i++)
        {
            var scene = SceneManager.GetSceneAt(i);
            if (scene.isLoaded)
            {
                var root_objects = scene.GetRootGameObjects();
                foreach (var item in root_objects)
                {
                    find_obj.AddRange(GetChilds(item));
                }
            }
        }
        return GetType<T>(find_obj);
    }

    /// <summary>
    /// Depth-first recursive walk returning the parent followed by all its descendants, inactive
    /// ones included.
    /// </summary>
    List<GameObject> GetChilds(GameObject parent)
    {
        List<GameObject> list = new List<GameObject>();
        list.Add(parent);
        var child_count = parent.transform.childCount;
        for (int i = 0; i < child_count; i++)
        {
            var item = parent.transform.GetChild(i).gameObject;
            var in_childs = GetChilds(item);
            list.AddRange(in_childs);
        }
        return list;
    }

    List<T> GetType<T>(List<GameObject> listObjs)
    {
        List<T> list = new List<T>();
        foreach (var item in listObjs)
        {
            // GetComponent returns only the first matching component on each object, so each
            // object adds at most one entry.
            var type = item.GetComponent<T>();
            if (type != null)
            {
                list.Add(type);
            }
        }
        return list;
    }
}
