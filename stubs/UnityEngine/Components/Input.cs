// Stand-in for UnityEngine.Input (Unity engine): no device; keys, buttons, axes and the mouse are set by the host or a test through Press/Release/SetAxis/MoveMouse.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // A key pressed or released between frames counts as down/up from then until the end of the next frame.
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, int> pressedAt = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<KeyCode, int> releasedAt = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static Vector3 mouse;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            UnityStandIn.PlayerLoop.Resetting += ReleaseAll;
        }

        // Stand-in hooks for the host and tests.
        public static void Press(KeyCode key)
        {
            if (held.Add(key))
            {
                pressedAt[key] = UnityStandIn.PlayerLoop.FrameCount;
            }
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key))
            {
                releasedAt[key] = UnityStandIn.PlayerLoop.FrameCount;
            }
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void MoveMouse(Vector3 position)
        {
            mouse = position;
        }

        public static void ReleaseAll()
        {
            held.Clear();
            pressedAt.Clear();
            releasedAt.Clear();
            axes.Clear();
            mouse = Vector3.zero;
        }

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static bool anyKey
        {
            get { return held.Count > 0; }
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return InWindow(pressedAt, key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return InWindow(releasedAt, key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        // Horizontal and Vertical follow the arrow keys and WASD unless set; any other axis is 0 unless set.
        public static float GetAxisRaw(string axisName)
        {
            float value;
            if (axes.TryGetValue(axisName, out value))
            {
                return value;
            }
            if (axisName == "Horizontal")
            {
                return KeyAxis(KeyCode.RightArrow, KeyCode.D) - KeyAxis(KeyCode.LeftArrow, KeyCode.A);
            }
            if (axisName == "Vertical")
            {
                return KeyAxis(KeyCode.UpArrow, KeyCode.W) - KeyAxis(KeyCode.DownArrow, KeyCode.S);
            }
            // Unity throws an ArgumentException for an axis name that is not set up in its Input
            // Manager. This stub returns 0 instead.
            return 0f;
        }

        public static float GetAxis(string axisName)
        {
            // Unity's GetAxis smooths keyboard input toward the raw value over several frames.
            // Here it equals GetAxisRaw at once, so a held key reads 1 on the same frame it was
            // pressed.
            return GetAxisRaw(axisName);
        }

        public static string[] GetJoystickNames()
        {
            return new string[0];
        }

        private static float KeyAxis(KeyCode a, KeyCode b)
        {
            return held.Contains(a) || held.Contains(b) ? 1f : 0f;
        }

        private static bool InWindow(Dictionary<KeyCode, int> frames, KeyCode key)
        {
            int frame;
            return frames.TryGetValue(key, out frame) && UnityStandIn.PlayerLoop.FrameCount - frame <= 1;
        }
    }
}
