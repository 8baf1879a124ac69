// Stand-in for the Unity engine (not Unity): logging, PlayerPrefs (a real store in one file),
// application paths, input given by the host, time, screen, device id and screenshots.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string line)
        {
            Console.WriteLine(line);
            Host.Log.Add(line);
        }

        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Write("Warning: " + (message?.ToString() ?? "Null"));
        public static void LogError(object message) => Write("Error: " + (message?.ToString() ?? "Null"));
    }

    public static class PlayerPrefs
    {
        const string FileName = "prefs.txt";
        static Dictionary<string, (string type, string value)> store;

        static Dictionary<string, (string type, string value)> Store
        {
            get
            {
                if (store is null)
                {
                    store = new Dictionary<string, (string, string)>();
                    string path = Path.Combine(Application.persistentDataPath, FileName);
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                        {
                            string[] p = line.Split('\t');
                            if (p.Length == 3)
                            {
                                store[Unescape(p[0])] = (p[1], Unescape(p[2]));
                            }
                        }
                    }
                }
                return store;
            }
        }

        internal static void Unload()
        {
            store = null;
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    b.Append(s[i]);
                }
            }
            return b.ToString();
        }

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue)
        {
            return Store.TryGetValue(key, out var e) && e.type == "int" ? int.Parse(e.value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Store[key] = ("int", value.ToString(CultureInfo.InvariantCulture));
        }

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue)
        {
            return Store.TryGetValue(key, out var e) && e.type == "string" ? e.value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Store[key] = ("string", value ?? "");
        }

        public static bool HasKey(string key) => Store.ContainsKey(key);

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            string path = Path.Combine(Application.persistentDataPath, FileName);
            List<string> lines = new List<string>();
            foreach (var e in Store)
            {
                lines.Add(Escape(e.Key) + "\t" + e.Value.type + "\t" + Escape(e.Value.value));
            }
            File.WriteAllLines(path + ".tmp", lines, new UTF8Encoding(false));
            File.Move(path + ".tmp", path, true);
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>
        /// Always Android here, whatever machine runs the code; Unity reports the platform the
        /// player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath is null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    SetDataPath(string.IsNullOrEmpty(env) ? "./data" : env);
                }
                return dataPath;
            }
        }

        internal static void SetDataPath(string path)
        {
            dataPath = Path.GetFullPath(path);
            Directory.CreateDirectory(dataPath);
            PlayerPrefs.Unload();
        }
    }

    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        Space = 32
    }

    public enum TouchPhase
    {
        Began
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        internal static bool nextTouch, nextOverUI, overUI;
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Touch[] current = new Touch[0];

        internal static void BeginFrame()
        {
            keys = nextKeys;
            nextKeys = new HashSet<KeyCode>();
            current = nextTouch ? new[] { new Touch { fingerId = 0, phase = TouchPhase.Began } } : new Touch[0];
            overUI = nextTouch && nextOverUI;
            nextTouch = nextOverUI = false;
        }

        internal static void EndFrame()
        {
            keys.Clear();
            current = new Touch[0];
            overUI = false;
        }

        internal static void Reset()
        {
            EndFrame();
            nextKeys.Clear();
            nextTouch = nextOverUI = false;
        }

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static Touch[] touches => (Touch[])current.Clone();
        public static int touchCount => current.Length;

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= current.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return current[index];
        }
    }

    public static class Time
    {
        static float scale = 1;

        public static float time => (float)Engine.time;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0, value); }
        }

        internal static void Reset()
        {
            scale = 1;
            deltaTime = unscaledDeltaTime = 0;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These can be set and default to a fixed 1920 by 1080; in Unity they are read-only and
        /// give the real window or display size.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class SystemInfo
    {
        static string cachedPath, cachedId;

        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "device_id.txt");
                if (path != cachedPath)
                {
                    string id = File.Exists(path) ? File.ReadAllText(path).Trim() : "";
                    if (id.Length == 0)
                    {
                        // The id is a random GUID kept in device_id.txt under persistentDataPath,
                        // so a new data path gives a new id; Unity derives the id from the device
                        // itself.
                        id = Guid.NewGuid().ToString("N");
                        File.WriteAllText(path, id);
                    }
                    cachedPath = path;
                    cachedId = id;
                }
                return cachedId;
            }
        }
    }

    public static class ScreenCapture
    {
        internal static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

        /// <summary>
        /// This writes the fixed BlankPng bytes at once, whatever is on screen; Unity captures the
        /// rendered frame instead.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), BlankPng);
        }
    }
}
