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
        // A gesture (touch or drag): one touch a frame, each at a point and, when it is on an object, that object.
        static readonly Queue<(Vector2 point, TouchPhase phase, GameObject target)> gesture = new Queue<(Vector2, TouchPhase, GameObject)>();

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
            if (gesture.Count > 0)
            {
                var (p, phase, target) = gesture.Dequeue();
                Input.touchList.Add(new Touch { fingerId = 0, position = p, tapCount = 1, phase = phase });
                if (phase == TouchPhase.Began) Input.touchTargets.Clear();   // a new touch: the last one's objects are not hit
                if (target != null) Input.touchTargets.Add((p, target));
                Input.mousePosition = new Vector3(p.x, p.y, 0);
                Input.mouseClicked = phase != TouchPhase.Moved;
            }
            else Input.touchTargets.Clear();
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

        // A finger down on the object in the next frame and up in the frame after, at its point on the screen: the
        // game's raycasts of that touch hit the object's collider (and its parents' where the point lies in them),
        // and no other object's.
        public static void Touch(GameObject target) => Drag(target, target, null);

        // A finger down on the object, moving for a few frames, the last onto the object "to" (or the screen point), then
        // up there: one touch a frame.
        public static void Drag(GameObject from, GameObject to, Vector2? toPoint)
        {
            Vector2 a = PointOf(from), b = to != null ? PointOf(to) : toPoint.Value;
            gesture.Enqueue((a, TouchPhase.Began, from));
            const int steps = 4;
            for (int i = 1; i <= steps && from != to; i++) gesture.Enqueue((Vector2.Lerp(a, b, (float)i / steps), TouchPhase.Moved, i == steps ? to : null));
            gesture.Enqueue((b, TouchPhase.Ended, to));
        }

        // The frames that the queued gestures take.
        public static int GestureFrames => gesture.Count;

        static Vector2 PointOf(GameObject go)
        {
            var cam = Camera.main;
            Vector3 p = cam != null ? cam.WorldToScreenPoint(go.transform.position) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            return new Vector2(p.x, p.y);
        }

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
