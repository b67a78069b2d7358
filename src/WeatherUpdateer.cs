/*
 * While use is set, pushes the inspector's rain, cloud and weather choices into the TOD_Weather
 * component on the same object each frame. An update method runs only when a value differs, so an
 * unchanged frame costs just three comparisons.
 */
using UnityEngine;

public class WeatherUpdateer : MonoBehaviour
{
    TOD_Weather weather;

    [Header("Update")]
    public bool use = false;

    [Header("Rain")]
    public bool isRainNow;

    [Header("Cloud")]
    public TOD_CloudType Clouds;

    [Header("Weather")]
    public TOD_WeatherType Weather;

    void Start()
    {
        weather = gameObject.GetComponent<TOD_Weather>();
    }

    void Update()
    {
        if (!use)
            return;

        #region Rain

        // A rain change refreshes both clouds and weather, since it may affect both.
        if (weather.isRainNow != isRainNow)
        {
            weather.isRainNow = isRainNow;
            weather.UpdateClouds();
            weather.UpdateWeather();
        }

        #endregion

        #region Cloud

        if (weather.Clouds != Clouds)
        {
            weather.Clouds = Clouds;
            weather.UpdateClouds();
        }

        #endregion

        #region Weather

        if (weather.Weather != Weather)
        {
            weather.Weather = Weather;
            weather.UpdateWeather();
        }

        #endregion
    }
}
