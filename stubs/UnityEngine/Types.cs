// Stand-in for Unity's engine (UnityEngine): its maths, time, input, storage, GUI, assets, network
// and the device's Android bridge. Nothing is rendered; what the device would do is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        /// <summary>
        /// Components are compared exactly, unlike Unity, whose == treats vectors within a small
        /// tolerance as equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##})");
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        internal float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
    }

    public struct Quaternion
    {
        float x, y, z, w;
        public static Quaternion identity => new Quaternion { w = 1 };

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Vector3 a = fromDirection, b = toDirection;
            var q = new Quaternion { x = a.y * b.z - a.z * b.y, y = a.z * b.x - a.x * b.z, z = a.x * b.y - a.y * b.x };
            q.w = (float)Math.Sqrt((a.x * a.x + a.y * a.y + a.z * a.z) * (b.x * b.x + b.y * b.y + b.z * b.z)) + a.x * b.x + a.y * b.y + a.z * b.z;
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return n == 0 ? identity : new Quaternion { x = q.x / n, y = q.y / n, z = q.z / n, w = q.w / n };
        }

        /// <summary>Unity's order: z, then x, then y.</summary>
        internal Vector3 eulerAngles => new Vector3(
            (float)(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1)) * 180 / Math.PI),
            (float)(Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y)) * 180 / Math.PI),
            (float)(Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z)) * 180 / Math.PI));
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float xMin => x;
        public float yMin => y;
        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {width:0.##}, {height:0.##})");
    }

    /// <summary>GUI's transform, kept as the turn that RotateAroundPivot adds.</summary>
    public struct Matrix4x4
    {
        internal float angle;
        internal Vector2 pivot;
        public override string ToString() => angle == 0 ? "" : FormattableString.Invariant($" turned {angle:0.##} about {pivot}");
    }

    public static class Mathf
    {
        /// <summary>Halves go to the even number, as in Unity.</summary>
        public static float Round(float f) => (float)Math.Round(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        /// <summary>The top is excluded.</summary>
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
        /// <summary>The top is included.</summary>
        public static float Range(float min, float max) => min + (max - min) * random.Next(16777217) / 16777216f;
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
    }

    /// <summary>
    /// Only Escape is defined, unlike Unity's full list of keys.
    /// </summary>
    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Engine.Up.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720, unlike Unity, which gives the real window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        public static bool isEditor => false;
        /// <summary>The level loads at the end of the frame.</summary>
        public static void LoadLevel(string name) { Console.WriteLine("LoadLevel " + name); Engine.NextLevel = name; }
        public static void Quit() { Console.WriteLine("Quit"); Engine.HasQuit = true; }
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    /// <summary>Kept in memory and in PlayerPrefs.txt in the working directory, key=value a line.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs => prefs ??= File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static string GetString(string key) => Prefs.TryGetValue(key, out var value) ? value : "";
        /// <summary>
        /// Every set writes the file at once, unlike Unity, which writes on PlayerPrefs.Save or on
        /// quitting.
        /// </summary>
        public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        static void Save() => File.WriteAllLines(FileName, Prefs.Select(p => p.Key + "=" + p.Value));
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance) =>
            !Engine.Assets.TryGetValue(path, out var prefab) ? null
            : systemTypeInstance == typeof(GameObject) ? prefab
            : prefab.components.FirstOrDefault(systemTypeInstance.IsInstanceOfType);
    }

    public struct RaycastHit
    {
        public float distance;
    }

    public class BoxCollider : Component
    {
        public Vector3 center, size = new Vector3(1, 1, 1);
    }

    public static class Physics
    {
        /// <summary>Tests the ray against the boxes of active BoxColliders, skipping one that holds the origin.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            // Only the distance is filled in, and boxes are never rotated or scaled, unlike Unity,
            // which also gives the hit point, normal and collider.
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                Vector3 low = box.transform.position + box.center - box.size * 0.5f, high = low + box.size;
                float near = 0, far = maxDistance;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    float o = origin[i], d = direction[i];
                    if (o < low[i] || o > high[i]) inside = false;
                    if (d == 0) { if (o < low[i] || o > high[i]) far = -1; continue; }
                    float t1 = (low[i] - o) / d, t2 = (high[i] - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!inside && near <= far && near < hitInfo.distance)
                    hitInfo.distance = near;
            }
            return hitInfo.distance <= maxDistance;
        }
    }

    public static class GUI
    {
        public static Matrix4x4 matrix;
        public static void DrawTexture(Rect position, Texture image) => Engine.Drawing.Add("DrawTexture " + position + " " + image.name + matrix);
        public static void Label(Rect position, string text) => Engine.Drawing.Add("Label " + position + " " + text);

        public static bool Button(Rect position, string text)
        {
            Engine.Drawing.Add("Button " + position + " " + text);
            if (Engine.Click != text) return false;
            Engine.Click = null;
            return true;
        }
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            // Angles add up and the last pivot replaces the earlier ones, unlike Unity, which
            // multiplies the matrix, so turns about different pivots come out differently.
            GUI.matrix.angle += angle;
            GUI.matrix.pivot = pivotPoint;
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object { }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Pause, unlike Unity, where it turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }

    public class Animation : Component
    {
        string playing;
        public void Play(string animation) => playing = animation;
        /// <summary>
        /// A played animation counts as playing forever, unlike Unity, where it stops at its end.
        /// </summary>
        public bool IsPlaying(string name) => playing == name;
    }

    /// <summary>A real GET through the proxy that http_proxy names, else through 127.0.0.1:9, where nothing
    /// listens; it is done by the time the coroutine that yields on it goes on.</summary>
    public class WWW : IDisposable
    {
        public string error { get; }

        public WWW(string url)
        {
            var proxy = new WebProxy(Environment.GetEnvironmentVariable("http_proxy") ?? "http://127.0.0.1:9");
            try
            {
                using var client = new HttpClient(new HttpClientHandler { Proxy = proxy, UseProxy = true }) { Timeout = TimeSpan.FromSeconds(10) };
                var answer = client.GetAsync(url).Result;
                if (!answer.IsSuccessStatusCode) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
            }
            catch (Exception e) { error = e.GetBaseException().Message; }
        }

        /// <summary>The answer is read and its connection closed in the constructor, so nothing is held.</summary>
        public void Dispose() { }
    }

    /// <summary>The device's Java bridge: each call prints the object, the method and the arguments.</summary>
    public class AndroidJavaObject
    {
        readonly string javaName;
        public AndroidJavaObject(string className, params object[] args) { javaName = className; }

        public void Call(string methodName, params object[] args) => Console.WriteLine(Called(methodName, args));
        public T Call<T>(string methodName, params object[] args) => Result<T>(Called(methodName, args), true);
        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(Called(methodName, args), true);
        public T GetStatic<T>(string fieldName) => Result<T>(javaName + "." + fieldName, false);

        string Called(string method, object[] args) => javaName + "." + method + "(" + string.Join(", ", args) + ")";

        static T Result<T>(string name, bool print)
        {
            if (print) Console.WriteLine(name);
            // No Java runs: a string result is the call's own text, and any other result is a new
            // object named after the call. A T such as int makes this cast throw, unlike Unity,
            // which returns the Java value.
            return (T)(typeof(T) == typeof(string) ? name : (object)new AndroidJavaObject(name));
        }

        public override string ToString() => javaName;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
