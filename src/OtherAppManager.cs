/*
 * Singleton that loads a list of the studio's other apps from a remote config. Awake skips work
 * when disabled or when this object is a duplicate. Otherwise it picks the market from the build
 * settings and starts a download named after BundleID. The coroutine parses the JSON array stored
 * under the market's name and appends one OtherAppTemplate per entry to OtherApps. isInit tells
 * readers whether parsing finished.
 */
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class OtherAppManager : MonoBehaviour
{
    public bool enable = true;
    private static OtherAppManager _instance;
    public bool isInit;
    public string BundleID;
    private MarketName MarketID = MarketName.ios;
    public List<OtherAppTemplate> OtherApps = new List<OtherAppTemplate>();
    /// <summary>
    /// Finds the first OtherAppManager in the scene on first access and caches it. It returns null
    /// if none exists.
    /// </summary>
    public static OtherAppManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<OtherAppManager>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (enable == false)
        {
            return;
        }
        // The duplicate check runs before any download starts, so a destroyed copy never issues a
        // request.
        if (DontDestroyOnLoad() == false)
        {
            return;
        }
        // Markets not listed here keep the ios default.
        switch (BuildSettings.Market)
        {
            case TargetMarket.IOS: MarketID = MarketName.ios; break;
            case TargetMarket.GOOGLE: MarketID = MarketName.google; break;
            case TargetMarket.AMAZON: MarketID = MarketName.amazon; break;
        }
        // With BundleID "abc", the URL is OtherApp + "abc.txt?" + a random number. The varying
        // query gives each request a different URL.
        string ConfigURL = MarketSettings.OtherApp + BundleID + ".txt?" + Random.Range(0, int.MaxValue);
        StartCoroutine(ParseConfig(ConfigURL));
    }
    IEnumerator ParseConfig(string ConfigURL)
    {
        WWW www = new WWW(ConfigURL);
        while (!www.isDone)
        {
            yield return www;
        }
        try
        {
            // On a download error the coroutine ends without changing isInit and adds no apps.
            if (www.error != null && www.error != string.Empty)
            {
                Debug.LogWarning("Other App ParseConfig dont load" + www.error);
                yield break;
            }
            // With null text, isInit still becomes true and the list stays empty.
            if (www.text != null)
            {
                var EndGameAds = JSON.Parse(www.text);

                int AppCount = EndGameAds[MarketID.ToString()].Count;
                for (int i = 0; i < AppCount; i++)
                {
                    var item = EndGameAds[MarketID.ToString()][i];

                    string AppName = item["AppName"];
                    string AppDesc = item["AppDescription"];
                    string AppUrl = item["AppURl"];
                    string AppIcon = item["AppIcon"];
                    string AppCost = item["AppCost"];

                    // Entry 0 gets the prefix "1. ", so names appear numbered from one.
                    string AppNameNum = (i + 1) + ". ";

                    // The stored URL and icon name are relative. They become full addresses with
                    // the market prefix and with the icon base plus ".png".
                    AppUrl = MarketSettings.GetMarketPrefix(MarketID) + AppUrl;
                    AppIcon = MarketSettings.Icon + AppIcon + ".png";

                    OtherAppTemplate c = new OtherAppTemplate(AppNameNum + AppName, AppDesc, AppUrl, AppIcon, AppCost);
                    OtherApps.Add(c);
                }
            }
            isInit = true;
        }
        catch
        {
            isInit = false;
        }
    }

    /// <summary>
    /// Destroys this object when more than one OtherAppManager exists. Otherwise it keeps this object
    /// across scene loads.
    /// </summary>
    bool DontDestroyOnLoad()
    {
        if (FindObjectsOfType<OtherAppManager>().Length > 1)
        {
            Destroy(gameObject);
            return false;
        }
        // This call, with an argument, resolves to Unity's Object.DontDestroyOnLoad and not to
        // this parameterless method.
        DontDestroyOnLoad(this);
        return true;
    }
}
/// <summary>
/// Serializable so the entries show in the inspector list on OtherAppManager.
/// </summary>
[System.Serializable]
public class OtherAppTemplate
{
    public string appName;
    public string appDescription;
    public string appURl;
    public string appIcon;
    public string appCost;

    /// <summary>
    /// The constructor leaves this null.
    /// </summary>
    public Sprite sprite;

    public OtherAppTemplate(string appName, string appDescription, string appURl, string appIcon, string appCost)
    {
        this.appName = appName;
        this.appDescription = appDescription;
        this.appURl = appURl;
        this.appIcon = appIcon;
        this.appCost = appCost;
    }
}
