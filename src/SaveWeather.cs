/*
 * Serializable weather snapshot holding cloud and weather type, rain state and intensities, and a
 * timer that defaults to 30.
 */
using UnityEngine;

[System.Serializable]
public class SaveWeather
{
    public TOD_CloudType Clouds;
    public TOD_WeatherType Weather;
    public bool isRainNow;

    public bool changeWeather;
    public int countWeather;

    public float rainRangeIntensity;
    public float rainintensity;
    public float rainFogRange;
    
	public float timer = 30;
}
