// Stand-in for Unity's Input, Touch and TouchPhase: the touches the host feeds, read as in Unity.
// A touch lasts until it ends: after each frame an ended touch is dropped and the others become Stationary.
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Touch[] current = new Touch[0];

        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }

        /// <summary>The touches of the coming frame.</summary>
        public static void SetTouches(params Touch[] touches) { current = (Touch[])touches.Clone(); }

        internal static void EndFrame()
        {
            current = current.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary })
                .ToArray();
        }
    }
}
