// Stand-in for the Unity engine's values, maths, time, mouse, log, saved prefs and random numbers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public static readonly Vector2 down = new Vector2(0, -1);

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    // Degrees from one vector to the other, positive counter-clockwise.
    public static float SignedAngle(Vector2 from, Vector2 to)
    {
        return (float)(Math.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * 180 / Math.PI);
    }
}

public struct Vector3
{
    public float x, y, z;
    public static readonly Vector3 zero = new Vector3(0, 0, 0);

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
    public Vector3 normalized { get { return magnitude > 1e-5f ? this * (1 / magnitude) : zero; } }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

    public override string ToString()
    {
        return $"({x:F2}, {y:F2}, {z:F2})";
    }
}

public struct Color
{
    public float r, g, b, a;
    public static readonly Color black = new Color(0, 0, 0), gray = new Color(0.5f, 0.5f, 0.5f), red = new Color(1, 0, 0), white = new Color(1, 1, 1);

    public Color(float r, float g, float b, float a = 1)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public override string ToString()
    {
        return $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }
}

public static class Mathf
{
    public static float Min(float a, float b) { return Math.Min(a, b); }
    /// <summary>
    /// Math.Clamp throws when min is above max, unlike Unity's Mathf.Clamp, which does not throw.
    /// </summary>
    public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
}

public static class Time
{
    public static float fixedDeltaTime = 0.02f;
    public static float time;
}

public static class Input
{
    public static Vector3 mousePosition;
    static bool held, down, up;

    /// <summary>
    /// Only button 0 is modelled; other buttons always read false, unlike Unity.
    /// </summary>
    public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
    public static bool GetMouseButton(int button) { return button == 0 && held; }
    public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

    // Set by the start; a press or release shows for one frame.
    public static void SetMouse(float x, float y, bool pressed)
    {
        mousePosition = new Vector3(x, y, 0);
        down = pressed && !held;
        up = !pressed && held;
        held = pressed;
    }

    internal static void EndFrame()
    {
        down = up = false;
    }
}

public static class Debug
{
    public static void Log(object message)
    {
        Console.WriteLine(message);
    }
}

public static class PlayerPrefs
{
    // A setting, so that tests use their own file.
    public static string path = "playerprefs.txt";

    static Dictionary<string, int> Read()
    {
        if (!File.Exists(path)) return new Dictionary<string, int>();
        // Only ints are stored, as key=value lines in a text file reread on every call; Unity's
        // PlayerPrefs also keeps floats and strings.
        return File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
    }

    public static int GetInt(string key, int defaultValue)
    {
        return Read().TryGetValue(key, out int value) ? value : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        Dictionary<string, int> prefs = Read();
        prefs[key] = value;
        File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
    }
}

public static class Random
{
    static System.Random random = new System.Random();

    public static int Range(int min, int max)
    {
        return random.Next(min, max);
    }
}
