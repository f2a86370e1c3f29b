// Stand-in for UnityEngine.Application (Unity engine): the data folders come from environment variables, defaulting under the system temp folder.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string Folder(string variable, string fallback)
        {
            string path = Environment.GetEnvironmentVariable(variable);
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Path.GetTempPath(), "WeNeedToGoDeeper", fallback);
            }
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath
        {
            get { return Folder("UNITY_PERSISTENT_DATA_PATH", "persistent"); }
        }

        public static string dataPath
        {
            get { return Folder("UNITY_DATA_PATH", "data"); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isQuitting { get; internal set; }

        /// <summary>
        /// Only sets isQuitting and logs; unlike Unity, nothing shuts down.
        /// </summary>
        public static void Quit()
        {
            isQuitting = true;
            Debug.Log("Application.Quit");
        }

        /// <summary>
        /// Logs the address instead of opening it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }

        [Obsolete]
        public static void LoadLevel(int index)
        {
            SceneManagement.SceneManager.LoadScene(index);
        }
    }
}
