/*
 * Scales the main camera's per-layer cull distances with the current camera distance. Each
 * ClipLayer in list stores a fraction for one layer. Every FixedUpdate multiplies each fraction by
 * MyGameManager.cameraDistance, raises the result to at least MinCameraDistance and writes it to
 * the camera. UnderwaterClipLayer and DefaultClipLayer swap the fractions of four named layers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraClipLayer : MonoBehaviour
{
    private float minCameraDistance;

    [ContextMenu("Load")]
    public void LoadLayer()
    {
        float[] distances = Camera.main.layerCullDistances;
        // Layers run from 0 to 31, and unnamed layers are skipped. A new entry starts from the
        // camera's current cull distance, while an existing entry only gets its name refreshed.
        for (int i = 0; i <= 31; i++)
        {
            string layerName = LayerMask.LayerToName(i);
            if (layerName.Length > 0)
            {
                ClipLayer clip = list.Find(x => x.id == i);
                if (clip == null)
                {
                    list.Add(new ClipLayer(i, layerName, distances[i]));
                }
                else
                {
                    clip.name = layerName;
                }
            }
        }
    }
    [ContextMenu("Clear")]
    public void ClearLayer()
    {
        list.Clear();
    }

    public List<ClipLayer> list = new List<ClipLayer>();

    private Camera _camera;

    void Start()
    {
        minCameraDistance = MyGameManager.MinCameraDistance;
        _camera = Camera.main;
        // Spherical culling measures each layer's distance from the camera position rather than
        // along the view direction.
        _camera.layerCullSpherical = true;
    }

    private void FixedUpdate()
    {
        UpdateCullDistances(MyGameManager.cameraDistance);
    }

    public void UpdateCullDistances(float cameraDistance)
    {
        float[] distances = _camera.layerCullDistances;
        foreach (ClipLayer clip in list)
        {
            // For example, a camera distance of 40 with a fraction of 0.75 gives 30. If
            // MinCameraDistance is 35, the value becomes 35.
            float distance = (cameraDistance * clip.distance);
            distance = distance >= minCameraDistance ? distance : minCameraDistance;
            distances[clip.id] = distance;
        }
        // Assigning the array back is what applies the new distances to the camera.
        _camera.layerCullDistances = distances;
    }

    public void UnderwaterClipLayer()
    {
        // Each of these four layer names must already be in list, because Find returns null
        // otherwise and setting distance then throws.
        list.Find(itm => itm.name == "Resources").distance = 0.1f;
        list.Find(itm => itm.name == "StaticBig").distance = 0.1f;
        list.Find(itm => itm.name == "Buildings").distance = 0.1f;
        list.Find(itm => itm.name == "NPC").distance = 0.2f;
    }

    public void DefaultClipLayer()
    {
        list.Find(itm => itm.name == "Resources").distance = 0.75f;
        list.Find(itm => itm.name == "StaticBig").distance = 1f;
        list.Find(itm => itm.name == "Buildings").distance = 0.5f;
        list.Find(itm => itm.name == "NPC").distance = 1f;
    }
}

[Serializable]
public class ClipLayer
{
    public string name;
    public int id;
    [Range(0f, 1f)] public float distance;

    public ClipLayer(int id, string name, float distance)
    {
        this.id = id;
        this.name = name;
        this.distance = distance;
    }
}
