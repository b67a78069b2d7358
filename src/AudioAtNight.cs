/*
 * Fades the attached AudioSource up while the sky reports night and down otherwise, between zero
 * and the volume the source had at Start.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioAtNight : MonoBehaviour {
	public TOD_Sky sky;
	public float fadeTime = 1f;
	float lerpTime;
	AudioSource audioComponent;
	float audioVolume;

	protected void Start() {
		if (!sky)
			sky = TOD_Sky.Instance;
		audioComponent = GetComponent<AudioSource>();
		audioVolume = audioComponent.volume;
		if (!sky.IsNight)
			audioComponent.volume = 0f;
	}

	protected void Update() {
		var forward = sky.IsNight ? 1 : -1;
		// Progress is clamped to 0..1, so with fadeTime 2 a full fade takes 2 seconds.
		lerpTime = Mathf.Clamp01(lerpTime + forward * Time.deltaTime / fadeTime);
		audioComponent.volume = Mathf.Lerp(0f, audioVolume, lerpTime);
	}
}
