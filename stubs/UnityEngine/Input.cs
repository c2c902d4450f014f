// Stand-in for the engine's Input: one touch that is both the Space key and the "Fire1" button.
// Down and Up are true on the frame of the change only.
namespace UnityEngine
{
    public enum KeyCode { Space }

    public static class Input
    {
        static bool _held, _down, _up;

        /// <summary>The player's finger touches (true) or leaves (false) the screen.</summary>
        public static void SetTouch(bool held)
        {
            if (held == _held) return;
            _held = held;
            if (held) _down = true; else _up = true;
        }

        internal static void EndFrame()
        {
            _down = false;
            _up = false;
        }

        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Space && _down;
        public static bool GetKeyUp(KeyCode key) => key == KeyCode.Space && _up;
        public static bool GetKey(KeyCode key) => key == KeyCode.Space && _held;
        public static bool GetButtonDown(string button) => button == "Fire1" && _down;
        public static bool GetButtonUp(string button) => button == "Fire1" && _up;
        public static bool GetButton(string button) => button == "Fire1" && _held;
    }
}
