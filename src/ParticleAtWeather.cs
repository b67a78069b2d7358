/*
 * Fades the particle emission rate in while the sky's current weather equals the chosen type, and
 * out otherwise. The fade takes fadeTime seconds, and full strength is the rate read at Start.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleAtWeather : MonoBehaviour
{
    public float fadeTime = 1.0f;

    public TOD_Sky sky;
    public TOD_WeatherType type;

    private float lerpTime;
    private ParticleSystem particleComponent;
    private float particleEmission;

    protected void Start()
    {
        if (!sky)
        {
            sky = TOD_Sky.Instance;
        }
        particleComponent = GetComponent<ParticleSystem>();
        particleEmission = particleComponent.emissionRate;
    }
    
    protected void Update()
    {
        // Switching weather mid-fade reverses from the current blend rather than restarting at 0
        // or 1.
        int lerpDirection = sky.Components.Weather.Weather != type ? -1 : 1;
        lerpTime = Mathf.Clamp01(lerpTime + ((lerpDirection * Time.deltaTime) / fadeTime));
        particleComponent.emissionRate = Mathf.Lerp(0, particleEmission, lerpTime);
    }
}
