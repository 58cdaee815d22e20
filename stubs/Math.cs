// Stand-in for the Unity engine's math types (UnityEngine): Vector3, Vector2, Quaternion, Mathf and
// Random, doing their work through System.Numerics and System.Random.
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => MathF.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public void Normalize()
        {
            this = normalized;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator *(float f, Vector3 a) => a * f;
        public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

        /// <summary>
        /// Turns the direction of a toward b by the fraction t of the angle between them, and blends
        /// the lengths.
        /// </summary>
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            Vector3 from = a.normalized, to = b.normalized;
            float dot = Mathf.Clamp(Dot(from, to), -1, 1);
            float angle = MathF.Acos(dot) * t;
            Vector3 across = (to - from * dot).normalized;
            return (from * MathF.Cos(angle) + across * MathF.Sin(angle)) * (a.magnitude + (b.magnitude - a.magnitude) * t);
        }

        internal Numerics.Vector3 ToNumerics() => new Numerics.Vector3(x, y, z);

        internal static Vector3 From(Numerics.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Quaternion
    {
        private Numerics.Quaternion value;

        private Quaternion(Numerics.Quaternion value)
        {
            this.value = value;
        }

        public static Quaternion identity => new Quaternion(Numerics.Quaternion.Identity);

        /// <summary>
        /// Degrees about Z, then X, then Y.
        /// </summary>
        public static Quaternion Euler(Vector3 euler) =>
            new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(euler.y * Mathf.Deg2Rad, euler.x * Mathf.Deg2Rad, euler.z * Mathf.Deg2Rad));

        public Vector3 eulerAngles
        {
            get
            {
                float w = value.W, x = value.X, y = value.Y, z = value.Z;
                var radians = new Vector3(
                    MathF.Asin(Mathf.Clamp(-2 * (y * z - w * x), -1, 1)),
                    MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)),
                    MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z)));
                return new Vector3(Degrees(radians.x), Degrees(radians.y), Degrees(radians.z));
            }
        }

        private static float Degrees(float radians) => ((radians * Mathf.Rad2Deg) % 360 + 360) % 360;

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.value * b.value);

        public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(Numerics.Vector3.Transform(v.ToNumerics(), q.value));

        public static Quaternion Inverse(Quaternion q) => new Quaternion(Numerics.Quaternion.Inverse(q.value));

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(Numerics.Quaternion.Slerp(a.value, b.value, Mathf.Clamp01(t)));

        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            from.Normalize();
            to.Normalize();
            var axis = Vector3.Cross(from, to);
            float dot = Mathf.Clamp(Vector3.Dot(from, to), -1, 1);
            if (axis.magnitude < 1e-6f)
            {
                axis = dot > 0 ? Vector3.up : Vector3.Cross(from, Mathf.Abs(from.x) < 0.9f ? new Vector3(1, 0, 0) : Vector3.up);
            }
            return new Quaternion(Numerics.Quaternion.CreateFromAxisAngle(axis.normalized.ToNumerics(), MathF.Acos(dot)));
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180;
        public const float Rad2Deg = 180 / MathF.PI;

        /// <summary>
        /// Math.Clamp throws an ArgumentException when min is greater than max, unlike Unity's
        /// Mathf.Clamp, which does not throw.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);

        public static float Abs(float value) => Math.Abs(value);

        public static float Pow(float f, float p) => MathF.Pow(f, p);
    }

    /// <summary>
    /// Unity's random numbers: a shared generator that InitState seeds.
    /// </summary>
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>
        /// NextDouble never returns 1, so value stays below 1 and the float Range stays below max.
        /// In Unity, both Random.value and the float Range include their upper end.
        /// </summary>
        public static float value => (float)generator.NextDouble();

        /// <summary>
        /// The maximum is excluded.
        /// </summary>
        public static int Range(int min, int max) => min < max ? generator.Next(min, max) : min;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 point;
                do
                {
                    point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                }
                while (point.sqrMagnitude > 1);
                return point;
            }
        }

        public static Quaternion rotation => Quaternion.Euler(new Vector3(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)));
    }
}
