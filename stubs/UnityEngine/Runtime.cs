// Stand-in for the Unity 3.x player loop behind UnityEngine's objects, written for this project: the scene's
// objects, script messages found by name at any access level (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy), Invoke timers, coroutines, SendMessage, destruction at the end of the frame, level
// loading from the host's table (Player.Levels), Instantiate, and blank placeholders for scene and prefab parts
// that do not exist.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        // Element count of a blank-filled array field.
        internal const int BlankArrayLength = 8;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static readonly List<Animation> animations = new List<Animation>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(float time, Object obj)> delayedDestroy = new List<(float, Object)>();
        static readonly List<(string name, bool additive, AsyncOperation op)> pendingLevels = new List<(string, bool, AsyncOperation)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static GameObject constructingOwner;
        static List<Component> built;   // components made by the level being built
        internal static int exceptions;
        internal static event Action<string> LevelLoaded;

        // ---------- objects ----------

        // An object made while the host builds a prefab (BuildAsset) is a blank asset: in no scene, never updated,
        // its parts that the host did not describe made on demand.
        internal static void Register(GameObject go)
        {
            if (assetBuilt != null) go.asset = go.blank = true;
            else objects.Add(go);
        }

        static List<Component> assetBuilt;   // components made by the prefab being built

        // Builds a prefab that the host describes, then fills the blank fields of its scripts within the prefab.
        internal static GameObject BuildAsset(Func<GameObject> build)
        {
            var previous = assetBuilt;
            var made = assetBuilt = new List<Component>();
            GameObject root;
            try { root = build(); }
            finally { assetBuilt = previous; }
            foreach (var c in made) if (Alive(c)) FillBlanks(c);
            return root;
        }
        internal static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed).ToArray();
        static bool Alive(Object o) => (object)o != null && !o.destroyed;

        internal static GameObject NewBlank(string name, Transform parent, bool asset)
        {
            var go = new GameObject(name) { blank = true };
            if (asset || (parent != null && parent.gameObject.asset)) { go.asset = true; objects.Remove(go); }
            if (parent != null) go.tr.SetParent(parent, false);
            return go;
        }

        internal static Component AddComponent(GameObject go, Type t)
        {
            if (t == null || t.IsAbstract || !typeof(Component).IsAssignableFrom(t))
            {
                Debug.LogError("AddComponent: not a component type: " + t);
                return null;
            }
            if (t == typeof(Transform) && go.tr != null) return go.tr;
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && FirstComponent(go, rt) == null) AddComponent(go, rt);
            var c = Create(go, t);
            if (c == null || c is Transform) return c;
            // A blank stands for art that does not exist: its renderer draws with a blank material.
            if (go.blank && c is Renderer r && r.sharedMaterial == null) r.sharedMaterial = new Material((Shader)null) { name = go.name };
            if (go.asset)
            {
                if (assetBuilt != null) assetBuilt.Add(c);
                else if (go.blank) FillBlanks(c);
                return c;
            }
            if (built != null) { c.pendingBuild = true; built.Add(c); return c; }
            if (go.blank) FillBlanks(c);
            if (go.activeSelf && Alive(c)) Awaken(c);
            return c;
        }

        static Component Create(GameObject go, Type t)
        {
            var previous = constructingOwner;
            constructingOwner = go;
            Component c;
            try { c = (Component)Activator.CreateInstance(t, true); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
            finally { constructingOwner = previous; }
            c.go = go;
            go.components.Add(c);
            if (IsGameScript(t)) Defaults(c, 0);
            if (c is MonoBehaviour mb && !go.asset) scripts.Add(mb);
            if (c is Animation a && !go.asset) animations.Add(a);
            return c;
        }

        // What Unity's serializer gives a game script's serialized field that no scene or prefab set: an empty
        // string, an empty array or list, a new instance of a [Serializable] class (its own fields likewise).
        // Fields of GameObject/Component types (and arrays of them) are left to the blank placeholders.
        static void Defaults(object o, int depth)
        {
            if (depth > 8) return;
            for (var t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.GetValue(o) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1 && Serializable(ft.GetElementType()) && !IsLinkType(ft.GetElementType()) && !IsArtType(ft.GetElementType()))
                        f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Serializable(ft.GetGenericArguments()[0]))
                        f.SetValue(o, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && !ft.IsArray && !ft.IsGenericType && Serializable(ft) &&
                             (ft.Assembly == t.Assembly || ft.Assembly == typeof(Engine).Assembly) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var v = Activator.CreateInstance(ft);
                        f.SetValue(o, v);
                        Defaults(v, depth + 1);
                    }
                }
        }

        static Component FirstComponent(GameObject go, Type t)
        {
            foreach (var c in go.components) if (Alive(c) && t.IsInstanceOfType(c)) return c;
            return null;
        }

        // A blank object makes the asked component when it has none (concrete types only). Where the code asked it
        // first for a base script (a popup's Popup_Global) and now asks for a script derived from it, the derived
        // one takes the base one's place with its state, as the prefab would have carried the derived one only.
        internal static Component GetComponent(GameObject go, Type t)
        {
            // On a blank object a component that is not there is made, woken and returned. Unity's
            // GetComponent gives null when the object has no component of that type and never adds
            // one.
            var c = FirstComponent(go, t);
            if (c != null || !go.blank || t.IsAbstract || !typeof(Component).IsAssignableFrom(t)) return c;
            var b = go.components.FirstOrDefault(x => Alive(x) && x.onDemand && IsGameScript(x.GetType()) && x.GetType().IsAssignableFrom(t));
            if (b == null) c = AddComponent(go, t);
            else if ((c = Create(go, t)) != null)
            {
                for (var k = b.GetType(); k != typeof(MonoBehaviour); k = k.BaseType)
                    foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(c, f.GetValue(b));
                go.components.Remove(c);
                go.components[go.components.IndexOf(b)] = c;
                b.destroyed = true;
                scripts.Remove((MonoBehaviour)b);
                FillBlanks(c);
                if (go.activeSelf && !go.asset) Awaken(c);
            }
            if (c != null) c.onDemand = true;
            return c;
        }

        internal static Component GetComponent(GameObject go, string typeName)
        {
            foreach (var c in go.components) if (Alive(c) && c.GetType().Name == typeName) return c;
            return go.blank ? GetComponent(go, FindType(typeName) ?? typeof(Component)) : null;
        }

        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (typesByName.TryGetValue(name, out var t)) return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                t = types.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) break;
            }
            return typesByName[name] = t;
        }

        // Depth first through the objects whose own flag is active; a blank makes one on itself when none is there.
        internal static Component GetComponentInChildren(GameObject go, Type t)
        {
            var c = InChildren(go, t, false);
            // On a blank object the search falls back to inactive children, then to a new
            // component on the object itself. Unity's GetComponentInChildren gives null when no
            // active object below holds one.
            if (c == null && go.blank) c = InChildren(go, t, true) ?? GetComponent(go, t);
            return c;
        }

        static Component InChildren(GameObject go, Type t, bool includeInactive)
        {
            if (!includeInactive && !go.activeSelf) return null;
            var c = FirstComponent(go, t);
            if (c != null) return c;
            foreach (var child in go.tr.children.ToArray())
                if ((c = InChildren(child.gameObject, t, includeInactive)) != null) return c;
            return null;
        }

        internal static T[] GetComponents<T>(GameObject go, bool children, bool includeInactive) where T : Component
        {
            var list = new List<T>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.activeSelf) return;
                foreach (var c in g.components) if (Alive(c) && c is T tc) list.Add(tc);
                if (children) foreach (var child in g.tr.children.ToArray()) Walk(child.gameObject);
            }
            Walk(go);
            return list.ToArray();
        }

        internal static Object[] FindObjectsOfType(Type t, bool first)
        {
            var list = new List<Object>();
            foreach (var go in objects)
            {
                if (go.destroyed || !go.activeSelf) continue;
                if (t.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.components) if (Alive(c) && t.IsInstanceOfType(c)) list.Add(c);
                if (first && list.Count > 0) break;
            }
            return list.ToArray();
        }

        // By name, or by path "a/b" (a leading "/" asks for a root); active objects only.
        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var go in objects)
            {
                if (go.destroyed || !go.activeSelf || go.name != parts[parts.Length - 1]) continue;
                var t = go.tr;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentTr;
                    ok = t != null && t.gameObject.name == parts[i];
                }
                if (ok && (!rooted || t.parentTr == null)) return go;
            }
            return null;
        }

        /// <summary>
        /// A tag that no live, active object carries gives null here, whether the tag is defined or
        /// not; Unity throws when the tag is not defined in its tag manager.
        /// </summary>
        internal static GameObject FindWithTag(string tag) => objects.FirstOrDefault(g => !g.destroyed && g.activeSelf && g.tag == tag);
        /// <summary>
        /// An undefined tag gives an empty array here, where Unity throws as it does for a single
        /// lookup.
        /// </summary>
        internal static GameObject[] FindAllWithTag(string tag) => objects.Where(g => !g.destroyed && g.activeSelf && g.tag == tag).ToArray();

        internal static Camera MainCamera()
        {
            foreach (var go in objects)
                if (!go.destroyed && go.activeSelf && go.tag == "MainCamera" && FirstComponent(go, typeof(Camera)) is Camera c && c.enabled) return c;
            return null;
        }

        // A blank's missing children along the path are made on demand.
        internal static Transform FindChild(Transform t, string path)
        {
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.gameObject.name == part && !c.gameObject.destroyed) { next = c; break; }
                // Unity's Transform.Find gives null for a child that is not there; under a blank,
                // a new blank child of that name is made here, so the path goes on.
                if (next == null && t.gameObject.blank) next = NewBlank(part, t, false).tr;
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        // ---------- life cycle ----------

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelf == value) return;
            go.activeSelf = value;
            if (go.asset) return;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !Alive(mb) || mb.pendingBuild) continue;
                if (value) Awaken(mb);
                else
                {
                    if (mb.enableNotified) { mb.enableNotified = false; Call(mb, "OnDisable"); }
                    StopCoroutines(mb, null);
                }
                if (go.activeSelf != value) break;
            }
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledFlag == value) return;
            b.enabledFlag = value;
            if (!(b is MonoBehaviour mb) || !mb.awoken || mb.pendingBuild || !Alive(mb) || !mb.go.activeSelf) return;
            if (value && !mb.enableNotified) { mb.enableNotified = true; Call(mb, "OnEnable"); }
            else if (!value && mb.enableNotified) { mb.enableNotified = false; Call(mb, "OnDisable"); }
        }

        // Awake once, then OnEnable when enabled: for a script on an active object.
        static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.pendingBuild || !Alive(mb)) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (Alive(mb) && mb.enabledFlag && mb.go.activeSelf && !mb.enableNotified) { mb.enableNotified = true; Call(mb, "OnEnable"); }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            if (t > 0) delayedDestroy.Add((Time.time + t, obj));
            else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Alive(obj)) return;
            if (obj is GameObject go) { DestroyTree(go); objects.RemoveAll(o => o.destroyed); }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c) { DestroyComponent(c); c.go.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var c in go.components.ToArray()) DestroyComponent(c);
            foreach (var child in go.tr.children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
            go.tr.parentTr?.children.Remove(go.tr);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.enableNotified) { mb.enableNotified = false; Call(mb, "OnDisable"); }
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.tr.root.gameObject.dontDestroy = true;
        }

        // ---------- messages ----------

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        // The methods of that name, most derived first, at any access level, declared below MonoBehaviour.
        static MethodInfo[] Methods(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(object); k = k.BaseType)
                foreach (var m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            return methodCache[(t, name)] = list.ToArray();
        }

        static MethodInfo Pick(Type t, string name, bool hasArg, object arg)
        {
            MethodInfo none = null, one = null;
            foreach (var m in Methods(t, name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) none ??= m;
                else if (ps.Length == 1 && one == null && (!hasArg || arg == null || ps[0].ParameterType.IsInstanceOfType(arg) || Convertible(arg, ps[0].ParameterType))) one = m;
            }
            return hasArg ? one ?? none : none ?? one;
        }

        static bool Convertible(object arg, Type p) => arg is IConvertible && (p.IsPrimitive || p.IsEnum || p == typeof(string));

        static readonly Dictionary<(Type, string), MethodInfo> plainCache = new Dictionary<(Type, string), MethodInfo>();

        // Runs one of the engine's own messages (they take no parameters); an exception in a script callback is
        // printed and counted, and the caller goes on.
        static void Call(MonoBehaviour mb, string name)
        {
            var key = (mb.GetType(), name);
            if (!plainCache.TryGetValue(key, out var m)) plainCache[key] = m = Methods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m != null) Run(mb, m, false, null);
        }

        static object Run(MonoBehaviour mb, MethodInfo m, bool hasArg, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    Type p = ps[0].ParameterType;
                    object a = hasArg ? arg : null;
                    if (a != null && !p.IsInstanceOfType(a))
                        a = p.IsEnum ? (a is string s ? Enum.Parse(p, s, true) : Enum.ToObject(p, a)) : Convert.ChangeType(a, p, System.Globalization.CultureInfo.InvariantCulture);
                    if (a == null && p.IsValueType) a = Activator.CreateInstance(p);
                    args = new[] { a };
                }
                var r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (r is IEnumerator e) StartCoroutine(mb, e, m.Name);
                return r;
            }
            catch (Exception e) { Report(e); return null; }
        }

        internal static void SendMessage(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !Alive(mb)) continue;
                var m = Pick(mb.GetType(), name, hasArg, arg);
                if (m == null) continue;
                received = true;
                Run(mb, m, hasArg, arg);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
        }

        internal static void BroadcastMessage(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
        {
            var all = GetComponents<MonoBehaviour>(go, true, false).Select(c => c.gameObject).Distinct().ToArray();
            bool received = false;
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb && Alive(mb) && Pick(mb.GetType(), name, hasArg, arg) is MethodInfo m) { received = true; Run(mb, m, hasArg, arg); }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + name + " has no receiver! (" + go.name + ")");
        }

        /// <summary>
        /// Unity writes a script's exception to its console log and goes on; here it goes to
        /// standard output and is counted for the host as Player.Exceptions.
        /// </summary>
        internal static void Report(Exception e)
        {
            exceptions++;
            Console.Out.WriteLine("Exception: " + e);
        }

        // ---------- invokes ----------

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string name;
            public float due, rate;   // rate < 0: once
            public bool cancelled;
        }

        internal static void Invoke(MonoBehaviour mb, string name, float delay, float rate) =>
            invokes.Add(new InvokeEntry { owner = mb, name = name, due = Time.time + delay, rate = rate });

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (var e in invokes) if (e.owner == (object)mb && (name == null || e.name == name)) e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name) =>
            invokes.Any(e => !e.cancelled && e.owner == (object)mb && (name == null || e.name == name));

        static void RunInvokes()
        {
            foreach (var e in invokes.ToArray())
            {
                for (int n = 0; n < 100 && !e.cancelled && e.due <= Time.time; n++)
                {
                    if (!Alive(e.owner)) { e.cancelled = true; break; }
                    if (e.rate < 0) e.cancelled = true;
                    else e.due += Math.Max(e.rate, 1e-4f);
                    var m = Methods(e.owner.GetType(), e.name).FirstOrDefault(x => x.GetParameters().Length == 0);
                    if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
                    else Run(e.owner, m, false, null);
                }
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        // ---------- coroutines ----------

        internal sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string name;
            public object wait;
            public float until;
            public int steppedFrame = -1;
            public bool done;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator body, string name)
        {
            var r = new Routine { owner = mb, body = body, name = name };
            routines.Add(r);
            Step(r);
            return new Coroutine(r);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            var m = Pick(mb.GetType(), name, hasArg, arg);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            var body = Run(mb, m, hasArg, arg);   // Run starts it (under the method's name)
            return body == null ? null : new Coroutine(routines.LastOrDefault(r => r.body == body));
        }

        internal static void StopCoroutines(MonoBehaviour mb, string name)
        {
            foreach (var r in routines) if (r.owner == (object)mb && (name == null || r.name == name)) r.done = true;
        }

        static void Step(Routine r)
        {
            if (r.done) return;
            if (!Alive(r.owner)) { r.done = true; return; }
            r.steppedFrame = Time.frameCount;
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { r.done = true; return; }
            object y = r.body.Current;
            if (y is IEnumerator nested) y = StartCoroutine(r.owner, nested, null);
            r.wait = y;
            if (y is WaitForSeconds w) r.until = Time.time + w.seconds;
        }

        static bool Ready(Routine r)
        {
            if (r.steppedFrame == Time.frameCount) return false;
            switch (r.wait)
            {
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds _: return Time.time >= r.until;
                case AsyncOperation op: return op.isDone;
                case Coroutine c: return c.routine == null || c.routine.done;
                default: return true;
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var r in routines.ToArray())
                if (!r.done && (endOfFrame ? r.wait is WaitForEndOfFrame : Ready(r))) Step(r);
            routines.RemoveAll(r => r.done);
        }

        // ---------- frames ----------

        static bool Runs(MonoBehaviour mb) => Alive(mb) && !mb.pendingBuild && mb.awoken && mb.enabledFlag && Alive(mb.go) && mb.go.activeSelf;

        internal static void Frame()
        {
            Time.frameCount++;
            // deltaTime is the fixed step times timeScale, and time moves by it, so game time does
            // not follow the wall clock as in Unity; realtimeSinceStartup below also moves by the
            // unscaled step, not by real elapsed time.
            Time.deltaTime = Time.FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += Time.FrameStep;

            foreach (var (t, o) in delayedDestroy.Where(d => d.time <= Time.time).ToArray()) { Destroy(o, 0); delayedDestroy.Remove((t, o)); }
            // This frame sends Start, Update and LateUpdate only; it sends no FixedUpdate or
            // OnGUI, which Unity's player loop does.
            foreach (var mb in scripts.ToArray())
                if (Runs(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in scripts.ToArray())
                if (Runs(mb) && mb.started) Call(mb, "Update");
            RunRoutines(false);
            RunInvokes();
            foreach (var a in animations.ToArray())
                if (Alive(a) && a.enabledFlag && Alive(a.go) && a.go.activeSelf) a.Tick(Time.deltaTime);
            animations.RemoveAll(a => a.destroyed);
            foreach (var mb in scripts.ToArray())
                if (Runs(mb) && mb.started) Call(mb, "LateUpdate");
            RunRoutines(true);

            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            var levels = pendingLevels.ToArray();
            pendingLevels.Clear();
            foreach (var (name, additive, op) in levels)
            {
                LoadLevel(name, additive);
                op.done = true;
            }
            scripts.RemoveAll(s => s.destroyed);
        }

        // ---------- levels ----------

        internal static AsyncOperation QueueLevel(string name, bool additive)
        {
            var op = new AsyncOperation();
            pendingLevels.Add((name, additive, op));
            return op;
        }

        // Builds the level's objects from the host's table, fills their blank fields, then wakes them, as Unity
        // does when it loads a scene. A non-additive load first destroys every object not kept by DontDestroyOnLoad.
        internal static void LoadLevel(string name, bool additive)
        {
            if (!additive)
            {
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && go.tr.parentTr == null && !go.dontDestroy) DestroyTree(go);
                objects.RemoveAll(o => o.destroyed);
                scripts.RemoveAll(s => s.destroyed);
                routines.RemoveAll(r => !Alive(r.owner));
                invokes.RemoveAll(e => !Alive(e.owner));
                pendingDestroy.RemoveAll(o => !Alive(o));
                Application.loadedLevelName = name;
            }
            // A level not in the host's table has still unloaded the scene and set loadedLevelName
            // by this point; Unity logs an error for a level that is not in the build and leaves
            // the current scene as it is.
            if (!Player.Levels.TryGetValue(name, out var build))
                Console.Out.WriteLine("Level '" + name + "' has no scene in the host's table");
            var made = built = new List<Component>();
            try { build?.Invoke(); }
            catch (Exception e) { Report(e); }
            for (int i = 0; i < made.Count; i++) if (Alive(made[i])) FillBlanks(made[i]);
            built = null;
            foreach (var c in made) c.pendingBuild = false;
            foreach (var c in made) if (Alive(c) && c.go.activeSelf) Awaken(c);
            // Unity 3.x also sends OnLevelWasLoaded to the scripts of the new scene; this load
            // sends no such message, only the host's LevelLoaded event.
            LevelLoaded?.Invoke(name);
        }

        // ---------- blank placeholders ----------

        static bool IsStandIn(Assembly a) => a == typeof(Engine).Assembly || StandInNames.Contains(a.GetName().Name);
        static readonly HashSet<string> StandInNames = new HashSet<string> { "UnityEngine", "EZGUI", "AsyncSocket", "Native" };
        static bool IsGameScript(Type t) => typeof(MonoBehaviour).IsAssignableFrom(t) && !IsStandIn(t.Assembly);

        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        // Fields of the game's own script types that the inspector would have linked: null GameObject, Component or
        // array-of-those fields (and null elements of such arrays) get blanks of their own, at any depth.
        static void FillBlanks(Component c)
        {
            // A blank made for a field of a blank of the same script closes a loop of fields: it links nothing more.
            for (var t = c.go.tr.parentTr; t != null && t.gameObject.blank; t = t.parentTr)
                if (FirstComponent(t.gameObject, c.GetType()) != null) return;
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                if (IsStandIn(t.Assembly)) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.IsDefined(typeof(HideInInspector), false)) continue;
                    Type ft = f.FieldType;
                    // A field that the scene leaves empty: None, or an empty array as Unity's serializer gives it.
                    if (Player.Unlinked.Contains(t.Name + "." + f.Name))
                    {
                        if (ft.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                        continue;
                    }
                    // A field of the script's own kind (a unit's Unit[] of attackers) links other objects of the
                    // scene, never a part of its own: the inspector leaves it empty.
                    Type kind = ft.IsArray ? ft.GetElementType() : ft;
                    if (IsGameScript(kind) && (kind.IsAssignableFrom(c.GetType()) || c.GetType().IsAssignableFrom(kind)))
                    {
                        if (ft.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(kind, 0));
                        continue;
                    }
                    if (ft.IsArray && ft.GetArrayRank() == 1 && IsLinkType(ft.GetElementType()))
                    {
                        var arr = (Array)f.GetValue(c);
                        if (arr == null) { arr = Array.CreateInstance(ft.GetElementType(), BlankArrayLength); f.SetValue(c, arr); }
                        for (int i = 0; i < arr.Length; i++)
                            if (!(arr.GetValue(i) is Object o && o)) arr.SetValue(Link(c, ft.GetElementType(), f.Name + i), i);
                    }
                    else if (IsLinkType(ft) && !(f.GetValue(c) is Object o && o))
                        f.SetValue(c, Link(c, ft, f.Name));
                    else if (ft.IsArray && ft.GetArrayRank() == 1 && IsArtType(ft.GetElementType()) && f.GetValue(c) == null)
                    {
                        var arr = Array.CreateInstance(ft.GetElementType(), BlankArrayLength);
                        for (int i = 0; i < arr.Length; i++) arr.SetValue(BlankArt(ft.GetElementType(), f.Name + i), i);
                        f.SetValue(c, arr);
                    }
                }
            }
        }

        static bool IsLinkType(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

        // The art that a script's array lists (materials, textures, sounds, meshes): blank assets, as many as the
        // code indexes.
        static bool IsArtType(Type t) => t == typeof(Material) || t == typeof(Texture) || t == typeof(Texture2D) || t == typeof(AudioClip) || t == typeof(Mesh);

        static Object BlankArt(Type t, string name)
        {
            Object o = t == typeof(Material) ? new Material((Shader)null)
                : t == typeof(Texture) || t == typeof(Texture2D) ? (Object)new Texture2D(1, 1)
                : (Object)Activator.CreateInstance(t);
            o.name = name;
            return o;
        }

        // A field named for a prefab ("..._Prefab", "m_PopupPrefeb") links an asset, as in Unity: a blank that is in
        // no scene and outlives every level. A prefab's own fields link only within the prefab.
        static Object Link(Component owner, Type t, string name)
        {
            if (t != typeof(GameObject) && t != typeof(Transform) && t.IsAbstract) return null;
            bool prefab = name.IndexOf("Prefab", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("Prefeb", StringComparison.OrdinalIgnoreCase) >= 0;
            var go = prefab ? NewBlank(name, null, true) : NewBlank(name, owner.transform, false);
            if (t == typeof(GameObject)) return go;
            if (t == typeof(Transform)) return go.tr;
            return AddComponent(go, t);
        }

        // ---------- Instantiate ----------

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!Alive(original)) throw new ArgumentException("The thing you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = (Object)CopyValue(original, null, 0, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            var root = CloneTree(src, null, map, pairs);
            root.name = src.name + "(Clone)";
            root.tr.localPosition = position ?? src.tr.position;
            root.tr.localRotation = rotation ?? src.tr.rotation;
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            foreach (var (_, to) in pairs)
            {
                if (built != null) { to.pendingBuild = true; built.Add(to); }
                else if (Alive(to) && to.go.activeSelf) Awaken(to);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject s, Transform parent, Dictionary<object, Object> map, List<(Component, Component)> pairs)
        {
            var d = new GameObject(s.name) { activeSelf = s.activeSelf, tag = s.tag, layer = s.layer, blank = s.blank };
            map[s] = d;
            map[s.tr] = d.tr;
            d.tr.localPosition = s.tr.localPosition;
            d.tr.localRotation = s.tr.localRotation;
            d.tr.localScale = s.tr.localScale;
            if (parent != null) d.tr.SetParent(parent, false);
            foreach (var c in s.components)
            {
                if (c is Transform || !Alive(c)) continue;
                var n = Create(d, c.GetType());
                if (n == null) continue;
                if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in s.tr.children.ToArray()) CloneTree(child.gameObject, d.tr, map, pairs);
            return d;
        }

        static readonly HashSet<Type> EngineBases = new HashSet<Type>
        { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        // The game's scripts get their serialized fields copied, as Unity does; stand-in components all their state.
        static void CopyFields(object from, object to, Dictionary<object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(object) && !EngineBases.Contains(t); t = t.BaseType)
            {
                bool game = !IsStandIn(t.Assembly);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (game && (!IsSerialized(f) || !Serializable(f.FieldType))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0, false));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
                   t.Assembly == typeof(Engine).Assembly || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType);
        }

        // References into the cloned hierarchy point at the copy; arrays, lists, dictionaries and serializable
        // objects are copied; other Unity objects and other references stay shared.
        static object CopyValue(object v, Dictionary<object, Object> map, int depth, bool force)
        {
            if (v == null || depth > 8) return v;
            if (v is Object o && !force) return map != null && map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is Type) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1, false), i);
                return na;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                var n = Activator.CreateInstance(t);
                if (v is IDictionary d) foreach (DictionaryEntry e in d) ((IDictionary)n)[e.Key] = CopyValue(e.Value, map, depth + 1, false);
                else foreach (var e in (IList)v) ((IList)n).Add(CopyValue(e, map, depth + 1, false));
                return n;
            }
            if (force || !t.IsValueType && (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Engine).Assembly))
            {
                var n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                for (var k = t; k != null && k != typeof(object); k = k.BaseType)
                    foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(n, f.Name == nameof(Object.id) && k == typeof(Object) ? f.GetValue(new Object()) : CopyValue(f.GetValue(v), map, depth + 1, false));
                return n;
            }
            return v;
        }
    }
}
