// Stand-in for Unity's Input, Touch and TouchPhase: the touches and the mouse the host feeds, read as in Unity.
// A touch lasts until it ends: after each frame an ended touch is dropped and the others become Stationary.
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public static class Input
    {
        static Touch[] current = new Touch[0];
        static bool held, heldBefore;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && heldBefore; }

        /// <summary>The touches of the coming frame.</summary>
        public static void SetTouches(params Touch[] touches) { current = (Touch[])touches.Clone(); }

        /// <summary>The mouse of the coming frame: its position and whether the left button is held.</summary>
        public static void SetMouse(Vector3 position, bool held)
        {
            mousePosition = position;
            Input.held = held;
        }

        internal static void EndFrame()
        {
            heldBefore = held;
            current = current.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary, tapCount = t.tapCount })
                .ToArray();
        }
    }
}
