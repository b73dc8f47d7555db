// Stand-in for Unity's value types (UnityEngine): vectors, Quaternion about z, Color, Rect, Mathf,
// Random (seeded), AnimationCurve and Gradient (linear between keys).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's math value types rebuilt on System.Math with float results. Vectors use the same
    /// 1e-5 length tolerance as Unity for equality and normalizing, while Quaternion, Color
    /// equality, Random and AnimationCurve differ from Unity as noted at their members.
    /// </summary>
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public static Vector2 up => new Vector2(0, 1);

        public float sqrMagnitude => x * x + y * y;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
        public static Vector2 ClampMagnitude(Vector2 v, float max) => v.magnitude > max ? v.normalized * max : v;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 delta = target - current;
            float distance = delta.magnitude;
            return distance <= maxDistanceDelta || distance == 0 ? target : current + delta / distance * maxDistanceDelta;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Vector4
    {
        public float x, y, z, w;

        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Vector2Int
    {
        public int x, y;

        public Vector2Int(int x, int y) { this.x = x; this.y = y; }
    }

    /// <summary>A rotation about the z axis only, which is all a 2D game turns by.</summary>
    public struct Quaternion
    {
        internal float angle;

        public static Quaternion identity => new Quaternion();

        public Vector3 eulerAngles => new Vector3(0, 0, Mathf.Repeat(angle, 360f));

        /// <summary>
        /// Only z is kept and the x and y angles are dropped, where Unity composes all three.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { angle = z };
        /// <summary>
        /// Only the sign of axis.z is used, so an axis with no z component still turns about z,
        /// unlike Unity, which turns about the given axis.
        /// </summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion { angle = axis.z < 0 ? -angle : angle };

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float radians = rotation.angle * Mathf.Deg2Rad;
            float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            return new Vector3(point.x * cos - point.y * sin, point.x * sin + point.y * cos, point.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color red => new Color(1, 0, 0);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        /// <summary>
        /// Components must match exactly here, while Unity compares colours approximately, as
        /// Vector4 values within a small tolerance.
        /// </summary>
        public static bool operator ==(Color a, Color b) => a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
        public static bool operator !=(Color a, Color b) => !(a == b);

        public override bool Equals(object other) => other is Color c && this == c;
        public override int GetHashCode() => r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode();
        public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / Math.PI);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Abs(float value) => Math.Abs(value);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);

        public static float DeltaAngle(float current, float target)
        {
            float delta = Repeat(target - current, 360f);
            return delta > 180f ? delta - 360f : delta;
        }
    }

    /// <summary>Seeded, so a run can be repeated; the host sets the seed.</summary>
    public static class Random
    {
        /// <summary>
        /// Starts from seed 1 until InitState is called, while Unity picks a different seed each
        /// launch.
        /// </summary>
        private static System.Random generator = new System.Random(1);

        public static void InitState(int seed) => generator = new System.Random(seed);

        public static float value => (float)generator.NextDouble();

        /// <summary>Both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * (float)generator.NextDouble();

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Evaluates linearly between its keys and holds the end values outside them.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0;
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }

    /// <summary>Colour keys only, blended linearly.</summary>
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0) };

        public Color Evaluate(float time)
        {
            var curve = colorKeys;
            if (time <= curve[0].time)
                return curve[0].color;
            for (int i = 1; i < curve.Length; i++)
                if (time <= curve[i].time)
                    return Color.Lerp(curve[i - 1].color, curve[i].color, (time - curve[i - 1].time) / (curve[i].time - curve[i - 1].time));
            return curve[curve.Length - 1].color;
        }
    }
}
