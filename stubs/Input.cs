// Stand-in for the game engine: keyboard and mouse input, fed by the host. Not the engine itself.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static HashSet<KeyCode> fed = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static float fedMouseX, fedMouseY, mouseX, mouseY;

        // Host: the keys and mouse buttons held, and the mouse movement, for the next frames until set again.
        public static void SetFrameInput(IEnumerable<KeyCode> heldKeys, float mouseX, float mouseY)
        {
            fed = new HashSet<KeyCode>(heldKeys);
            fedMouseX = mouseX;
            fedMouseY = mouseY;
        }

        internal static void BeginFrame()
        {
            before = held;
            held = new HashSet<KeyCode>(fed);
            mouseX = fedMouseX;
            mouseY = fedMouseY;
        }

        internal static void Reset()
        {
            fed = new HashSet<KeyCode>(); held = new HashSet<KeyCode>(); before = new HashSet<KeyCode>();
            fedMouseX = fedMouseY = mouseX = mouseY = 0;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                // Keys give a raw -1, 0 or 1 at once, and opposite keys held together cancel to 0;
                // Unity's GetAxis eases keyboard axes toward that value over several frames.
                case "Horizontal": return Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
                case "Mouse X": return mouseX;
                case "Mouse Y": return mouseY;
                default: throw new System.ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        static float Axis(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1 : 0;
    }
}
