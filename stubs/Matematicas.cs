// Stand-in for Unity's value types (not Unity): Vector2, Vector3, Quaternion and Color, with only what is called.
using System;

#pragma warning disable CS0660, CS0661

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        static Quaternion Eje(float grados, float ax, float ay, float az)
        {
            float s = MathF.Sin(grados * MathF.PI / 360);
            return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(grados * MathF.PI / 360));
        }

        // As in Unity: about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => Eje(y, 0, 1, 0) * Eje(x, 1, 0, 0) * Eje(z, 0, 0, 1);

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(p.x, p.y, p.z);
        }

        static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t).Normalized();
        }

        internal Quaternion Normalized()
        {
            float n = MathF.Sqrt(Dot(this, this));
            return n < 1e-6f ? identity : new Quaternion(x / n, y / n, z / n, w / n);
        }

        public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 1 - 1e-6f;
        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);

        /// <summary>
        /// Any index other than 0, 1 and 2 reads or writes a in this stub, unlike Unity, which
        /// throws for an index outside 0 to 3.
        /// </summary>
        public float this[int index]
        {
            get => index switch { 0 => r, 1 => g, 2 => b, _ => a };
            set
            {
                switch (index)
                {
                    case 0: r = value; break;
                    case 1: g = value; break;
                    case 2: b = value; break;
                    default: a = value; break;
                }
            }
        }

        public static bool operator ==(Color x, Color y) =>
            (x.r - y.r) * (x.r - y.r) + (x.g - y.g) * (x.g - y.g) + (x.b - y.b) * (x.b - y.b) + (x.a - y.a) * (x.a - y.a) < 1e-10f;
        public static bool operator !=(Color x, Color y) => !(x == y);
    }
}
