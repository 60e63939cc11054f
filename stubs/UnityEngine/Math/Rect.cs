// Stand-in for UnityEngine (outside code): Rect, real math.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>A rectangle given by its corner (x, y) and its width and height.</summary>
    public struct Rect : IEquatable<Rect>
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public void Set(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        /// <summary>Setting an edge moves that edge alone; the opposite one stays.</summary>
        [Newtonsoft.Json.JsonIgnore] public float xMin { get { return x; } set { float oldMax = xMax; x = value; width = oldMax - x; } }
        [Newtonsoft.Json.JsonIgnore] public float yMin { get { return y; } set { float oldMax = yMax; y = value; height = oldMax - y; } }
        [Newtonsoft.Json.JsonIgnore] public float xMax { get { return x + width; } set { width = value - x; } }
        [Newtonsoft.Json.JsonIgnore] public float yMax { get { return y + height; } set { height = value - y; } }

        [Newtonsoft.Json.JsonIgnore] public Vector2 min { get { return new Vector2(xMin, yMin); } set { xMin = value.x; yMin = value.y; } }
        [Newtonsoft.Json.JsonIgnore] public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }

        public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
        public static bool operator !=(Rect a, Rect b) { return !(a == b); }

        public bool Equals(Rect other) { return x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height); }
        public override bool Equals(object other) { return other is Rect r && Equals(r); }
        public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }
}
