// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are built by the builder registered for their name in UnityStandIn.PlayerLoop.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name
        {
            get { return sceneName ?? string.Empty; }
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.name == b.name;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.name != b.name;
        }

        public override bool Equals(object obj)
        {
            return obj is Scene s && s == this;
        }

        public override int GetHashCode()
        {
            return name.GetHashCode();
        }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene()
        {
            return new Scene(UnityStandIn.PlayerLoop.ActiveScene);
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        /// <summary>
        /// The mode is ignored, so Additive also unloads the current scene; Unity keeps the current
        /// scene for an additive load.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadSceneAsync(sceneName);
        }

        /// <summary>
        /// The build index is the order of RegisterScene calls, not the build settings.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            LoadSceneAsync(UnityStandIn.PlayerLoop.SceneName(sceneBuildIndex));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return UnityStandIn.PlayerLoop.RequestScene(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return UnityStandIn.PlayerLoop.RequestScene(sceneName);
        }

        internal static void RaiseLoaded(Scene previous, Scene scene)
        {
            // Always reports Single, whatever mode was asked for.
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
            activeSceneChanged?.Invoke(previous, scene);
        }

        internal static void ClearEvents()
        {
            sceneLoaded = null;
            activeSceneChanged = null;
        }
    }
}
