// Stand-in for the native SDK behind UnityCallSDK (the Java class UnityCallSDK calls, reached through
// AndroidJavaClass.CallStatic). Register it with AndroidJavaHost.Register(NativeSdk.JavaClass, NativeSdk.Call).
// State queries: an ad is available ("1"), a payment may be requested ("0"), the customer-service line is on ("2").
// An ad shows and completes: its code comes back to UnityCallSDK.SDKCallU3D ("50|0" after Resurrect) on the main
// thread in the next frame, as the Java side answers through UnitySendMessage. A payment answers unpaid (no callback)
// unless a test's own call to SetPaidForTest(true) made it paid. Progress events are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NativeSdk
{
    public const string JavaClass = "com.xstargame.sdk.U3dPlugin";
    public const string CompanyName = "Local";

    static readonly HashSet<string> ads = new HashSet<string>
    {
        ADsID.Resurrect, ADsID.Video_HP, ADsID.Video_MP, ADsID.Video_PetHP, ADsID.DropGift, ADsID.BaseGift,
        ADsID.FreeGold, ADsID.CurrencyGift, ADsID.InsertAD_01, ADsID.Loading, ADsID.PackPannel, ADsID.QuestPannel,
        ADsID.ResurrectPannel,
    };
    static readonly List<(string Method, string Message)> pending = new List<(string, string)>();
    static readonly List<string> calls = new List<string>();
    static readonly List<string[]> progress = new List<string[]>();
    static bool paid;

    static NativeSdk()
    {
        EngineHost.OnReset += () => { lock (pending) pending.Clear(); calls.Clear(); progress.Clear(); paid = false; };
        EngineHost.OnUpdate += Deliver;
    }

    // The ids UnityCallSDK asked the SDK to show or buy (U3dCallIOS), and the progress events with their arguments.
    public static IReadOnlyList<string> Calls => calls;
    public static IReadOnlyList<string[]> Progress => progress;

    public static void SetPaidForTest(bool value) { paid = value; }

    static bool IsPayment(string id) => int.TryParse(id, out int n) && n >= 1 && n <= 16;

    // The Java side reports the company name at start (UnityCallSDK.GetCompanyName); AboutUI reads it.
    public static void Start() { Send("GetCompanyName", CompanyName); }

    public static object Call(string method, object[] args)
    {
        string id = args.Length > 0 ? Convert.ToString(args[0]) : "";
        switch (method)
        {
            case "U3dCallIOSBackString":
                return IsPayment(id) ? "0" : id == ADsID.kefu ? "2" : "1";
            case "U3dCallIOS":
                calls.Add(id);
                Debug.Log("NativeSdk: " + (IsPayment(id) ? "payment " + id + (paid ? " paid" : " unpaid") : ads.Contains(id) ? "ad " + id + " shown" : "request " + id));
                if (id == ADsID.initAndroid) Send("SDKCallU3D", "801|0");
                else if (ads.Contains(id) || (paid && IsPayment(id))) Send("SDKCallU3D", id + "|0");
                return null;
            case "getAndRe":
                Send("ThreadGetState", "{\"id\":\"" + id + "\",\"state\":\"1\",\"timeInterval\":\"50\",\"totalClickTime\":\"0\",\"act\":\"60\"}");
                return "";
            case "getGameProgress":
            case "getGameProgressZYSDK":
                progress.Add(Array.ConvertAll(args, a => Convert.ToString(a)));
                Debug.Log("NativeSdk: " + method + " " + string.Join(", ", progress[progress.Count - 1]));
                return null;
        }
        return null;
    }

    static void Send(string method, string message) { lock (pending) pending.Add((method, message)); }

    // UnitySendMessage to the UnityCallSDK object, once it exists.
    static void Deliver()
    {
        if (UnityCallSDK.Instance == null) return;
        (string Method, string Message)[] due;
        lock (pending) { due = pending.ToArray(); pending.Clear(); }
        foreach (var m in due)
        {
            try { UnityCallSDK.Instance.gameObject.SendMessage(m.Method, m.Message); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
