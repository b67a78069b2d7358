/*
 * Editor context-menu commands. They set the first or second entry of materials as the shared
 * material of every renderer under each direct child, nested descendants included.
 */
using UnityEngine;

public class MaterialsSwap : MonoBehaviour {

    public Material[] materials;

    [ContextMenu("Material 1")]
    public void SetMaterial1()
    {
        // materials needs at least one entry here and two for SetMaterial2.
        SetMaterialWithChild(transform, materials[0]);
    }

    [ContextMenu("Material 2")]
    public void SetMaterial2()
    {
        SetMaterialWithChild(transform, materials[1]);
    }

    private void SetMaterialWithChild(Transform parent, Material mat)
    {
        int ChildCount = parent.childCount;
        // Only the children's hierarchies change; a renderer on this object itself is left alone.
        for (int i = 0; i < ChildCount; i++)
        {
            Transform child = transform.GetChild(i);

            SetMaterialFromChild(child, mat);
        }
    }

    private void SetMaterial(Transform child, Material mat)
    {
        Renderer rend = child.GetComponent<Renderer>();

        if (rend != null)
        {
            rend.sharedMaterial = mat;
        }
    }


    private void SetMaterialFromChild(Transform child, Material mat)
    {
        // This covers the child's own renderer and those of active descendants. Renderers on
        // inactive objects are skipped by default.
        var listRender = child.GetComponentsInChildren<Renderer>();

        foreach (var item in listRender)
        {
            item.sharedMaterial = mat;
        }
    }

}
