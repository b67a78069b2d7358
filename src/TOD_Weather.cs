using System.Collections.Generic;
using UnityEngine;

// The island's weather: it holds one of the weathers for timer seconds, then draws the next one by
// weight (countWeather is the index of the current one). Rain drives the RainController; the clouds
// follow the weather. With changeWeather off (or a WeatherUpdateer in use) the weather stays as set.
public class TOD_Weather : MonoBehaviour
{
	public class WeatherPreset
	{
		public TOD_WeatherType Weather;
		public TOD_CloudType Clouds;
		public bool rain;
		public int weight;
		public float minTime, maxTime;
		public float rainIntensity;
		public float fogRange;
	}

	// One per TOD_WeatherType, in its order, so an index of this list is also a weather type.
	public static readonly List<WeatherPreset> weathers = new List<WeatherPreset>
	{
		new WeatherPreset { Weather = TOD_WeatherType.Clear, Clouds = TOD_CloudType.Few, weight = 6, minTime = 240, maxTime = 480, fogRange = 1f },
		new WeatherPreset { Weather = TOD_WeatherType.Storm, Clouds = TOD_CloudType.Overcast, rain = true, weight = 2, minTime = 90, maxTime = 180, rainIntensity = 1500, fogRange = 0.6f },
		new WeatherPreset { Weather = TOD_WeatherType.Dust, Clouds = TOD_CloudType.Scattered, weight = 1, minTime = 90, maxTime = 150, fogRange = 1f },
		new WeatherPreset { Weather = TOD_WeatherType.Fog, Clouds = TOD_CloudType.Broken, weight = 1, minTime = 90, maxTime = 150, fogRange = 0.5f },
	};

	public TOD_CloudType Clouds = TOD_CloudType.Few;
	public TOD_WeatherType Weather = TOD_WeatherType.Clear;
	public bool isRainNow;

	public bool changeWeather = true;
	public int countWeather;
	// Seconds until the next change.
	public float timer = 30;

	// How far the fog moves toward its target on each update (AverageFPS).
	[Range(0f, 1f)]
	public float FadeTime = 0.05f;

	public RainController rainController;

	// 0 (clear sky) to 1 (overcast), from the clouds and the rain.
	public float CloudCoverage { get; private set; }

	private WeatherUpdateer updater;

	private void Start()
	{
		updater = GetComponent<WeatherUpdateer>();
		UpdateClouds();
		UpdateWeather();
	}

	private void Update()
	{
		if (!changeWeather || (updater != null && updater.use))
			return;
		timer -= Time.deltaTime;
		if (timer <= 0f)
			NextWeather();
	}

	// A new game starts with clear weather.
	public void Init()
	{
		SetPreset(0, 30);
		changeWeather = true;
	}

	public void NextWeather()
	{
		int total = 0;
		for (int i = 0; i < weathers.Count; i++)
			if (i != countWeather) total += weathers[i].weight;
		int pick = Random.Range(0, total);
		int next = 0;
		for (int i = 0; i < weathers.Count; i++)
		{
			if (i == countWeather) continue;
			next = i;
			pick -= weathers[i].weight;
			if (pick < 0) break;
		}
		SetPreset(next, Random.Range(weathers[next].minTime, weathers[next].maxTime));
	}

	private void SetPreset(int index, float time)
	{
		var preset = weathers[index];
		countWeather = index;
		timer = time;
		Weather = preset.Weather;
		Clouds = preset.Clouds;
		isRainNow = preset.rain;
		UpdateClouds();
		UpdateWeather();
	}

	public void UpdateClouds()
	{
		float coverage;
		switch (Clouds)
		{
			case TOD_CloudType.Few: coverage = 0.25f; break;
			case TOD_CloudType.Scattered: coverage = 0.5f; break;
			case TOD_CloudType.Broken: coverage = 0.75f; break;
			case TOD_CloudType.Overcast: coverage = 1f; break;
			default: coverage = 0f; break;
		}
		CloudCoverage = isRainNow ? Mathf.Max(coverage, 0.75f) : coverage;
	}

	// Rain and fog follow the weather (and the rain flag, which may be set on its own).
	public void UpdateWeather()
	{
		if (rainController == null)
			return;
		var preset = weathers.Find(w => w.Weather == Weather) ?? weathers[0];
		float intensity = preset.rain ? preset.rainIntensity : weathers[1].rainIntensity;
		rainController.Intensity = isRainNow ? intensity : 0f;
		rainController.FogRange = isRainNow ? Mathf.Min(preset.fogRange, weathers[1].fogRange) : preset.fogRange;
	}
}
