// Stand-in for the engine's value types and math helpers (Vector2, Vector3, Color, Rect, Mathf,
// Random, AnimationCurve), with the members the game's scripts call. Part of the engine stand-in.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Plain value types with component-wise arithmetic, a reseedable random source and a curve
    /// read by key lookup; converting a Vector3 to a Vector2 drops z, and the reverse sets z to 0.
    /// </summary>
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }

        public float sqrMagnitude { get { return x * x + y * y; } }

        public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

        public Vector2 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? new Vector2(x / m, y / m) : zero;
            }
        }

        public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ")"; }
    }

    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 back { get { return new Vector3(0, 0, -1); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }

        public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        public static float SqrMagnitude(Vector3 v) { return v.sqrMagnitude; }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return a + (b - a) * t;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")"; }
    }

    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
    }

    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Clamp01(float f) { return f < 0 ? 0 : f > 1 ? 1 : f; }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    /// <summary>The engine's random rules: the int Range excludes the max, the float Range includes it.</summary>
    public static class Random
    {
        static System.Random _random = new System.Random();

        /// <summary>Makes the sequence repeatable (tests).</summary>
        public static void InitState(int seed) { _random = new System.Random(seed); }

        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return _random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>A curve through its keys, linear between them and clamped outside them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
        }

        /// <summary>
        /// Unity's AnimationCurve blends between keys along their tangents, but this stub ignores
        /// tangents (its Keyframe has none) and blends linearly, so keys (0, 0) and (1, 10) give
        /// 2.5 at time 0.25 here.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    float t = (time - a.time) / (b.time - a.time);
                    return a.value + (b.value - a.value) * t;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
