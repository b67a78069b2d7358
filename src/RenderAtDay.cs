using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RenderAtDay : MonoBehaviour
{
    /// <summary>
    /// Reference to the sky, optional, singleton instance is used as fallback.
    /// </summary>
    public TOD_Sky sky = null;

    private Renderer rendererComponent = null;

    /// <summary>
    /// Unity Start() event function.
    /// </summary>
    protected void Start()
    {
        // Falls back to TOD_Sky.Instance. A sky must exist by Start or Update throws.
        if (!sky)
        {
            sky = TOD_Sky.Instance;
        }

        rendererComponent = GetComponent<Renderer>();
    }

    /// <summary>
    /// Unity Update() event function.
    /// </summary>
    protected void Update()
    {
        // Set every frame, so enabling the renderer elsewhere is overridden.
        rendererComponent.enabled = sky.IsDay;
    }
}
