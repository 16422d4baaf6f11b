// Stand-in for Unity's legacy Input: keys, Input Manager axes and buttons, and the mouse, as the
// host's input script sets them; a key or button is down or up for the one frame it changes.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition;
        private static string[] joystickNames = new string[0];
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> buttonsDown = new HashSet<string>();
        private static readonly HashSet<string> buttonsUp = new HashSet<string>();

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            joystickNames = new string[0];
            keys.Clear();
            axes.Clear();
            EndFrame();
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
        }

        // Set by the host: a key pressed or released.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && keys.Add(key))
            {
                keysDown.Add(key);
            }
            else if (!down && keys.Remove(key))
            {
                keysUp.Add(key);
            }
        }

        // Set by the host: an Input Manager axis or button by name; a button is held while not 0.
        public static void SetInput(string name, float value)
        {
            bool wasHeld = GetButton(name);
            axes[name] = value;
            if (!wasHeld && value != 0)
            {
                buttonsDown.Add(name);
            }
            else if (wasHeld && value == 0)
            {
                buttonsUp.Add(name);
            }
        }

        // Set by the host: the names of the connected pads.
        public static void SetJoystickNames(params string[] names)
        {
            joystickNames = names;
        }

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0;
        }

        public static bool GetButton(string buttonName)
        {
            return GetAxis(buttonName) != 0;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttonsDown.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return buttonsUp.Contains(buttonName);
        }

        public static string[] GetJoystickNames()
        {
            return joystickNames;
        }
    }
}
