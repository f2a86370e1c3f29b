// Stand-in for UnityEngine.Time (Unity engine): deterministic, each frame is one fixed step.
namespace UnityEngine
{
    public static class Time
    {
        public const float Step = 0.02f;

        private static float scale = 1f;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public static float deltaTime
        {
            // Always one step times timeScale; Unity measures the last real frame.
            get { return Step * scale; }
        }

        /// <summary>
        /// Settable, but frames still use Step; Unity times FixedUpdate by it.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = Step;

        public static float time { get; internal set; }

        public static float fixedTime
        {
            get { return time; }
        }

        public static float unscaledTime { get; internal set; }

        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }

        internal static float levelLoadTime;

        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            scale = 1f;
            fixedDeltaTime = Step;
            time = 0f;
            unscaledTime = 0f;
            levelLoadTime = 0f;
            frameCount = 0;
        }

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
            unscaledTime += Step;
        }
    }
}
