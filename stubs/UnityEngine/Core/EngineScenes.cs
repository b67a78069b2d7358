// Scene loading of the engine stand-in (internal part of EngineHost, not Unity API).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal static readonly List<SceneData> s_Scenes = new List<SceneData>();
        internal static SceneData s_ActiveScene;
        static SceneData s_DontDestroyScene;
        static SceneData s_BuildingScene;
        static int s_SceneHandles;
        static readonly List<PendingLoad> s_PendingLoads = new List<PendingLoad>();

        sealed class PendingLoad
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Op;
            public int Stage;
            public SceneData Unload;
        }

        static void ResetScenes()
        {
            s_Scenes.Clear();
            s_ActiveScene = null;
            s_DontDestroyScene = null;
            s_BuildingScene = null;
            s_PendingLoads.Clear();
            SceneManagement.SceneManager.ClearEvents();
        }

        static SceneData NewScene(string name)
            => new SceneData { m_Name = name, m_BuildIndex = SceneIndexByName(name), m_Handle = ++s_SceneHandles, m_IsLoaded = true };

        static SceneData CurrentTargetScene()
        {
            if (s_BuildingScene != null) return s_BuildingScene;
            if (s_ActiveScene == null)
            {
                s_ActiveScene = NewScene("Untitled");
                s_Scenes.Add(s_ActiveScene);
            }
            return s_ActiveScene;
        }

        static SceneData DontDestroyScene()
        {
            if (s_DontDestroyScene == null) s_DontDestroyScene = new SceneData { m_Name = "DontDestroyOnLoad", m_BuildIndex = -1, m_Handle = ++s_SceneHandles, m_IsLoaded = true };
            return s_DontDestroyScene;
        }

        static bool HasObjects(SceneData s) { foreach (var g in s.m_Roots) if (!g.m_Destroyed) return true; return false; }

        static int SceneIndexByName(string name)
        {
            int i = 0;
            foreach (var k in Scenes.Keys) { if (k == name) return i; i++; }
            return -1;
        }
        internal static string SceneNameByIndex(int index)
        {
            int i = 0;
            foreach (var k in Scenes.Keys) { if (i == index) return k; i++; }
            return "#" + index;
        }

        internal static void MoveToScene(GameObject go, SceneData scene)
        {
            if (go == null || scene == null || go.m_IsAsset || go.m_Transform.m_Parent != null) return;
            go.m_Scene?.m_Roots.Remove(go);
            SetSceneOfSubtree(go, scene);
            scene.m_Roots.Add(go);
        }

        internal static void RequestSceneLoad(string name, LoadSceneMode mode, AsyncOperation op)
        {
            s_PendingLoads.Add(new PendingLoad { Name = name, Mode = mode, Op = op });
            op?.SetProgress(0f);
        }

        internal static AsyncOperation UnloadSceneAsync(SceneData scene)
        {
            // Nothing here stops the last loaded scene from being queued for unloading, which
            // leaves no active scene once it is processed; Unity refuses to unload the last loaded
            // scene.
            if (scene == null || !s_Scenes.Contains(scene)) return null;
            var op = new AsyncOperation();
            s_PendingLoads.Add(new PendingLoad { Unload = scene, Op = op });
            return op;
        }

        static void ProcessSceneLoads()
        {
            if (s_PendingLoads.Count == 0) return;
            foreach (var p in s_PendingLoads.ToArray())
            {
                if (p.Unload != null) { s_PendingLoads.Remove(p); UnloadScene(p.Unload); p.Op?.Finish(); continue; }
                if (p.Op != null)
                {
                    if (p.Stage == 0) { p.Stage = 1; p.Op.SetProgress(0.5f); continue; }
                    if (!p.Op.allowSceneActivation) { p.Op.SetProgress(0.9f); continue; }
                }
                s_PendingLoads.Remove(p);
                LoadSceneNow(p.Name, p.Mode);
                p.Op?.Finish();
            }
        }

        static void UnloadScene(SceneData scene)
        {
            foreach (var go in scene.m_Roots.ToArray()) DestroyNow(go);
            scene.m_Roots.Clear();
            scene.m_IsLoaded = false;
            s_Scenes.Remove(scene);
            if (s_ActiveScene == scene) s_ActiveScene = s_Scenes.Count > 0 ? s_Scenes[0] : null;
            SceneManager.RaiseUnloaded(new Scene(scene));
        }

        // Builds a scene now (what a pending load does at the end of a frame).
        public static void LoadSceneNow(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in s_Scenes.ToArray()) UnloadScene(s);
            var scene = NewScene(name);
            scene.m_IsLoaded = false;
            s_Scenes.Add(scene);
            var oldActive = s_ActiveScene;
            if (mode == LoadSceneMode.Single || s_ActiveScene == null)
            {
                s_ActiveScene = scene;
                Time.s_SinceLevelLoad = 0;
            }
            // A name with no registered builder only logs the error here, yet the empty scene is
            // still added, made active in Single mode after every other scene was unloaded above,
            // and announced through sceneLoaded; Unity logs the same error but loads nothing and
            // keeps the current scenes.
            if (!Scenes.TryGetValue(name, out var builder))
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            var prevBuilding = s_BuildingScene;
            s_BuildingScene = scene;
            BeginDefer();
            try { builder?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally
            {
                s_BuildingScene = prevBuilding;
                scene.m_IsLoaded = true;
                EndDefer();
            }
            if (!ReferenceEquals(oldActive, s_ActiveScene)) SceneManager.RaiseActiveChanged(new Scene(oldActive), new Scene(s_ActiveScene));
            SceneManager.RaiseLoaded(new Scene(scene), mode);
        }
    }
}

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal static void MarkAssetDestroyed(GameObject go)
        {
            void Mark(Transform t)
            {
                t.m_GameObject.m_Destroyed = true;
                foreach (var c in t.m_GameObject.m_Components) c.m_Destroyed = true;
                foreach (var ch in t.m_Children) Mark(ch);
            }
            if (go.m_Transform != null) Mark(go.m_Transform);
        }
    }
}
