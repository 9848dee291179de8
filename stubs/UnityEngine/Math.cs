// Stand-in for the Unity engine's math, time and input (UnityEngine): only the members that the
// game and its host call, doing the real work.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 0 ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator *(float f, Vector3 a) => a * f;
        public static Vector3 operator /(Vector3 a, float f) => a * (1 / f);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        // Unsigned angle in degrees.
        public static float Angle(Vector3 a, Vector3 b)
        {
            float lengths = a.magnitude * b.magnitude;
            return lengths == 0 ? 0 : MathF.Acos(Mathf.Clamp(Dot(a, b) / lengths, -1, 1)) * Mathf.Rad2Deg;
        }

        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        N.Quaternion q => new N.Quaternion(x, y, z, w);
        internal Quaternion inverse => From(N.Quaternion.Inverse(q));

        static Quaternion From(N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);

        // Turns about z, then x, then y, as the engine does.
        public static Quaternion Euler(float x, float y, float z) =>
            From(N.Quaternion.CreateFromYawPitchRoll(y / Mathf.Rad2Deg, x / Mathf.Rad2Deg, z / Mathf.Rad2Deg));

        public Vector3 eulerAngles => new Vector3(
            Degrees(MathF.Asin(Mathf.Clamp(2 * (w * x - y * z), -1, 1))),
            Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
            Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

        static float Degrees(float radians) => (radians * Mathf.Rad2Deg + 360) % 360;

        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 z = forward.normalized;
            Vector3 x = Vector3.Cross(Vector3.up, z).normalized;
            Vector3 y = Vector3.Cross(z, x);
            return From(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.x, x.y, x.z, 0, y.x, y.y, y.z, 0, z.x, z.y, z.z, 0, 0, 0, 0, 1)));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.q * b.q);

        public static Vector3 operator *(Quaternion a, Vector3 v)
        {
            N.Vector3 turned = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), a.q);
            return new Vector3(turned.X, turned.Y, turned.Z);
        }
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
    }

    public static class Mathf
    {
        internal const float Rad2Deg = 57.29578f;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        /// <summary>
        /// Never reaches 1 here, where Unity's value and its float Range include the top end.
        /// </summary>
        public static float value => (float)generator.NextDouble();
        public static int Range(int min, int max) => generator.Next(min, max);
        public static float Range(float min, float max) => min + value * (max - min);
        public static void InitState(int seed) => generator = new System.Random(seed);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at Unity's default of 0.02; Unity lets scripts set it.
        /// </summary>
        internal const float fixedDeltaTime = 0.02f;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1000 that only the host changes, where Unity's is read-only and gives the
        /// window's width.
        /// </summary>
        public static int width { get; set; } = 1000;
    }

    public static class Input
    {
        internal static bool down, up;

        /// <summary>
        /// Set by the host; in Unity it is read-only and follows the real pointer.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        // The host presses or releases the mouse button; the edge lasts until the end of the frame.
        public static void SetMouseButton(bool pressed)
        {
            if (pressed)
            {
                down = true;
            }
            else
            {
                up = true;
            }
        }

        /// <summary>
        /// Only button 0 has edges here; Unity reports every mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }
}
