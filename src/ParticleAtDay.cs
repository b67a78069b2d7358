/*
 * Fades a particle system's emission in by day and out by night. lerpTime moves between 0 and 1
 * over fadeTime seconds and scales the emission rate captured in Start.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleAtDay : MonoBehaviour {

    public TOD_Sky sky;

    public float fadeTime = 1f;

    float lerpTime;

    ParticleSystem particleComponent;

    float particleEmission;

    protected void Start() {
        if (!sky) sky = TOD_Sky.Instance;
        particleComponent = GetComponent<ParticleSystem>();
        // The emission rate set in the inspector becomes the full daytime target.
        particleEmission = particleComponent.emissionRate;
    }

    protected void Update() {
        int multipler = (!sky.IsDay) ? -1 : 1;
        // lerpTime starts at 0, so emission starts off. For example, with fadeTime 1 at 60 fps,
        // each day frame adds about 0.0167, reaching full emission after one second.
        lerpTime = Mathf.Clamp01(lerpTime + multipler * Time.deltaTime / fadeTime);
        particleComponent.emissionRate = Mathf.Lerp(0f, particleEmission, lerpTime);
    }
}
