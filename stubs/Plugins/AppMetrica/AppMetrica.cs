// Stand-in for Yandex AppMetrica (analytics and push SDK for Unity), written from the calls src/ makes: it records what it is sent.
using System.Collections.Generic;
using UnityEngine;

public interface IYandexAppMetrica
{
    void ReportEvent(string message);
    void ReportEvent(string message, IDictionary<string, object> parameters);
}

public class AppMetrica : MonoBehaviour
{
    static readonly List<(string Name, Dictionary<string, object> Parameters)> reported = new List<(string, Dictionary<string, object>)>();
    static readonly IYandexAppMetrica instance = new Recorder();

    static AppMetrica() { EngineHost.OnReset += () => reported.Clear(); }

    public static IYandexAppMetrica Instance => instance;

    // Every event reported since the last EngineHost.Reset, in order; Parameters is null for a bare event.
    public static IReadOnlyList<(string Name, Dictionary<string, object> Parameters)> ReportedEvents => reported;

    sealed class Recorder : IYandexAppMetrica
    {
        public void ReportEvent(string message) { reported.Add((message, null)); Debug.Log("AppMetrica: event " + message); }

        public void ReportEvent(string message, IDictionary<string, object> parameters)
        {
            reported.Add((message, parameters == null ? null : new Dictionary<string, object>(parameters)));
            Debug.Log("AppMetrica: event " + message + " " + Format(parameters));
        }

        static string Format(object value)
        {
            if (!(value is IDictionary<string, object> d)) return value == null ? "null" : value.ToString();
            var parts = new List<string>();
            foreach (var kv in d) parts.Add(kv.Key + ": " + Format(kv.Value));
            return "{" + string.Join(", ", parts) + "}";
        }
    }
}

public interface IYandexMetricaPush
{
    void Initialize();
}

public class YandexAppMetricaPushDummy : IYandexMetricaPush
{
    public bool Initialized { get; private set; }

    public void Initialize() { Initialized = true; }
}

public class YandexAppMetricaPushImpl : IYandexMetricaPush
{
    public bool Initialized { get; private set; }

    /// <summary>
    /// Only sets Initialized here; the SDK's push implementation starts push on the device through
    /// its native plugin.
    /// </summary>
    public void Initialize() { Initialized = true; }
}
