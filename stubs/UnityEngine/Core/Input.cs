// Stand-in for the Unity engine (UnityEngine): Time (a fixed step per frame) and Input (what the host set for the frame).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Each Host.Frame advances the clock by Host.FrameStep game seconds.</summary>
    public static class Time
    {
        internal static double s_Time;

        public static float time => (float)s_Time;

        public static float deltaTime { get; private set; }

        public static float unscaledTime => (float)s_Time;

        public static float unscaledDeltaTime => deltaTime;

        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step;
            s_Time += step;
        }

        internal static void Reset()
        {
            s_Time = 0;
            deltaTime = 0f;
            frameCount = 0;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        F = 102
    }

    /// <summary>
    /// The host sets the input of the coming frame: SetTouches (kept until set again; after each frame
    /// Began/Moved become Stationary and Ended/Canceled touches are dropped), SetMouse (button 0 held or
    /// not; GetMouseButtonDown is the frame where it becomes held) and SetKeyDown (down for one frame).
    /// </summary>
    public static class Input
    {
        private static Touch[] s_Touches = new Touch[0];
        private static Vector3 s_MousePosition;
        private static bool s_MouseHeld;
        private static bool s_MouseWasHeld;
        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static Touch[] touches => (Touch[])s_Touches.Clone();

        public static int touchCount => s_Touches.Length;

        public static Vector3 mousePosition => s_MousePosition;

        public static bool GetMouseButton(int button) => button == 0 && s_MouseHeld;

        public static bool GetMouseButtonDown(int button) => button == 0 && s_MouseHeld && !s_MouseWasHeld;

        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);

        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches ?? new Touch[0];
        }

        public static void SetMouse(Vector3 position, bool held)
        {
            s_MousePosition = position;
            s_MouseHeld = held;
        }

        public static void SetKeyDown(KeyCode key)
        {
            s_KeysDown.Add(key);
        }

        internal static void EndFrame()
        {
            s_Touches = s_Touches
                .Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary })
                .ToArray();
            s_MouseWasHeld = s_MouseHeld;
            s_KeysDown.Clear();
        }

        internal static void Reset()
        {
            s_Touches = new Touch[0];
            s_MousePosition = Vector3.zero;
            s_MouseHeld = s_MouseWasHeld = false;
            s_KeysDown.Clear();
        }
    }
}
