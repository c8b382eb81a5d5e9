// Stand-in for UnityEngine.Input and KeyCode: the host sets the state for a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, KeypadEnter,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly bool[] buttonsDown = new bool[3];
        private static readonly bool[] buttonsHeld = new bool[3];
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttonsDown[button];
        public static bool GetMouseButton(int button) => buttonsHeld[button] || buttonsDown[button];
        public static bool anyKeyDown => keysDown.Count > 0 || buttonsDown[0] || buttonsDown[1] || buttonsDown[2];
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;

        /// <summary>The host's part: a key pressed for the next frame.</summary>
        public static void PressKey(KeyCode key) => keysDown.Add(key);

        /// <summary>The host's part: a button pressed for the next frame.</summary>
        public static void PressMouseButton(int button) => buttonsDown[button] = true;

        /// <summary>The host's part: a button held until released.</summary>
        public static void HoldMouseButton(int button, bool held) => buttonsHeld[button] = held;

        /// <summary>The host's part: an axis such as "Mouse ScrollWheel" or "Mouse X" for the next frame.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonsDown[0] = buttonsDown[1] = buttonsDown[2] = false;
            axes.Clear();
        }
    }
}
