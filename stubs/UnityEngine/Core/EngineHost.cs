// Host API of the engine stand-in (not part of Unity): how the Player drives the engine.
//
// The Player (or a test) drives the engine through this class:
// - Reset(folder) gives a fresh engine: every object gone (old references compare equal to null), scenes
//   unloaded, time 0, PlayerPrefs reloaded from <folder>/PlayerPrefs.txt, Application.persistentDataPath = folder.
// - Frame() runs one frame of the player loop, in this order: advance Time (FrameStep * timeScale; unscaled
//   by FrameStep); Start of components not started yet; FixedUpdate + OnFixedUpdate + WaitForFixedUpdate
//   coroutines (once per FrameStep of scaled time); Update + OnUpdate; coroutines waiting on null,
//   WaitForSeconds, CustomYieldInstruction (WaitUntil/WaitWhile/WaitForSecondsRealtime/WWW), AsyncOperation or
//   another Coroutine; due Invoke/InvokeRepeating; LateUpdate + OnLateUpdate; WaitForEndOfFrame coroutines;
//   objects destroyed this frame go (OnDisable, OnDestroy); pending scene loads.
// - Scenes: SceneManager.LoadScene(name) builds the scene through Scenes[name] at the end of the frame.
// - Deferred lifecycle: while a scene builder or a prefab builder runs, and while Instantiate clones a tree,
//   Awake/OnEnable of new components are queued, and run after the builder returns (in the order the
//   components were added), so a builder can create objects, add components and fill serialized fields first.
//   BeginDefer()/EndDefer() give the same to any other host code (they nest).
// - Prefabs: Resources.Load<GameObject>(path) builds Prefabs[path] once in asset mode (BuildAsset): objects made
//   then belong to no scene, are never found by Find/FindObjectOfType and get no lifecycle calls; they are
//   templates for Instantiate.
// - Input: PressKey/ReleaseKey, PressButton/ReleaseButton, SetAxis, Tap, SetMousePosition, SetTouches.
//   A "down" state is seen by the next frame only (or by the current one when called inside a frame).
// - Quit() sends OnApplicationQuit to every live component, destroys every object and saves PlayerPrefs;
//   ApplicationPause(bool)/ApplicationFocus(bool) send OnApplicationPause/OnApplicationFocus (to the awoken
//   MonoBehaviours of active objects); OpenSystemScreen() takes the focus and gives it back in the next frame.
// - LoadSceneNow(name, mode) builds a scene at once (outside the frame order), for a host's first scene.
// - Engine components that are not MonoBehaviours (Collider, Animator, ...) also get Awake/OnEnable/OnDisable/
//   OnDestroy if they declare them (parameterless, any access); Update-like messages go to MonoBehaviours only.
// - Random is seeded afresh by Reset, as Unity seeds it at each start; call Random.InitState (e.g. in OnReset) for a fixed seed.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public const float FrameStep = 1f / 30f;

        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;

        public static event Action OnReset;
        public static event Action OnFixedUpdate;
        public static event Action OnUpdate;
        public static event Action OnLateUpdate;

        public static bool InFrame => s_InFrame;

        static int s_MainThreadId = Environment.CurrentManagedThreadId;
        // The thread that called Reset (or first touched the engine) runs the player loop.
        public static bool IsMainThread => Environment.CurrentManagedThreadId == s_MainThreadId;

        public static void Reset(string persistentDataPath)
        {
            s_MainThreadId = Environment.CurrentManagedThreadId;
            ClearAll();
            Application.SetPersistentDataPath(persistentDataPath);
            PlayerPrefs.Load();
            Random.InitState(Guid.NewGuid().GetHashCode());
            QuitRequested = false;
            OpenedUrls.Clear();
            Raise(OnReset);
        }

        public static void Frame() => RunFrame();
        public static void Frames(int count) { for (int i = 0; i < count; i++) RunFrame(); }

        public static void Quit()
        {
            foreach (var c in LiveComponentsSnapshot()) CallMessage(c, "OnApplicationQuit");
            Application.RaiseQuitting();
            foreach (var go in new List<GameObject>(s_Objects))
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            PlayerPrefs.Save();
            QuitRequested = true;
        }
        public static void ApplicationPause(bool paused)
        {
            foreach (var c in LiveComponentsSnapshot()) CallMessage(c, "OnApplicationPause", paused);
        }
        public static void ApplicationFocus(bool focused)
        {
            Application.RaiseFocus(focused);
            foreach (var c in LiveComponentsSnapshot()) CallMessage(c, "OnApplicationFocus", focused);
        }

        // A screen of the phone opened over the game (game services, the share sheet): the game loses focus now and gets
        // it back in the next frame, when the screen is closed.
        public static void OpenSystemScreen()
        {
            ApplicationFocus(false);
            Action back = null;
            back = () => { OnUpdate -= back; ApplicationFocus(true); };
            OnUpdate += back;
        }

        public static void BeginDefer() { s_DeferDepth++; }
        public static void EndDefer()
        {
            if (s_DeferDepth <= 0) return;
            if (--s_DeferDepth > 0) return;
            FlushDeferred();
        }

        public static GameObject BuildAsset(Func<GameObject> builder)
        {
            s_AssetDepth++;
            try { return builder(); }
            finally { s_AssetDepth--; }
        }

        public static IEnumerable<SceneManagement.Scene> LoadedScenes
        {
            get
            {
                foreach (var s in s_Scenes) yield return new SceneManagement.Scene(s);
                if (s_DontDestroyScene != null && HasObjects(s_DontDestroyScene)) yield return new SceneManagement.Scene(s_DontDestroyScene);
            }
        }

        public static IEnumerable<GameObject> AllGameObjects => LiveObjects();
    }
}
