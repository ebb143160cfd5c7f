// The host's entry to the Unity engine stand-in (not a Unity API), written for this project: the host program
// fills Levels with one builder a level (it makes that level's objects with new GameObject, AddComponent, field
// values and parents), starts the first level, then runs frames and feeds them input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Player
    {
        static readonly List<(float x, float y)> taps = new List<(float, float)>();
        static readonly List<KeyCode> keys = new List<KeyCode>();

        // Level name -> builds that level's objects.
        public static readonly Dictionary<string, Action> Levels = new Dictionary<string, Action>();

        // Resources path -> builds that prefab (an asset: its objects are in no scene). Resources.Load builds it once,
        // on first use; a path not here that has no file gives a blank.
        public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();

        // "Script.field" of the fields that the inspector leaves empty (None) in every scene and prefab, because the
        // script's code fills them at run time (a popup it instantiates): they get no blank placeholder.
        public static readonly HashSet<string> Unlinked = new HashSet<string>();

        // Builds a prefab for an inspector field that links one: the objects made by build are an asset (in no
        // scene, kept for the whole run), and the parts that it does not describe are blanks.
        public static GameObject BuildPrefab(Func<GameObject> build) => Engine.BuildAsset(build);

        // Loads the first level as Unity's first scene (synchronously), then returns.
        public static void Start(string firstLevel)
        {
            Application.quitRequested = false;   // a new first scene starts a new run
            Engine.LoadLevel(firstLevel, false);
        }

        // One frame: this frame's input, Start, Update, coroutines, invokes, LateUpdate, end-of-frame coroutines,
        // destroys and level loads; then the one-frame input is cleared.
        public static void Frame()
        {
            foreach (var (x, y) in taps)
            {
                var p = new Vector2(x, y);
                Input.touchList.Add(new Touch { fingerId = 0, position = p, tapCount = 1, phase = TouchPhase.Began });
                Input.touchList.Add(new Touch { fingerId = 0, position = p, tapCount = 1, phase = TouchPhase.Ended });
                Input.mousePosition = new Vector3(x, y, 0);
                Input.mouseClicked = true;
            }
            foreach (var k in keys) Input.keys.Add(k);
            taps.Clear();
            keys.Clear();
            try { Engine.Frame(); }
            finally
            {
                Input.touchList.Clear();
                Input.keys.Clear();
                Input.mouseClicked = false;
            }
        }

        // A tap at a screen point (pixels, origin bottom left) in the next frame: touch began then ended, mouse button 0
        // down and up.
        public static void Tap(float x, float y) => taps.Add((x, y));

        // A key pressed in the next frame: GetKeyDown, GetKeyUp and anyKeyDown.
        public static void Key(KeyCode key) => keys.Add(key);

        public static int Exceptions => Engine.exceptions;
        public static bool QuitRequested => Application.quitRequested;

        // Raised with the level name after a level (or additive level) is built and woken.
        public static event Action<string> LevelLoaded { add => Engine.LevelLoaded += value; remove => Engine.LevelLoaded -= value; }

        // Prints the exception with its stack and counts it.
        public static void Report(Exception e) => Engine.Report(e);

        // All live objects of the loaded scenes.
        public static IEnumerable<GameObject> Objects => Engine.Objects;
    }
}
