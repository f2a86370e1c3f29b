// Stand-in for UnityEngine.Resources (Unity engine): no assets exist; Load answers what the host or a test registered under a path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>
        /// Unity's Resources has no Register; here a later call for the same path replaces the
        /// earlier asset, and Load finds only assets registered under that exact path.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
        }

        internal static void Clear()
        {
            assets.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return assets.TryGetValue(path, out Object asset) && asset && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = path.TrimEnd('/') + "/";
            return assets.Where(a => (a.Key == path || a.Key.StartsWith(folder, StringComparison.Ordinal)) && a.Value && systemTypeInstance.IsInstanceOfType(a.Value)).OrderBy(a => a.Key, StringComparer.Ordinal).Select(a => a.Value).ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }
    }
}
