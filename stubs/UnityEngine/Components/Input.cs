// Stand-in for UnityEngine.Input (Unity engine): no device; keys, buttons, axes and the mouse are set by the host or a test through Press/Release/SetAxis/MoveMouse.
using System;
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
        private static readonly Dictionary<string, KeyCode> keyNames = BuildKeyNames();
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

        public static bool anyKeyDown
        {
            get
            {
                foreach (KeyCode key in pressedAt.Keys)
                {
                    if (GetKeyDown(key))
                    {
                        return true;
                    }
                }
                return false;
            }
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

        public static bool GetKey(string name)
        {
            return GetKey(KeyFromName(name));
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(KeyFromName(name));
        }

        public static bool GetKeyUp(string name)
        {
            return GetKeyUp(KeyFromName(name));
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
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
            return 0f;
        }

        public static float GetAxis(string axisName)
        {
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

        private static KeyCode KeyFromName(string name)
        {
            KeyCode key;
            if (name != null && keyNames.TryGetValue(name.ToLowerInvariant(), out key))
            {
                return key;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // Unity's key names: "a", "1", "[1]", "f1", "up", "left shift", "mouse 0", "joystick button 0", ...
        private static Dictionary<string, KeyCode> BuildKeyNames()
        {
            Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode>();
            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
            {
                string n = key.ToString();
                if (n.Length == 1)
                {
                    names[n.ToLowerInvariant()] = key;
                }
                else if (n.StartsWith("Alpha"))
                {
                    names[n.Substring(5)] = key;
                }
                else if (n.StartsWith("Keypad") && n.Length == 7)
                {
                    names["[" + n.Substring(6) + "]"] = key;
                }
                else if (n.StartsWith("Mouse"))
                {
                    names["mouse " + n.Substring(5)] = key;
                }
                else if (n.StartsWith("JoystickButton"))
                {
                    names["joystick button " + n.Substring(14)] = key;
                }
                else
                {
                    names[n.ToLowerInvariant()] = key;
                }
            }
            names["up"] = KeyCode.UpArrow;
            names["down"] = KeyCode.DownArrow;
            names["left"] = KeyCode.LeftArrow;
            names["right"] = KeyCode.RightArrow;
            names["enter"] = KeyCode.KeypadEnter;
            names["left shift"] = KeyCode.LeftShift;
            names["right shift"] = KeyCode.RightShift;
            names["left ctrl"] = KeyCode.LeftControl;
            names["right ctrl"] = KeyCode.RightControl;
            names["left alt"] = KeyCode.LeftAlt;
            names["right alt"] = KeyCode.RightAlt;
            names["caps lock"] = KeyCode.CapsLock;
            names["page up"] = KeyCode.PageUp;
            names["page down"] = KeyCode.PageDown;
            return names;
        }
    }
}
