/*
 * Fades the attached light in while the sky's current weather equals the chosen type and out
 * otherwise, over fadeTime seconds.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LightAtWeather: MonoBehaviour
{
    public TOD_Sky sky;
    public TOD_WeatherType type;
    public float fadeTime = 1;

    float lerpTime;
    Light lightComponent;
    float lightIntensity;

    protected void Start()
    {
        if (!sky) sky = TOD_Sky.Instance;

        lightComponent = GetComponent<Light>();
        lightIntensity = lightComponent.intensity;
    }

    protected void Update()
    {
        // Only an exact match with type counts; any other weather fades the light out.
        int dir = (sky.Components.Weather.Weather == type) ? 1 : -1;
        lerpTime = Mathf.Clamp01(lerpTime + dir / fadeTime * Time.deltaTime);

        lightComponent.intensity = Mathf.Lerp(0, lightIntensity, lerpTime);
        // Intensity is zero only when lerpTime is, so the light is disabled exactly at full
        // fade-out.
        lightComponent.enabled = lightComponent.intensity > 0;
    }
}
