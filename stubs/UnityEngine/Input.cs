// Stand-in for UnityEngine (Unity's engine): Input, the device. The game reads touches, mouse and keys with
// Unity's calls; the host and tests set them with SetTouches, SetMouse and SetKey. A "Down" or "Up" reads true
// only during the first frame after the change.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2,
    }

    public static class Input
    {
        struct Key { public bool down; public int downFrame, upFrame; }
        static readonly Dictionary<KeyCode, Key> keys = new Dictionary<KeyCode, Key>();
        static Touch[] current = new Touch[0];

        public static int touchCount => current.Length;
        public static Touch[] touches => (Touch[])current.Clone();
        public static Touch GetTouch(int index) => current[index];
        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key) => keys.TryGetValue(key, out Key k) && k.down;
        public static bool GetKeyDown(KeyCode key) => keys.TryGetValue(key, out Key k) && k.downFrame == EngineLoop.frameCount;
        public static bool GetKeyUp(KeyCode key) => keys.TryGetValue(key, out Key k) && k.upFrame == EngineLoop.frameCount;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static void SetTouches(params Touch[] touches) => current = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        public static void SetMouse(Vector3 position, bool button0) { mousePosition = position; SetKey(KeyCode.Mouse0, button0); }
        public static void SetKey(KeyCode key, bool pressed)
        {
            keys.TryGetValue(key, out Key k);
            if (k.down == pressed) return;
            k.down = pressed;
            if (pressed) k.downFrame = EngineLoop.frameCount + 1;
            else k.upFrame = EngineLoop.frameCount + 1;
            keys[key] = k;
        }
        internal static void Clear() { keys.Clear(); current = new Touch[0]; mousePosition = Vector3.zero; }
    }
}
