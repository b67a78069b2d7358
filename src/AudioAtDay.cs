/*
 * Fades the attached AudioSource up while the sky reports day and down otherwise, between zero and
 * the volume the source had at Start.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioAtDay : MonoBehaviour {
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
		if (!sky.IsDay)
			audioComponent.volume = 0f;
	}

	protected void Update() {
		var forward = sky.IsDay ? 1 : -1;
		// Progress is clamped to 0..1, so with fadeTime 2 a full fade takes 2 seconds.
		lerpTime = Mathf.Clamp01(lerpTime + forward * Time.deltaTime / fadeTime);
		audioComponent.volume = Mathf.Lerp(0f, audioVolume, lerpTime);
	}
}
