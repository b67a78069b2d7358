/*
 * Fades the particle emission rate in at night and out by day over fadeTime seconds. Full strength
 * is the rate the particle system had at Start.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleAtNight : MonoBehaviour
{
    public float fadeTime = 1.0f;

    public TOD_Sky sky;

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
        int lerpDirection = sky.IsNight ? 1 : -1;
        // Each frame moves the 0–1 blend by deltaTime/fadeTime, so with fadeTime 2 a full fade
        // takes 2 s.
        lerpTime = Mathf.Clamp01(lerpTime + ((lerpDirection * Time.deltaTime) / fadeTime));
        particleComponent.emissionRate = Mathf.Lerp(0, particleEmission, lerpTime);
    }
}
