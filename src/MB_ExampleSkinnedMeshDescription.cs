/*
 * Each GUI pass draws a fixed label explaining a demo in which mesh renderers were baked into one
 * skinned mesh, with each hidden source object acting as a bone. It warns that bounds and
 * animation culling may need managing.
 */
using UnityEngine;

public class MB_ExampleSkinnedMeshDescription : MonoBehaviour
{
    void OnGUI()
    {
        GUILayout.Label("Mesh Renderer objects have been baked into a skinned mesh. Each source object\n is still in the scene (with renderer disabled) and becomes a bone. Any scripts, animations,\n or physics that affect the invisible source objects will be visible in the\nSkinned Mesh. This approach is more efficient than either dynamic batching or updating every frame \n for many small objects that constantly and independently move. \n With this approach pay attention to the SkinnedMeshRenderer Bounds and Animation Culling\nsettings. You may need to write your own script to manage/update these or your object may vanish or stop animating.\n You can update the combined mesh at runtime as objects are added and deleted from the scene.");
    }
}
