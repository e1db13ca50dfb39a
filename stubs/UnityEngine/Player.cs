// Stand-in for the Unity engine: time, the application and its paths, the screen, input, the log,
// PlayerPrefs (kept in a file under persistentDataPath) and Resources; and Host, the part that
// Unity's player plays, which the example and the tests call.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Not Unity's: what Unity's player does for a game, for the example and the tests to call.
    /// Run one frame, register an asset under a Resources path, set the input, the platform and the
    /// paths, and hand a collision to a script as physics would.
    /// </summary>
    public static class Host
    {
        /// <summary>Runs one frame of the given length in seconds (unscaled).</summary>
        public static void Frame(float seconds)
        {
            Engine.Frame(seconds);
        }

        /// <summary>Makes an asset (a prefab, a sound) loadable by Resources.Load under path.</summary>
        public static void RegisterAsset(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if ((object)go != null)
            {
                Engine.MakeAsset(go);
            }
            Resources.assets[path] = asset;
        }

        public static void SetPaths(string streamingAssetsPath, string persistentDataPath)
        {
            Application.streamingAssetsPath = streamingAssetsPath;
            Application.persistentDataPath = persistentDataPath;
        }

        public static void SetPlatform(RuntimePlatform platform)
        {
            Application.platform = platform;
        }

        public static void SetMousePosition(Vector3 position)
        {
            Input.mouse = position;
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.touches = touches;
        }

        /// <summary>The key reads as pressed (GetKeyDown) during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.pressed.Add(key);
        }

        /// <summary>A collision with the given collider, as physics hands one to OnCollisionEnter.</summary>
        public static Collision Collide(Collider collider)
        {
            return new Collision(collider);
        }

        public static bool QuitRequested { get; internal set; }
    }

    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static float scale = 1;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0 ? 0 : value; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            deltaTime = seconds * scale;
            time += deltaTime;
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        private static string persistent = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "player");

        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;

        public static string streamingAssetsPath { get; internal set; } =
            Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(persistent);
                return persistent;
            }
            internal set
            {
                persistent = value;
                PlayerPrefs.Reload();
            }
        }

        public static bool runInBackground { get; set; }

        public static int targetFrameRate { get; set; } = -1;

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Host.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static Touch[] touches = new Touch[0];
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        internal static void EndFrame()
        {
            pressed.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

    }

    /// <summary>Settings and progress, written through to PlayerPrefs.json in persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        internal static void Reload()
        {
            values = null;
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        private static string Get(string key, string kind)
        {
            string stored;
            if (Values.TryGetValue(key, out stored) && stored.StartsWith(kind))
            {
                return stored.Substring(kind.Length);
            }
            return null;
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i:" + value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string stored = Get(key, "i:");
            return stored == null ? defaultValue : int.Parse(stored);
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s:" + value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string stored = Get(key, "s:");
            return stored ?? defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Assets by path. What the host registered comes back as it is; any other path gives a blank
    /// placeholder of the asked type (the game's art, models and sounds are not here). The untyped
    /// Load gives a sound clip under "music/", where the game keeps its sounds, else an empty model.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (assets.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            Type type = systemTypeInstance;
            if (type == typeof(Object))
            {
                type = path.StartsWith("music/") ? typeof(AudioClip) : typeof(GameObject);
            }
            string key = type.FullName + ":" + path;
            if (!placeholders.TryGetValue(key, out asset))
            {
                string assetName = Path.GetFileName(path);
                asset = type == typeof(GameObject)
                    ? new GameObject(assetName, false, true)
                    : (Object)Activator.CreateInstance(type, true);
                asset.name = assetName;
                placeholders[key] = asset;
            }
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}
