// Stand-in for the Unity engine: application, time, input fed by the host, screen, debug log,
// device id, PlayerPrefs in a plain file, and the Android bridge (compile only).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        public static int targetFrameRate = 30;
        /// <summary>
        /// Always LinuxPlayer in this stub, so Android-only branches never run, unlike Unity, which
        /// reports the platform the player is running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.pendingLevel = name; }

        public static void Quit()
        {
            Engine.Log("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Time
    {
        internal static float levelLoadTime;
        public static float time { get; private set; }
        /// <summary>
        /// Every frame lasts a fixed 1/targetFrameRate here, 1/30 s by default, unlike Unity, which
        /// measures the real time since the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / Application.targetFrameRate; } }
        /// <summary>
        /// Follows the simulated game time and restarts at zero on Reset, unlike Unity's real clock
        /// since the player started.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        internal static void Advance() { time += deltaTime; }
        internal static void Reset() { time = levelLoadTime = 0; }
    }

    public enum KeyCode { None, Space, Return, Escape, C, J, K, L, R, Z }

    public enum TouchPhase { Began, Stationary }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>A key the host gives goes down in the next frame and up in the one after.</summary>
    public static class Input
    {
        static HashSet<KeyCode> next = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static List<Touch> nextTouches = new List<Touch>();
        static Touch[] frameTouches = new Touch[0];

        public static void PressKey(KeyCode key) { next.Add(key); }

        /// <summary>A finger at screen x in the next frame: one that touches down, or one still held.</summary>
        public static void AddTouch(float x, TouchPhase phase = TouchPhase.Began) { nextTouches.Add(new Touch { position = new Vector2(x, 0), phase = phase }); }

        internal static void BeginFrame()
        {
            up = down;
            down = next;
            next = new HashSet<KeyCode>();
            frameTouches = nextTouches.ToArray();
            nextTouches.Clear();
        }

        internal static void Reset()
        {
            next.Clear(); down.Clear(); up.Clear(); nextTouches.Clear();
            frameTouches = new Touch[0];
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool anyKeyDown { get { return down.Count > 0 || Array.Exists(frameTouches, t => t.phase == TouchPhase.Began); } }
        public static Touch[] touches { get { return frameTouches; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 in this stub, while Unity gives the real screen width in pixels.
        /// </summary>
        public static int width { get { return 720; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Only logs a line here, while the Unity editor pauses play at this call.
        /// </summary>
        public static void Break() { Engine.Log("Debug.Break: the editor would pause here"); }
    }

    public static class SystemInfo
    {
        /// <summary>This machine's id: /etc/machine-id, else the machine name.</summary>
        public static string deviceUniqueIdentifier
        {
            get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
        }
    }

    /// <summary>Settings kept in a plain file (Engine.PrefsPath), one escaped key and typed value a line.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null && loadedFrom == Engine.PrefsPath) return values;
                values = new Dictionary<string, string>();
                loadedFrom = Engine.PrefsPath;
                if (File.Exists(loadedFrom))
                    foreach (string line in File.ReadAllLines(loadedFrom))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length == 2) values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
                    }
                return values;
            }
        }

        internal static void Reset() { values = null; }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Every set, and every delete that removes a key, writes the file at once, unlike
            // Unity, which keeps changes in memory until Save or quit.
            Save();
        }

        static string Get(string key, char type)
        {
            return Values.TryGetValue(key, out string v) && v.Length > 0 && v[0] == type ? v.Substring(1) : null;
        }

        public static void Save()
        {
            Dictionary<string, string> current = Values;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(loadedFrom)));
            var lines = new List<string>();
            foreach (var pair in current) lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
            File.WriteAllLines(loadedFrom, lines);
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s" + value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            string v = Get(key, 'f');
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, 's') ?? defaultValue;
        }
    }

    /// <summary>The Android bridge: only compiles here, as the platform is never Android.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) { throw new NotSupportedException("Android only"); }
        public T Call<T>(string methodName, params object[] args) { throw new NotSupportedException("Android only"); }
        public T GetStatic<T>(string fieldName) { throw new NotSupportedException("Android only"); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
