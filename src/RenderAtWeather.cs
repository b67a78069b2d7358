using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RenderAtWeather : MonoBehaviour
{
    /// <summary>
    /// Reference to the sky, optional, singleton instance is used as fallback.
    /// </summary>
    public TOD_Sky sky = null;

    /// <summary>
    /// Enable during this weather type.
    /// </summary>
    public TOD_WeatherType type;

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
        // Visible only while the weather equals type. This is set every frame, so other changes to
        // the renderer are overridden.
        rendererComponent.enabled = (sky.Components.Weather.Weather == type);
    }
}
