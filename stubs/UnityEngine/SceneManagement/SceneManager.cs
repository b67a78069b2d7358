// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) (Unity engine), written from the calls src/ makes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        public string m_Name;
        public int m_BuildIndex;
        public int m_Handle;
        public bool m_IsLoaded;
        public readonly List<GameObject> m_Roots = new List<GameObject>();
    }

    public partial struct Scene : IEquatable<Scene>
    {
        readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }
        internal SceneData Data => m_Data;

        public string name => m_Data?.m_Name;
        /// <summary>
        /// The path is always built from the name under Assets/Scenes. Unity gives the scene
        /// asset's real path, which can lie in any folder.
        /// </summary>
        public string path => m_Data == null ? null : "Assets/Scenes/" + m_Data.m_Name + ".unity";
        public int buildIndex => m_Data?.m_BuildIndex ?? -1;
        public bool isLoaded => m_Data != null && m_Data.m_IsLoaded;
        public int handle => m_Data?.m_Handle ?? 0;
        /// <summary>
        /// An invalid scene (no data) gives an empty array here. Unity throws an ArgumentException
        /// for an invalid scene.
        /// </summary>
        public GameObject[] GetRootGameObjects() => m_Data == null ? new GameObject[0] : m_Data.m_Roots.FindAll(g => !g.m_Destroyed).ToArray();
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }

        public static bool operator ==(Scene a, Scene b) => ReferenceEquals(a.m_Data, b.m_Data);
        public static bool operator !=(Scene a, Scene b) => !ReferenceEquals(a.m_Data, b.m_Data);
        public bool Equals(Scene other) => ReferenceEquals(m_Data, other.m_Data);
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Data?.m_Handle ?? 0;
        public override string ToString() => name ?? "(invalid scene)";
    }

    public static partial class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        // A reset starts a fresh engine: the handlers of the objects it dropped (without OnDestroy) go with them.
        internal static void ClearEvents()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        internal static void RaiseLoaded(Scene s, LoadSceneMode m)
        {
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> d in sceneLoaded.GetInvocationList())
                try { d(s, m); } catch (Exception e) { Debug.LogException(e); }
        }
        internal static void RaiseUnloaded(Scene s)
        {
            if (sceneUnloaded == null) return;
            foreach (UnityAction<Scene> d in sceneUnloaded.GetInvocationList())
                try { d(s); } catch (Exception e) { Debug.LogException(e); }
        }
        internal static void RaiseActiveChanged(Scene a, Scene b)
        {
            if (activeSceneChanged == null) return;
            foreach (UnityAction<Scene, Scene> d in activeSceneChanged.GetInvocationList())
                try { d(a, b); } catch (Exception e) { Debug.LogException(e); }
        }

        public static int sceneCount => EngineHost.s_Scenes.Count;

        public static Scene GetActiveScene() => new Scene(EngineHost.s_ActiveScene);
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.Data == null || !scene.Data.m_IsLoaded || !EngineHost.s_Scenes.Contains(scene.Data)) return false;
            var old = GetActiveScene();
            EngineHost.s_ActiveScene = scene.Data;
            RaiseActiveChanged(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= EngineHost.s_Scenes.Count) throw new ArgumentException("Index out of range");
            return new Scene(EngineHost.s_Scenes[index]);
        }
        public static Scene GetSceneByName(string name)
        {
            // Only an exact match on the name is found here. Unity also accepts the scene's path
            // as given in the build settings, or the last part of it.
            foreach (var s in EngineHost.s_Scenes) if (s.m_Name == name) return new Scene(s);
            return default;
        }
        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (var s in EngineHost.s_Scenes) if (s.m_BuildIndex == buildIndex) return new Scene(s);
            return default;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineHost.RequestSceneLoad(sceneName, mode, null);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(EngineHost.SceneNameByIndex(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            EngineHost.RequestSceneLoad(sceneName, mode, op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(EngineHost.SceneNameByIndex(sceneBuildIndex), LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(EngineHost.SceneNameByIndex(sceneBuildIndex), mode);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => EngineHost.UnloadSceneAsync(GetSceneByName(sceneName).Data);
        public static AsyncOperation UnloadSceneAsync(Scene scene) => EngineHost.UnloadSceneAsync(scene.Data);
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => EngineHost.UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex).Data);
    }
}
