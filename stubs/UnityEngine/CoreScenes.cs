// Stand-in for Unity's engine core: UnityEngine.SceneManagement (scenes are registered by the host with
// EngineHost.RegisterScene; loading one is carried out by EngineHost).
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public bool IsValid() => name != null;
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;
        public static bool SetActiveScene(Scene scene) { if (!scene.IsValid()) return false; active = scene; return true; }

        /// <summary>
        /// Only the build-index overload exists in this stub; Unity also loads a scene by its name
        /// or path.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => EngineHost.RequestLoad(sceneBuildIndex, mode);

        internal static void Clear() { sceneLoaded = null; active = default; }
        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode)
        {
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> a in sceneLoaded.GetInvocationList())
                try { a(scene, mode); } catch (System.Exception e) { Debug.LogException(e); }
        }
    }
}
