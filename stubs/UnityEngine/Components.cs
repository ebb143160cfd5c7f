// Stand-in for the Unity 3.x engine's built-in components and assets (UnityEngine: Animation, AnimationState,
// AudioSource, AudioClip, Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter, Mesh, Material, Shader,
// Texture, Texture2D, RenderTexture, Camera, Collider, BoxCollider, LineRenderer, GUIText, TextAsset), written for
// this project from the game's calls. Nothing is drawn or heard: they keep their state. An Animation whose clips
// the host's table adds (AddClip) has those clips only: each plays for its length and sends its events, at their
// times, to the scripts on its object, as a clip asset does. Any other Animation is blank: a clip of any name
// counts as playing until the end of the next frame and sends no events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimationPlayMode { Stop = 0, Queue = 1, Mix = 2 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        internal readonly List<(float time, string function, object parameter)> events = new List<(float, string, object)>();
        public float length;
        public WrapMode wrapMode;

        // Unity's AddEvent(AnimationEvent) in the stand-in's form (the game's own AnimationEvent script holds that
        // name): at that time of the clip, the function is sent, with the parameter if there is one.
        public void AddEvent(float time, string functionName, object parameter = null)
        {
            events.Add((time, functionName, parameter));
            events.Sort((a, b) => a.time.CompareTo(b.time));
        }
    }

    public class AnimationState
    {
        internal int playFrame = -2, run;
        internal bool playing, fresh;
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed = 1f;
        public float time;
        public float weight;
        public int layer;
        public bool enabled;
        public WrapMode wrapMode;
        public float length => clip != null ? clip.length : 0f;
        public float normalizedTime { get => length > 0 ? time / length : 0f; set => time = value * length; }
        public float normalizedSpeed { get => length > 0 ? speed / length : speed; set => speed = length > 0 ? value * length : value; }
        internal bool IsPlaying => playing && (length > 0 || wrapMode == WrapMode.Loop || Time.frameCount <= playFrame + 1);

        bool Loops => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;

        // Advances a clip that has a length by dt at its speed and sends the events passed on the way (the ones at
        // its start too when it has just been played) to the object; a clip that does not loop stops at its end.
        // An event that plays or stops this clip again ends this run.
        internal void Advance(GameObject go, float dt)
        {
            int current = run;
            float from = fresh ? -1f : time, to = time + dt * speed;
            fresh = false;
            time = to;
            while (true)
            {
                float end = Math.Min(to, length);
                foreach (var e in clip.events.ToArray())
                {
                    if (e.time <= from || e.time > end) continue;
                    if (run != current || !playing) return;
                    if (e.parameter == null) Engine.SendMessage(go, e.function, null, false, SendMessageOptions.DontRequireReceiver);
                    else Engine.SendMessage(go, e.function, e.parameter, true, SendMessageOptions.DontRequireReceiver);
                }
                if (run != current || to < length) return;
                if (!Loops)
                {
                    time = length;
                    if (wrapMode != WrapMode.ClampForever) playing = false;
                    return;
                }
                from = -1f;
                to -= length;
                time = to;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        bool listed;   // its clips come from the host's table: no other clip is there
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;

        public AnimationState this[string name] => State(name);

        public void AddClip(AnimationClip clip, string newName)
        {
            listed = true;
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode });
        }

        AnimationState State(string name)
        {
            foreach (var s in states) if (s.name == name) return s;
            if (listed) return null;
            var st = new AnimationState { name = name, clip = new AnimationClip { name = name }, wrapMode = wrapMode };
            states.Add(st);
            return st;
        }

        string DefaultName => clip != null ? clip.name : listed && states.Count > 0 ? states[0].name : "Default";

        bool Start(string name, bool stopOthers, int layer = -1)
        {
            var st = State(name);
            if (st == null) return false;
            if (stopOthers)
                foreach (var s in states) if (s != st && (layer < 0 || s.layer == layer)) s.playing = false;
            if (st.playing && st.time < st.length) return true;   // as in Unity, a clip that is playing goes on, not rewound
            st.playing = true;
            st.enabled = true;
            st.weight = 1f;
            st.time = 0;
            st.playFrame = Time.frameCount;
            st.run++;
            st.fresh = true;
            return true;
        }

        // The frame's step for the clips that play (Engine.Frame, after the scripts' Update).
        internal void Tick(float dt)
        {
            foreach (var s in states.ToArray())
                if (s.playing && s.length > 0) s.Advance(gameObject, dt);
        }

        public bool isPlaying { get { foreach (var s in states) if (s.IsPlaying) return true; return false; } }
        public bool IsPlaying(string name) { foreach (var s in states) if (s.name == name) return s.IsPlaying; return false; }
        public int GetClipCount() => states.Count;

        public bool Play() => Play(DefaultName);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode) => Start(animation, true, mode == PlayMode.StopAll ? -1 : State(animation)?.layer ?? 0);
        public bool Play(AnimationPlayMode mode) => Play(DefaultName, mode);
        public bool Play(PlayMode mode) => Play(DefaultName, mode);
        public bool Play(string animation, AnimationPlayMode mode) => Start(animation, mode == AnimationPlayMode.Stop);

        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
        public AnimationState CrossFadeQueued(string animation) => PlayQueued(animation);
        public AnimationState CrossFadeQueued(string animation, float fadeLength) => PlayQueued(animation);
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) => PlayQueued(animation, queue);
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) => PlayQueued(animation, queue, mode);

        // A blank clip has no length, so a queued clip starts at once.
        public AnimationState PlayQueued(string animation) => PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
        public AnimationState PlayQueued(string animation, QueueMode queue) => PlayQueued(animation, queue, PlayMode.StopSameLayer);
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode) { Play(animation, mode); return State(animation); }

        public void Blend(string animation) => Blend(animation, 1f);
        public void Blend(string animation, float targetWeight) => Blend(animation, targetWeight, 0.3f);
        public void Blend(string animation, float targetWeight, float fadeLength) { if (Start(animation, false)) State(animation).weight = targetWeight; }

        public void Stop() { foreach (var s in states) s.playing = false; }
        public void Stop(string name) { foreach (var s in states) if (s.name == name) s.playing = false; }
        public void Sample() { }

        public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        int playFrame = -2;
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float pitch = 1f;

        // Without sound data a clip that does not loop counts as playing until the end of the next frame.
        public bool isPlaying => playing && clip != null && (loop || Time.frameCount <= playFrame + 1);
        public void Play() { playing = true; playFrame = Time.frameCount; }
        public void Pause() => playing = false;
        public void Stop() => playing = false;
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled = true;
        public Material sharedMaterial { get => mat; set => mat = value; }
        // Unity gives each renderer its own copy on first access.
        public Material material
        {
            get
            {
                if (mat == null) mat = new Material((Shader)null);
                else if (!mat.instance) mat = new Material(mat) { instance = true, name = mat.name + " (Instance)" };
                return mat;
            }
            set => mat = value;
        }
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public void SetVertexCount(int count) => Array.Resize(ref positions, count);
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public void SetWidth(float start, float end) { }
    }

    public class MeshFilter : Component
    {
        Mesh m;
        public Mesh sharedMesh { get => m; set => m = value; }
        public Mesh mesh { get => m ??= new Mesh(); set => m = value; }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];

        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }

        // Joins the meshes' data into this one submesh (transforms are not applied).
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var v = new List<Vector3>(); var u = new List<Vector2>(); var c = new List<Color>(); var t = new List<int>();
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                int offset = v.Count;
                v.AddRange(ci.mesh.vertices); u.AddRange(ci.mesh.uv); c.AddRange(ci.mesh.colors);
                foreach (int i in ci.mesh.triangles) t.Add(i + offset);
            }
            vertices = v.ToArray(); uv = u.ToArray(); colors = c.ToArray(); triangles = t.ToArray();
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        internal bool instance;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; mainTexture = source.mainTexture; name = source.name;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out var c) ? c : Color.white;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public TextureFormat format { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height; this.format = format;
            pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        // Copies from the active render texture (nothing renders into it, so it holds what was cleared into it).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                    SetPixel(destX + i, destY + j, rt != null ? rt.Pixel((int)source.x + i, (int)source.y + j) : Color.black);
        }

        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        readonly Color[] pixels;
        public int depth;
        public RenderTextureFormat format;
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
            pixels = new Color[Math.Max(0, width * height)];
        }

        internal Color Pixel(int x, int y) => x >= 0 && y >= 0 && x < width && y < height ? pixels[y * width + x] : Color.clear;
        internal void Clear(Color c) => Array.Fill(pixels, c);
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float depth;
        public Color backgroundColor = Color.black;
        public RenderTexture targetTexture;

        public float aspect => (float)Screen.width / Screen.height;

        // The first enabled camera tagged "MainCamera" on an active object, or null.
        public static Camera main => Engine.MainCamera();
        public static Camera mainCamera => Engine.MainCamera();

        // Nothing is drawn; rendering into a target texture fills it with the background colour.
        public void Render() => targetTexture?.Clear(backgroundColor);

        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
            Quaternion r = transform.rotation;
            Ray ray;
            if (orthographic)
                ray = new Ray(transform.position + r * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0), r * Vector3.forward);
            else
            {
                float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                ray = new Ray(transform.position, r * new Vector3(nx * h * aspect, ny * h, 1f));
            }
            ray.target = Input.TargetAt(position);
            return ray;
        }

        // The screen point (pixels) of a world position; z is its distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float sx, sy;
            if (orthographic) { sx = p.x / (orthographicSize * aspect); sy = p.y / orthographicSize; }
            else
            {
                float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                sx = p.z != 0 ? p.x / (p.z * h * aspect) : 0; sy = p.z != 0 ? p.y / (p.z * h) : 0;
            }
            return new Vector3((sx + 1f) * 0.5f * Screen.width, (sy + 1f) * 0.5f * Screen.height, p.z);
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Ray ray = ScreenPointToRay(position);
            if (orthographic) return ray.origin + ray.direction * position.z;
            Vector3 d = Quaternion.Inverse(transform.rotation) * ray.direction;
            return ray.origin + ray.direction * (position.z / d.z);
        }
    }

    // Hit by rays through its bounds (a unit box where the collider's kind is not known). A ray through a touch on an
    // object hits that object's collider, and a parent's only where it passes through the parent's bounds.
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Abs(transform.lossyScale));
        protected static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = default;
            Bounds b = bounds;
            if (!enabled || !gameObject.active) return false;   // an inactive object's collider is out of the scene's physics
            if (ray.target == gameObject)
            {
                float at = Math.Max(0f, Vector3.Dot(transform.position - ray.origin, ray.direction));
                hitInfo = new RaycastHit { point = ray.GetPoint(at), distance = at, collider = this, normal = -ray.direction };
                return at <= distance;
            }
            if (ray.target != null && !ray.target.transform.IsChildOf(transform)) return false;
            if (b.size == Vector3.zero || !b.IntersectRay(ray, out float d) || d > distance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = this, normal = -ray.direction };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(size, transform.lossyScale)));
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Material material;
        public int fontSize;
    }

    public class TextAsset : Object
    {
        internal byte[] data = new byte[0];
        public byte[] bytes => data;
        public string text => Encoding.UTF8.GetString(data);
        public override string ToString() => text;
    }
}
