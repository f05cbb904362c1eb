// Stand-in for the Unity engine: its value types and static helpers.
using System;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static float Distance(Vector3 a, Vector3 b) {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString() {
            return $"({x:F2}, {y:F2}, {z:F2})";
        }
    }

    public struct Quaternion {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        internal Quaternion inverse {
            get { return new Quaternion(-x, -y, -z, w); }
        }

        /// <summary>
        /// Turns v by the rotation; a quaternion of all zeros leaves it as it is.
        /// </summary>
        public static Vector3 operator *(Quaternion q, Vector3 v) {
            Vector3 t = new Vector3(2 * (q.y * v.z - q.z * v.y), 2 * (q.z * v.x - q.x * v.z), 2 * (q.x * v.y - q.y * v.x));
            return new Vector3(v.x + q.w * t.x + q.y * t.z - q.z * t.y, v.y + q.w * t.y + q.z * t.x - q.x * t.z, v.z + q.w * t.z + q.x * t.y - q.y * t.x);
        }
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b) {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }
    }

    public static class Mathf {
        public static float Abs(float f) {
            return Math.Abs(f);
        }
    }

    public static class Random {
        private static System.Random random = new System.Random();

        public static int Range(int min, int max) {
            return random.Next(min, max);
        }

        public static float Range(float min, float max) {
            // NextDouble never reaches 1, so max is never returned, whereas Unity's float Range
            // includes max.
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    /// <summary>
    /// deltaTime and time are the game's scaled time; Engine.Frame advances them.
    /// </summary>
    public static class Time {
        public static float deltaTime, time, timeScale = 1;
    }

    public static class Screen {
        public static int width = 800, height = 480;
    }

    public class RangeAttribute : Attribute {
        public RangeAttribute(float min, float max) {
        }
    }
}

// DownScript imports these two namespaces; a namespace exists for another assembly only with a type in it.
namespace UnityEngine.UI {
    internal class Namespace {
    }
}

namespace UnityEngine.EventSystems {
    internal class Namespace {
    }
}
