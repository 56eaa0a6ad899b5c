// Stand-in for the Unity engine: vectors, Rect, Color, Mathf, Random, Time and Debug.
using System;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }

    public static Vector2 zero => new Vector2(0, 0);
    public float magnitude => (float)Math.Sqrt(x * x + y * y);
    public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

    public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
    public override int GetHashCode() => (x, y).GetHashCode();
    public override string ToString() => $"({x:0.00}, {y:0.00})";
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
    public void Normalize() => this = normalized;

    // Returns the target itself once it is within maxDistanceDelta.
    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        var d = target - current;
        float m = d.magnitude;
        return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    // Equal within 1e-5, so positions computed through parents still meet their targets.
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

    public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
    public override int GetHashCode() => (x, y, z).GetHashCode();
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Rect
{
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

    public Vector2 size => new Vector2(width, height);
    public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

    public static Color white => new Color(1, 1, 1, 1);
    /// <summary>
    /// Exact comparison here; Unity's Color == is approximate, comparing as a Vector4 with a small
    /// tolerance.
    /// </summary>
    public static bool operator ==(Color x, Color y) => x.Equals(y);
    public static bool operator !=(Color x, Color y) => !x.Equals(y);
    public override bool Equals(object o) => o is Color c && r == c.r && g == c.g && b == c.b && a == c.a;
    public override int GetHashCode() => (r, g, b, a).GetHashCode();
}

public static class Mathf
{
    public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    public static int Min(int a, int b) => Math.Min(a, b);
    public static float Min(float a, float b) => Math.Min(a, b);
}

public static class Random
{
    static System.Random rng = new System.Random();

    public static void InitState(int seed) => rng = new System.Random(seed);
    // max is excluded; min when the range is empty.
    public static int Range(int min, int max) => min >= max ? min : rng.Next(min, max);
    // Both ends included.
    public static float Range(float min, float max) => min + (max - min) * (rng.Next(0x1000001) / (float)0x1000000);
}

public static class Time
{
    static double scaled, real;

    public static float timeScale = 1;
    public static float deltaTime { get; private set; }
    public static float time => (float)scaled;
    /// <summary>
    /// Grows only by the frame times passed to Advance, not by the wall clock as in Unity.
    /// </summary>
    public static float realtimeSinceStartup => (float)real;

    internal static void Advance(float frameTime)
    {
        deltaTime = frameTime * timeScale;
        scaled += deltaTime;
        real += frameTime;
    }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}
