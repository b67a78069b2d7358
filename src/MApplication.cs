/*
 * A singleton created on first use. The first read of instance runs the constructor, which sets
 * frame rate, sleep timeout and time scale, records the screen center, starts analytics and
 * purchases, applies language CH, copies sound and music volumes, and hooks unhandled exceptions.
 * Because Init is empty, calling it only forces this setup. The static pause and fullMenu
 * properties change time scale, sound and the main camera's far clip plane through SceneIsland.
 * LoadScene stores the target name and then opens LanchScreenInGame.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class MApplication
{
    private static MApplication _instance;
    private MApplication()
    {
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Time.timeScale = 1;

        // Integer division comes before the assignment, so a height of 1081 gives 540.
        ScreenCenter.y = Screen.height / 2;
        ScreenCenter.x = Screen.width / 2;


        // аналитика
        Analytics.StartSession();

        MyIAP.instance.Init();

        MyGameManager.language = "CH";
        Localization.instance.SetLanguage(MyGameManager.language, false);

        MySound.volume = MyGameManager.soundVolume;
        MyMusic.volume = MyGameManager.musicVolume;

        // The handler only writes the exception message and the terminating flag to the console.
        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledExceptionHandler);
    }

    #region Singleton
    public static MApplication instance
    {
        get
        {
            if (_instance == null)
                _instance = new MApplication();
            return _instance;
        }
    }
    #endregion

    #region PropertyAll
    public static bool pause
    {
        set
        {
            // Paused means timeScale is 0. The getter reads the flag back from timeScale, so any
            // other code that sets timeScale to 0 also counts as paused.
            Time.timeScale = (value) ? 0 : 1;

            if (value)
            {
                // While paused, the far clip plane is cut to 20. Resuming restores
                // MyGameManager.cameraDistance.
                SceneIsland.instance.averageFPS.SetMainCameraFarClipPlane(20);

                MySound.pauseAll();
                
            }
            else
            {
                SceneIsland.instance.averageFPS.SetMainCameraFarClipPlane(MyGameManager.cameraDistance);

                MySound.resumeAll();
            }
        }
        get
        {
            return Time.timeScale == 0;
        }
    }

    private static bool _fullMenu;
    public static bool fullMenu
    {
        set
        {
            _fullMenu = value;

            // The full menu cuts the far clip plane to 5, which is closer than the 20 used for
            // pause.
            if (value) SceneIsland.instance.averageFPS.SetMainCameraFarClipPlane(5);
            else SceneIsland.instance.averageFPS.SetMainCameraFarClipPlane(MyGameManager.cameraDistance);
        }
        get { return _fullMenu; }
    }

    public string newSceneName = "Menu";

    #endregion

    #region Functions
    public Vector3 ScreenCenter;
    public void Init() { }

    public void OnApplicationQuit()
    {
        Analytics.EndSession();
    }

    public void LoadScene(string sceneName)
    {
        // The name is kept in newSceneName while the intermediate LanchScreenInGame scene loads.
        newSceneName = sceneName;

        SceneManager.LoadScene("LanchScreenInGame");
    }
        
    private static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs args)
    {
        Exception e = (Exception)args.ExceptionObject;
        Console.WriteLine("MyHandler caught : " + e.Message);
        Console.WriteLine("Runtime terminating: {0}", args.IsTerminating);
    }
    #endregion
}
