// Stands in for UnityEngine.Input and KeyCode: keys and mouse as the host sets them through EngineLoop.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly bool[] mouse = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];

        public static Vector3 mousePosition { get { return EngineLoop.MousePosition; } }

        public static bool GetKey(KeyCode _key) { return keys.Contains(_key); }
        /// <summary>
        /// True on every frame the key is held, as GetKey is; Unity's GetKeyDown is true only in
        /// the frame of the press.
        /// </summary>
        public static bool GetKeyDown(KeyCode _key) { return keys.Contains(_key); }
        public static bool GetMouseButtonDown(int _button) { return mouseDown[_button]; }
        public static bool GetMouseButtonUp(int _button) { return mouseUp[_button]; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadPlus, KeypadMinus, KeypadEnter,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
    }
}
