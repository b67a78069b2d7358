using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the engine, and the game's data singleton, from a fresh persistentDataPath.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath;

    // The engine seeds Random afresh at each start, as Unity does: the tests keep a fixed seed.
    static GameTest() { EngineHost.OnReset += () => UnityEngine.Random.InitState(0); }

    protected GameTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "survival-test-" + Guid.NewGuid().ToString("N"));
        FreshData();
        EngineHost.Reset(DataPath);
    }

    /// <summary>Starts the game as the Player does: its first scene, then frames until the menu is up.</summary>
    protected void BootToMenu()
    {
        GamePlayer.Boot(DataPath);
        // The Player's time server answers the game's clock on a background thread: wait for it, as the 3 s logo would.
        for (int i = 0; i < 100 && !MyNetworkTime.Instance.isNetworkTime; i++) Thread.Sleep(20);
        for (int i = 0; i < 300 && !InMenu; i++)
        {
            EngineHost.Frame();
            // A first start asks for GDPR consent: the player accepts, as the dialog's buttons do.
            var gdpr = UnityEngine.Object.FindObjectOfType<NORBENIA.GDPR.GDPRCanvas>();
            if (gdpr != null) { gdpr.ClickBtnAccept(); gdpr.ClickBtnOk(); }
        }
        Assert.True(InMenu);
        // The menu's first frame runs its Start: PanelMenu.Show and the UI-loaded event.
        EngineHost.Frame();
    }

    static bool InMenu => SceneMenu.instance != null && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Menu";

    protected static string Run(string command) => GamePlayer.Execute(command);

    /// <summary>Runs the action and fails with the exceptions logged meanwhile (the engine logs a handler's exception and goes on).</summary>
    protected static void NoExceptionDuring(Action action)
    {
        var logged = new System.Collections.Generic.List<string>();
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) logged.Add(text); };
        Application.logMessageReceived += log;
        try { action(); }
        finally { Application.logMessageReceived -= log; }
        Assert.True(logged.Count == 0, string.Join("\n", logged));
    }

    /// <summary>A file the game saves on a background thread, read once the save has written what is expected (or after about 30 s).</summary>
    protected string Saved(string relativePath, string expected)
    {
        string path = Path.Combine(DataPath, relativePath), text = "";
        for (int i = 0; i < 600 && !text.Contains(expected); i++)
        {
            try { text = File.ReadAllText(path); } catch (IOException) { }
            if (!text.Contains(expected)) Thread.Sleep(50);
        }
        return text;
    }

    protected static void Frames(int n)
    {
        for (int i = 0; i < n; i++) EngineHost.Frame();
    }

    // The data singleton also caches the balance past ParseObjects.Reset: a first run starts without it.
    // The game's event bus is static too: a reset destroys objects without OnDisable, so their listeners would stay on it.
    static void FreshData()
    {
        typeof(ParseObjects).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(Events).GetField("instanceInternal", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // The loader's next scene is static as well: a fresh start goes to the menu, not to the scene a last test left in it.
        SceneLoader.NextScene = "Menu";
        // And the player: a last test's equipped weapons would start a weapon switch in the next one's new game.
        typeof(MyPlayer).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // So is the sound list, which its sounds leave only in OnDestroy: a destroyed one would break MySound.volume.
        MySound.sounds = MySound.soundsResume = null;
        // And the game's clock, which a test may have left without a time server.
        typeof(MyNetworkTime).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    public void Dispose()
    {
        // The game writes its XML side files on background threads: let them end first.
        for (int i = 0; i < 50 && Directory.Exists(DataPath) && Directory.EnumerateFiles(DataPath, "*Temp*", SearchOption.AllDirectories).Any(); i++) Thread.Sleep(100);
        Thread.Sleep(100);
        EngineHost.Reset(DataPath);
        FreshData();
    }
}
