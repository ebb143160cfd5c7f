// Stand-in for the Unity 3.x engine's static services and yield types (UnityEngine: Application, Time, Input,
// Touch, Screen, SystemInfo, PlayerPrefs, Debug, Resources, AsyncOperation, YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame, Coroutine, iPhoneSettings, iPhoneUtils, iPhoneKeyboard and their enums), written for this
// project from the game's calls. The device is an Android phone with a 960x640 screen; its settings come from
// environment variables (RALRATIA_DEVICE: device folder, default "device"; RALRATIA_DEVICE_MODEL;
// RALRATIA_DEVICE_ID). PlayerPrefs persists in playerprefs.txt in the device folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        internal static bool quitRequested;
        public static string loadedLevelName { get; internal set; } = "";
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static void LoadLevel(string name) => Engine.QueueLevel(name, false);
        public static AsyncOperation LoadLevelAsync(string levelName) => Engine.QueueLevel(levelName, false);
        public static void LoadLevelAdditive(string name) => Engine.QueueLevel(name, true);
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) => Engine.QueueLevel(levelName, true);
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
        /// <summary>
        /// The URL is only written to the log in this stub, while Unity hands it to the system to
        /// open in a browser or other app.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    // One frame is 1/30 s of real time, scaled by timeScale.
    public static class Time
    {
        public const float FrameStep = 1f / 30f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public float deltaTime { get; internal set; }
        public int tapCount { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public enum KeyCode { None = 0, Escape = 27, Home = 278, Menu = 319 }

    // Holds what the host set for the current frame: a tap (touch began and ended, mouse button 0 down and up)
    // and keys pressed (down and up).
    public static class Input
    {
        internal static readonly List<Touch> touchList = new List<Touch>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool mouseClicked;
        internal static readonly List<(Vector2 point, GameObject target)> touchTargets = new List<(Vector2, GameObject)>();   // the gesture's touches on objects

        // The object touched at that screen point in the current gesture, if any.
        internal static GameObject TargetAt(Vector3 position)
        {
            foreach (var (p, target) in touchTargets)
                if (Math.Abs(p.x - position.x) < 0.5f && Math.Abs(p.y - position.y) < 0.5f) return target;
            return null;
        }

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; internal set; }
        public static Touch[] touches => touchList.ToArray();
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// This stub answers key up from the same set as key down, so both report true in the one
        /// frame the host set the key. Unity reports the press and the release in the frames where
        /// each happens.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => keys.Contains(key);
        public static bool anyKeyDown => keys.Count > 0 || mouseClicked;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseClicked;
        /// <summary>
        /// As with keys, button up is true exactly when button down is, in the same frame. Unity
        /// gives the release in its own frame.
        /// </summary>
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseClicked;
        public static bool GetButtonDown(string buttonName) => buttonName == "Fire1" && mouseClicked;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 960x640 in this stub, where Unity reports the real size of the
        /// screen or window.
        /// </summary>
        public static int width => 960;
        public static int height => 640;
    }

    public static class SystemInfo
    {
        public static string deviceModel => Environment.GetEnvironmentVariable("RALRATIA_DEVICE_MODEL") ?? "Android Device";
        public static string deviceUniqueIdentifier => Environment.GetEnvironmentVariable("RALRATIA_DEVICE_ID") ?? "000000000000001";
    }

    // Kept in <device folder>/playerprefs.txt, one "type<TAB>key<TAB>value" line a key, written on each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, (char type, string value)> prefs;

        static string FilePath => Path.Combine(Environment.GetEnvironmentVariable("RALRATIA_DEVICE") ?? "device", "playerprefs.txt");

        static Dictionary<string, (char type, string value)> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, (char type, string value)>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
                    {
                        var f = line.Split('\t');
                        if (f.Length == 3 && f[0].Length == 1) prefs[Unescape(f[1])] = (f[0][0], Unescape(f[2]));
                    }
                return prefs;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }

        static void Set(string key, char type, string value) { Prefs[key] = (type, value); Save(); }
        static string Get(string key, char type) => Prefs.TryGetValue(key, out var v) && v.type == type ? v.value : null;

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => int.TryParse(Get(key, 'i'), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => float.TryParse(Get(key, 'f'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, 's') ?? defaultValue;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            var b = new StringBuilder();
            foreach (var kv in Prefs) b.Append(kv.Value.type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.value)).Append('\n');
            File.WriteAllText(FilePath, b.ToString(), new UTF8Encoding(false));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(Text(message));
        /// <summary>
        /// The context object is ignored in this stub and only the message is printed. In the Unity
        /// editor, the context marks which object the log entry belongs to.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        static string Text(object m) => m == null ? "Null" : m.ToString();
    }

    // Reads the output's Resources folder: a file named path with any extension is a TextAsset of its bytes.
    // A prefab the host describes (Player.Prefabs) is built; anything else that is missing gives a blank asset (a blank
    // GameObject, or a new object of the asked type).
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            if (loaded.TryGetValue(key, out var o) && o) return o;
            o = LoadFile(path) ?? Blank(path, systemTypeInstance);
            if (o != null && !systemTypeInstance.IsInstanceOfType(o)) o = null;
            loaded[key] = o;
            return o;
        }

        static Object LoadFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (var f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full))
                    return new TextAsset { name = Path.GetFileName(full), data = File.ReadAllBytes(f) };
            return null;
        }

        static Object Blank(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if ((type == typeof(Object) || type == typeof(GameObject)) && Player.Prefabs.TryGetValue(path, out var build))
            {
                var prefab = Engine.BuildAsset(build);
                prefab.name = name;
                return prefab;
            }
            if (type == typeof(Object) || type == typeof(GameObject)) return Engine.NewBlank(name, null, true);
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) return null;
            try
            {
                var o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                return o;
            }
            catch (MissingMethodException) { return null; }
        }

        /// <summary>
        /// Nothing is unloaded in this stub, and the operation it returns is already finished.
        /// Unity frees assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true };
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Engine.Routine routine;
        internal Coroutine(Engine.Routine routine) { this.routine = routine; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone => done;
        /// <summary>
        /// Progress here is only 0 or 1, while Unity reports fractional progress as a load goes on.
        /// </summary>
        public float progress => done ? 1f : 0f;
    }

    public enum iPhoneGeneration { Unknown = 0, iPhone = 1, iPhone3G = 2, iPhone3GS = 3, iPodTouch1Gen = 4, iPodTouch2Gen = 5, iPodTouch3Gen = 6, iPad1Gen = 7, iPhone4 = 8, iPodTouch4Gen = 9, iPad2Gen = 10 }

    public static class iPhoneSettings
    {
        /// <summary>
        /// This stub always reports Unknown. Unity gives the generation of the iOS device the game
        /// runs on.
        /// </summary>
        public static iPhoneGeneration generation => iPhoneGeneration.Unknown;
    }

    public static class iPhoneUtils
    {
        /// <summary>
        /// The body is empty in this stub, so nothing happens, while Unity makes the device
        /// vibrate.
        /// </summary>
        public static void Vibrate() { }
    }

    public static class iPhoneKeyboard
    {
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }
}
