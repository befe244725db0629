// Stand-in for Unity's maths types (UnityEngine: Vector2, Vector3, Color, Mathf, Gradient,
// GradientAlphaKey). It is not Unity: a plain replacement written from what src/ calls.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float p_x, float p_y)
        {
            x = p_x;
            y = p_y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 right => new Vector2(1, 0);

        internal float magnitude => MathF.Sqrt(x * x + y * y);

        public static float Distance(Vector2 p_a, Vector2 p_b)
        {
            return (p_a - p_b).magnitude;
        }

        public static Vector2 operator +(Vector2 p_a, Vector2 p_b) => new Vector2(p_a.x + p_b.x, p_a.y + p_b.y);
        public static Vector2 operator -(Vector2 p_a, Vector2 p_b) => new Vector2(p_a.x - p_b.x, p_a.y - p_b.y);
        public static Vector2 operator *(Vector2 p_a, Vector2 p_b) => new Vector2(p_a.x * p_b.x, p_a.y * p_b.y);
        public static Vector2 operator *(Vector2 p_a, float p_d) => new Vector2(p_a.x * p_d, p_a.y * p_d);
        /// <summary>
        /// Both floats must match exactly. Unity's == treats two vectors as equal when they differ
        /// by less than a small tolerance, so vectors that Unity would call equal after rounding
        /// error compare unequal here.
        /// </summary>
        public static bool operator ==(Vector2 p_a, Vector2 p_b) => p_a.x == p_b.x && p_a.y == p_b.y;
        public static bool operator !=(Vector2 p_a, Vector2 p_b) => !(p_a == p_b);

        public static implicit operator Vector3(Vector2 p_v) => new Vector3(p_v.x, p_v.y, 0);
        public static implicit operator Vector2(Vector3 p_v) => new Vector2(p_v.x, p_v.y);

        public override bool Equals(object p_other) => p_other is Vector2 other && this == other;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float p_x, float p_y, float p_z = 0)
        {
            x = p_x;
            y = p_y;
            z = p_z;
        }

        internal static Vector3 one => new Vector3(1, 1, 1);

        internal static Vector3 Scale(Vector3 p_a, Vector3 p_b) => new Vector3(p_a.x * p_b.x, p_a.y * p_b.y, p_a.z * p_b.z);

        public static Vector3 operator +(Vector3 p_a, Vector3 p_b) => new Vector3(p_a.x + p_b.x, p_a.y + p_b.y, p_a.z + p_b.z);
        public static Vector3 operator -(Vector3 p_a, Vector3 p_b) => new Vector3(p_a.x - p_b.x, p_a.y - p_b.y, p_a.z - p_b.z);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float p_r, float p_g, float p_b, float p_a = 1)
        {
            r = p_r;
            g = p_g;
            b = p_b;
            a = p_a;
        }

        internal static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color cyan => new Color(0, 1, 1);

        /// <summary>
        /// t is clamped to [0, 1].
        /// </summary>
        public static Color Lerp(Color p_a, Color p_b, float p_t)
        {
            return new Color(Mathf.Lerp(p_a.r, p_b.r, p_t), Mathf.Lerp(p_a.g, p_b.g, p_t),
                Mathf.Lerp(p_a.b, p_b.b, p_t), Mathf.Lerp(p_a.a, p_b.a, p_t));
        }

        public override string ToString() => $"({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public static class Mathf
    {
        /// <summary>
        /// t is clamped to [0, 1].
        /// </summary>
        public static float Lerp(float p_a, float p_b, float p_t)
        {
            return p_a + (p_b - p_a) * Math.Clamp(p_t, 0f, 1f);
        }

        public static float Abs(float p_value)
        {
            return Math.Abs(p_value);
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float p_alpha, float p_time)
        {
            alpha = p_alpha;
            time = p_time;
        }
    }

    public class Gradient
    {
        public GradientAlphaKey[] alphaKeys { get; set; } = Array.Empty<GradientAlphaKey>();
    }
}
