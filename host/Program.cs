// The host: does the Unity player's part. It fills the engine stand-in's level table (Scenes.cs), loads Init
// as the first scene, then reads commands from standard input, one a line, and runs frames only when a command
// says so. It prints each level as it loads and, at the end, the number of exceptions (exit code 1 if any).
// Settings come from the environment and are read by the stand-ins: RALRATIA_DEVICE (the device folder,
// default ./device), RALRATIA_DEVICE_MODEL, RALRATIA_DEVICE_ID, RALRATIA_ANDROID_ID, RALRATIA_LANGUAGE, ...
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main()
        {
            Shell.RealTime = true;
            Start();
            string line;
            while (!Player.QuitRequested && (line = Console.In.ReadLine()) != null)
                if (!Shell.Run(line)) break;
            Console.Out.WriteLine("Exceptions: " + Player.Exceptions);
            return Player.Exceptions > 0 ? 1 : 0;
        }

        // Fills the level table, then loads the first level.
        public static void Start()
        {
            Scenes.Register();
            Player.LevelLoaded -= Shell.OnLevelLoaded;   // once, also when a test starts the program again
            Player.LevelLoaded += Shell.OnLevelLoaded;
            Player.Start("Init");
        }
    }

    // The commands: frames N, send SCRIPT METHOD [ARG], press NAME, text NAME VALUE, tap X Y, touch NAME,
    // drag NAME TARGET, drag NAME X Y, key NAME, show, quit.
    public static class Shell
    {
        static readonly List<string> levels = new List<string>();

        public static IReadOnlyList<string> Levels => levels;

        internal static void OnLevelLoaded(string name)
        {
            if (name == Application.loadedLevelName) levels.Clear();
            levels.Add(name);
            Console.Out.WriteLine("Level: " + name);
        }

        // Runs one command line; false for quit. Only the command's own words may be "Bad command"; an exception from
        // the game's code while the command runs is printed and counted, as one in a frame is.
        public static bool Run(string line)
        {
            var w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return true;
            Action command;
            try
            {
                switch (w[0])
                {
                    case "frames":
                        int n = w.Length > 1 ? int.Parse(w[1], CultureInfo.InvariantCulture) : 1;
                        command = () => Frames(n);
                        break;
                    case "send" when w.Length >= 3: command = () => Send(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
                    case "press" when w.Length >= 2: command = () => Press(string.Join(" ", w.Skip(1))); break;
                    case "text" when w.Length >= 2: command = () => Text(w[1], w.Length > 2 ? string.Join(" ", w.Skip(2)) : ""); break;
                    case "tap" when w.Length == 3:
                        float x = Number(w[1]), y = Number(w[2]);
                        command = () => { Player.Tap(x, y); Frames(1); };
                        break;
                    case "touch" when w.Length == 2: command = () => Gesture(w[1], w[1], null); break;
                    case "drag" when w.Length == 3: command = () => Gesture(w[1], w[2], null); break;
                    case "drag" when w.Length == 4:
                        var to = new Vector2(Number(w[2]), Number(w[3]));
                        command = () => Gesture(w[1], null, to);
                        break;
                    case "key" when w.Length == 2:
                        var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                        command = () => { Player.Key(key); Frames(1); };
                        break;
                    case "show": command = Show; break;
                    case "quit": return false;
                    default: Console.Out.WriteLine("Unknown command: " + line); return true;
                }
            }
            catch (FormatException) { Console.Out.WriteLine("Bad command: " + line); return true; }
            catch (ArgumentException) { Console.Out.WriteLine("Bad command: " + line); return true; }
            catch (OverflowException) { Console.Out.WriteLine("Bad command: " + line); return true; }
            try { command(); }
            catch (Exception e) { Player.Report(e); }
            return true;
        }

        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        // touch NAME, drag NAME TARGET, drag NAME X Y: a finger down on the active object of that name (or path "a/b"),
        // up on the target object or at the screen point, with the frames that the gesture takes.
        static void Gesture(string name, string target, Vector2? point)
        {
            var from = Find(name);
            var to = target == null ? null : target == name ? from : Find(target);
            if (from == null || (target != null && to == null)) return;
            Player.Drag(from, to, point);
            Frames(Player.GestureFrames);
        }

        static GameObject Find(string path)
        {
            var parts = path.Split('/');
            var go = Player.Objects.FirstOrDefault(g => Shown(g) && PathEnds(g.transform, parts));
            if (go == null) Console.Out.WriteLine("No active object named " + path);
            return go;
        }

        static bool PathEnds(Transform t, string[] parts)
        {
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != parts[i]) return false;
            return true;
        }

        // When set, a frame takes at least its step of real time (1/30 s), as on the phone: the server's replies and
        // the game's timers then keep the same pace.
        public static bool RealTime;
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        static TimeSpan nextFrame;

        public static void Frames(int n)
        {
            for (int i = 0; i < n && !Player.QuitRequested; i++)
            {
                if (RealTime)
                {
                    var wait = nextFrame - clock.Elapsed;
                    if (wait > TimeSpan.Zero) System.Threading.Thread.Sleep(wait);
                    nextFrame = clock.Elapsed + TimeSpan.FromSeconds(Time.FrameStep);
                }
                try { Player.Frame(); }
                catch (Exception e) { Player.Report(e); }
            }
        }

        // Active in the scene: its own flag and those of all its parents are on.
        static bool Shown(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (!t.gameObject.active) return false;
            return true;
        }

        static bool Carries(Component c, string script)
        {
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                if (t.Name == script) return true;
            return false;
        }

        // SendMessage to each active object that carries a component of that script (or a subclass of it).
        public static void Send(string script, string method, string arg)
        {
            var targets = Player.Objects.Where(go => Shown(go) && go.GetComponents<Component>().Any(c => Carries(c, script))).ToArray();
            if (targets.Length == 0) Console.Out.WriteLine("No active object carries " + script);
            foreach (var go in targets)
            {
                if (arg == null) go.SendMessage(method);
                else go.SendMessage(method, arg);
            }
        }

        // Press() on the kit control of the active object of that name.
        public static void Press(string name)
        {
            var control = Player.Objects.Where(go => go.name == name && Shown(go))
                .Select(go => go.GetComponent<UIControl>()).FirstOrDefault(c => c != null);
            if (control == null) Console.Out.WriteLine("No active control named " + name);
            else if (!control.Press()) Console.Out.WriteLine("Control " + name + " is disabled");
        }

        // Types VALUE into the kit's text field on the active object of that name: its text is set, then the
        // typing is committed (Press), as the phone's keyboard does.
        public static void Text(string name, string value)
        {
            var field = Player.Objects.Where(go => go.name == name && Shown(go))
                .Select(go => go.GetComponent<UITextField>()).FirstOrDefault(c => c != null);
            if (field == null) { Console.Out.WriteLine("No active text field named " + name); return; }
            field.Text = value;
            if (!field.Press()) Console.Out.WriteLine("Text field " + name + " is disabled");
        }

        // The loaded levels, then the texts and numbers (SpriteNumber) that the active objects show.
        public static void Show()
        {
            Console.Out.WriteLine("Loaded: " + string.Join(", ", levels));
            foreach (var go in Player.Objects)
            {
                if (!Shown(go)) continue;
                foreach (var t in go.GetComponents<SpriteText>())
                    if (t.enabled && !string.IsNullOrEmpty(t.Text)) Console.Out.WriteLine("  " + go.name + ": " + t.Text.Replace("\n", "\\n"));
                foreach (var n in go.GetComponents<SpriteNumber>())
                    if (n.enabled && n.Number >= 0) Console.Out.WriteLine("  " + go.name + ": " + n.Number);   // a negative number draws nothing
            }
        }
    }
}
