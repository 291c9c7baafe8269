// Stand-in for Unity's Rect: an axis-aligned rectangle (x, y of its min corner, width, height).
using System;

namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }

        public Vector2 position { get { return new Vector2(x, y); } }
        public Vector2 size { get { return new Vector2(width, height); } }

        /// <summary>
        /// Fields are compared with float.Equals, so NaN fields compare equal here, unlike Unity's
        /// ==, which uses float ==.
        /// </summary>
        public static bool operator ==(Rect a, Rect b) { return a.x.Equals(b.x) && a.y.Equals(b.y) && a.width.Equals(b.width) && a.height.Equals(b.height); }
        public static bool operator !=(Rect a, Rect b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Rect r && this == r; }
        public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }
    }
}
