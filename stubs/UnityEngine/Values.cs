// Stand-in for Unity's engine: vectors, colours, time, random numbers, input, camera and saved
// preferences. Only the members that the game's scripts call, plus what the host needs.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    }

    // Nothing turns in this game; a rotation is only carried from one object to another.
    public struct Quaternion { }

    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color magenta => new Color(1, 0, 1);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) { }
    }

    public static class Time {
        internal static double now;
        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Random {
        static readonly System.Random random = new System.Random();
        // The maximum is excluded, and min comes back when max <= min.
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
        // Both ends can come back.
        public static float Range(float min, float max) => min + (max - min) * random.Next((1 << 24) + 1) / (1 << 24);
    }

    public enum KeyCode { W, S, UpArrow, DownArrow }
    public enum TouchPhase { Began }

    public struct Touch {
        public TouchPhase phase;
        public Vector2 position;
    }

    // A frame's keys, click and touches, given by the host and cleared at the end of the frame.
    public static class Input {
        static readonly List<KeyCode> keys = new List<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();
        static bool click;
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => touches.Count;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && click;
        public static Touch GetTouch(int index) => touches[index];

        public static void PressKey(KeyCode key) => keys.Add(key);
        public static void Click(Vector3 point) {
            mousePosition = point;
            click = true;
        }
        public static void TouchAt(Vector2 point) => touches.Add(new Touch { phase = TouchPhase.Began, position = point });
        internal static void Clear() {
            keys.Clear();
            touches.Clear();
            click = false;
        }
    }

    public class Camera : Component {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        // Screen and world units are the same here.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    // Kept in memory for the run.
    public static class PlayerPrefs {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key) => values.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }
}
