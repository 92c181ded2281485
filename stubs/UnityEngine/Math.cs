// Stand-in for the Unity engine: vectors, rectangles and the other plain values the game's scripts use.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        #region fields

        public float x;
        public float y;

        public float magnitude
        {
            get { return (float)Math.Sqrt(this.x * this.x + this.y * this.y); }
        }

        #endregion fields

        #region methods

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y);
        }

        #endregion methods
    }

    public struct Vector3
    {
        #region fields

        public static readonly Vector3 zero = new Vector3(0, 0, 0);
        public static readonly Vector3 back = new Vector3(0, 0, -1);

        public float x;
        public float y;
        public float z;

        #endregion fields

        #region methods

        public Vector3(float x, float y) : this(x, y, 0)
        {
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        #endregion methods
    }

    public struct Quaternion
    {
        /// <summary>
        /// All four components are zero here; Unity's identity has w equal to 1.
        /// </summary>
        public static readonly Quaternion identity = new Quaternion();
    }

    // Holds the scale alone: the scripts' GUI matrices only scale.
    public struct Matrix4x4
    {
        internal Vector3 scale;

        public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            return new Matrix4x4 { scale = scale };
        }
    }

    public struct Rect
    {
        #region fields

        public float x;
        public float y;
        public float width;
        public float height;

        #endregion fields

        #region methods

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= this.x && point.x < this.x + this.width && point.y >= this.y && point.y < this.y + this.height;
        }

        #endregion methods
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Max(float a, float b)
        {
            return Math.Max(a, b);
        }

        public static int Max(int a, int b)
        {
            return Math.Max(a, b);
        }

        public static int Min(int a, int b)
        {
            return Math.Min(a, b);
        }
    }
}
