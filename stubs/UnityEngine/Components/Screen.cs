// Stand-in for UnityEngine.Screen, Cursor, CursorLockMode and QualitySettings (Unity engine): no display; they hold the values the game sets.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        private static readonly Resolution[] modes =
        {
            Mode(1280, 720), Mode(1366, 768), Mode(1600, 900), Mode(1920, 1080), Mode(2560, 1440)
        };

        private static Resolution current;
        private static bool full;

        static Screen()
        {
            Reset();
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            UnityStandIn.PlayerLoop.Resetting += Reset;
        }

        private static void Reset()
        {
            current = Mode(1920, 1080);
            full = true;
        }

        private static Resolution Mode(int width, int height)
        {
            return new Resolution { width = width, height = height, refreshRate = 60 };
        }

        public static int width
        {
            get { return current.width; }
        }

        public static int height
        {
            get { return current.height; }
        }

        public static bool fullScreen
        {
            get { return full; }
            set { full = value; }
        }

        public static Resolution currentResolution
        {
            get { return current; }
        }

        /// <summary>
        /// Gives a copy of a fixed list of five 60 Hz modes, unlike Unity, which lists the modes
        /// the display supports.
        /// </summary>
        public static Resolution[] resolutions
        {
            get { return (Resolution[])modes.Clone(); }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen, current.refreshRate);
        }

        /// <summary>
        /// The new size shows at once in width and height here, while Unity applies a resolution
        /// change when the current frame ends; a refresh rate of zero or less becomes 60.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            current = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate > 0 ? preferredRefreshRate : 60 };
            full = fullscreen;
        }
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public static class Cursor
    {
        private static CursorLockMode lockMode;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            UnityStandIn.PlayerLoop.Resetting += () =>
            {
                lockMode = CursorLockMode.None;
            };
        }

        public static CursorLockMode lockState
        {
            get { return lockMode; }
            set { lockMode = value; }
        }
    }

    public static class QualitySettings
    {
        private static readonly string[] levelNames = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private const int DefaultLevel = 5;
        private static int level = DefaultLevel;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            UnityStandIn.PlayerLoop.Resetting += () => level = DefaultLevel;
        }

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            SetQualityLevel(index, true);
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = Math.Max(0, Math.Min(levelNames.Length - 1, index));
        }
    }
}
