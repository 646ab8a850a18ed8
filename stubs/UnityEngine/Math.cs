// Plain stand-in for the Unity engine: vectors, rotations, colours and the math helpers the
// scripts call, with Unity's conventions (y up, z forward, left-handed, angles in degrees).
using System;
using Num = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
        internal Num.Vector3 N => new Num.Vector3(x, y, z);
        internal static Vector3 From(Num.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Rotates around z, then x, then y, as Unity does.</summary>
        public static Quaternion Euler(Vector3 e) => Axis(Vector3.up, e.y) * Axis(Vector3.right, e.x) * Axis(Vector3.forward, e.z);

        static Quaternion Axis(Vector3 axis, float degrees) => From(Num.Quaternion.CreateFromAxisAngle(axis.N, degrees * Mathf.Deg2Rad));

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 f = this * Vector3.forward, r = this * Vector3.right, u = this * Vector3.up;
                float ex = (float)Math.Asin(Math.Clamp(-f.y, -1f, 1f));
                float ey, ez = 0;
                if (Math.Cos(ex) > 1e-5) { ey = (float)Math.Atan2(f.x, f.z); ez = (float)Math.Atan2(r.y, u.y); }
                else ey = (float)Math.Atan2(-r.z, r.x);
                return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
            }
            set { this = Euler(value); }
        }

        static float Wrap(float a) { a %= 360f; if (a < 0) a += 360f; return a > 359.999f ? 0 : a; }

        /// <summary>
        /// A zero vector gives identity and nothing more, while Unity, also returning identity,
        /// logs that the look rotation viewing vector is zero.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            if (forward.magnitude < 1e-5f) return identity;
            Vector3 f = forward.normalized;
            return Euler(new Vector3(-(float)Math.Asin(f.y) * Mathf.Rad2Deg, (float)Math.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0));
        }

        /// <summary>Normalized lerp; t is clamped to 0..1.</summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            Num.Quaternion na = a.N, nb = b.N;
            if (Num.Quaternion.Dot(na, nb) < 0) nb = -nb;
            return From(Num.Quaternion.Normalize(Num.Quaternion.Lerp(na, nb, Mathf.Clamp01(t))));
        }

        public static Quaternion Inverse(Quaternion q) => From(Num.Quaternion.Inverse(q.N));
        public static Quaternion operator *(Quaternion a, Quaternion b) => From(Num.Quaternion.Multiply(a.N, b.N));
        public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(Num.Vector3.Transform(v.N, q.N));

        internal Num.Quaternion N => new Num.Quaternion(x, y, z, w);
        static Quaternion From(Num.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = (float)(Math.PI / 180);
        public const float Rad2Deg = (float)(180 / Math.PI);
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Sin(float f) => (float)Math.Sin(f);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
        public static Color cyan => new Color(0, 1, 1, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>An int from min up to, not including, max.</summary>
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    }
}
