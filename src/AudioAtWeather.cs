/*
 * Fades the attached AudioSource up while the sky's current weather equals the chosen type and
 * down otherwise, between zero and the volume it had at Start.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioAtWeather : MonoBehaviour {
	public TOD_Sky sky;
	public TOD_WeatherType type;
	public float fadeTime = 1f;
	float lerpTime;
	AudioSource audioComponent;
	float audioVolume;

	protected void Start() {
		if (!sky)
			sky = TOD_Sky.Instance;
		audioComponent = GetComponent<AudioSource>();
		audioVolume = audioComponent.volume;
		if (sky.Components.Weather.Weather != type)
			audioComponent.volume = 0f;
	}

	protected void Update() {
		// Progress rises while the weather matches and falls otherwise, clamped to 0..1, so
		// fadeTime 1 gives a one-second fade.
		var forward = sky.Components.Weather.Weather != type ? -1 : 1;
		lerpTime = Mathf.Clamp01(lerpTime + forward * Time.deltaTime / fadeTime);
		audioComponent.volume = Mathf.Lerp(0f, audioVolume, lerpTime);
	}
}
