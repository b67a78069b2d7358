// Stand-in for the ad network behind MyAppodeal (Appodeal SDK): once initialised an ad is always loaded; it shows
// and completes, and its end is reported on the main thread in the next frame, as the SDK reports after the ad closes.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AdNetwork
{
    static bool initialized;
    static readonly List<Action> pending = new List<Action>();
    static readonly List<string> shown = new List<string>();

    static AdNetwork()
    {
        EngineHost.OnReset += () => { pending.Clear(); shown.Clear(); };
        EngineHost.OnUpdate += Deliver;
    }

    // Placements shown since the last EngineHost.Reset, as "Interstitial:name" or "RewardedVideo:name".
    public static IReadOnlyList<string> Shown => shown;

    public static void Initialize() { initialized = true; }

    public static bool IsLoaded(bool rewarded) => initialized;

    public static void Show(bool rewarded, string placement, Action<bool> onFinished)
    {
        shown.Add((rewarded ? "RewardedVideo:" : "Interstitial:") + placement);
        Debug.Log("AdNetwork: show " + shown[shown.Count - 1]);
        pending.Add(() => onFinished(true));
    }

    static void Deliver()
    {
        var due = pending.ToArray();
        pending.Clear();
        foreach (var a in due)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
