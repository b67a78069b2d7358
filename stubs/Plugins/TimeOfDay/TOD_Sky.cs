// Stand-in for Time of Day (sky and day cycle asset), written from the calls src/ makes.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum TOD_WeatherType { Clear, Storm, Dust, Fog }

public enum TOD_CloudType { None, Few, Scattered, Broken, Overcast }

public enum TOD_AmbientType { None, Color, Gradient, Spherical }

public enum TOD_StarsPositionType { Static, Rotating }

public class TOD_MinAttribute : PropertyAttribute
{
    public float min;
    public TOD_MinAttribute(float min) { this.min = min; }
}

[Serializable]
public class TOD_CycleParameters
{
    public float Hour = 12f;
}

public class TOD_Components
{
    readonly TOD_Sky _sky;
    TOD_Weather _weather;

    public TOD_Components(TOD_Sky sky) { _sky = sky; }

    // The game's TOD_Weather component on the sky object (or below it).
    public TOD_Weather Weather
    {
        get
        {
            if (_weather == null && _sky != null)
            {
                _weather = _sky.GetComponent<TOD_Weather>();
                if (_weather == null) _weather = _sky.GetComponentInChildren<TOD_Weather>();
            }
            return _weather;
        }
    }
}

public class TOD_Sky : MonoBehaviour
{
    static readonly List<TOD_Sky> instances = new List<TOD_Sky>();

    static TOD_Sky() { EngineHost.OnReset += () => instances.Clear(); }

    // The most recently enabled live sky.
    public static TOD_Sky Instance => instances.Count == 0 ? null : instances[instances.Count - 1];

    public TOD_CycleParameters Cycle = new TOD_CycleParameters();

    TOD_Components _components;
    public TOD_Components Components => _components ??= new TOD_Components(this);

    public bool IsDay => Cycle.Hour >= 6f && Cycle.Hour < 18f;
    public bool IsNight => !IsDay;

    void OnEnable()
    {
        instances.Remove(this);
        instances.Add(this);
    }

    void OnDisable() { instances.Remove(this); }
}

// Advances the sky's hour with game time: a whole day takes DayLengthInMinutes of game time.
public class TOD_Time : MonoBehaviour
{
    public float DayLengthInMinutes = 30f;
    public bool ProgressTime = true;

    TOD_Sky _sky;

    void Update()
    {
        if (!ProgressTime || DayLengthInMinutes <= 0f) return;
        if (_sky == null) _sky = GetComponent<TOD_Sky>();
        if (_sky == null) return;
        var c = _sky.Cycle;
        c.Hour += Time.deltaTime * 24f / (DayLengthInMinutes * 60f);
        c.Hour %= 24f;
        if (c.Hour < 0f) c.Hour += 24f;
    }
}
