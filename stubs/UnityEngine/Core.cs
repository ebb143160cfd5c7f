// Stand-in for the Unity 3.x engine's object model (UnityEngine: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and the script attributes), written for this project from the game's calls.
// GameObject.active is the object's own flag, as in Unity 3.x. The work behind these members (life cycle, messages,
// coroutines, cloning, blank placeholders) is in Runtime.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal string objName = "";
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        /// <summary>
        /// Compares references only, so a destroyed object never equals null here; Unity's Equals
        /// treats a destroyed object as equal to null, as its == operator does.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;

        // A destroyed object compares equal to null and tests false, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null) return (object)b == null || b.destroyed;
            if ((object)b == null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

        public static Object Instantiate(Object original) => Engine.Instantiate(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Engine.Instantiate(original, position, rotation);
        public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);
        public static Object FindObjectOfType(Type type) { var all = Engine.FindObjectsOfType(type, true); return all.Length > 0 ? all[0] : null; }
        public static Object[] FindObjectsOfType(Type type) => Engine.FindObjectsOfType(type, false);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeSelf = true;
        internal bool dontDestroy;   // set on a root by DontDestroyOnLoad
        internal bool blank;         // a placeholder for a scene or prefab part that does not exist
        internal bool asset;         // a loaded resource: not in the scene, never updated

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            objName = name;
            Engine.Register(this);
            tr = (Transform)Engine.AddComponent(this, typeof(Transform));
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        /// <summary>
        /// Any string is accepted as a tag. Unity rejects a tag that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform => tr;
        public GameObject gameObject => this;

        public bool active { get => activeSelf; set => Engine.SetActive(this, value); }
        public void SetActive(bool value) => Engine.SetActive(this, value);
        public void SetActiveRecursively(bool state)
        {
            Engine.SetActive(this, state);
            foreach (var child in tr.children.ToArray()) child.gameObject.SetActiveRecursively(state);
        }
        /// <summary>
        /// Compares the strings as they are. Unity also reports an error when the tag is not
        /// defined.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public Animation animation => GetComponent<Animation>();
        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Camera camera => GetComponent<Camera>();
        public GUIText guiText => GetComponent<GUIText>();

        public T GetComponent<T>() where T : Component => (T)Engine.GetComponent(this, typeof(T));
        public Component GetComponent(Type type) => Engine.GetComponent(this, type);
        public Component GetComponent(string type) => Engine.GetComponent(this, type);
        public T[] GetComponents<T>() where T : Component => Engine.GetComponents<T>(this, false, true);
        public Component[] GetComponents(Type type) => Array.FindAll(Engine.GetComponents<Component>(this, false, true), type.IsInstanceOfType);
        public T GetComponentInChildren<T>() where T : Component => (T)Engine.GetComponentInChildren(this, typeof(T));
        public Component GetComponentInChildren(Type type) => Engine.GetComponentInChildren(this, type);
        public T[] GetComponentsInChildren<T>() where T : Component => Engine.GetComponents<T>(this, true, false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component => Engine.GetComponents<T>(this, true, includeInactive);
        public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));
        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);
        public Component AddComponent(string className) => Engine.AddComponent(this, Engine.FindType(className));

        public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, value, true, options);
        public void SendMessage(string methodName, SendMessageOptions options) => Engine.SendMessage(this, methodName, null, false, options);
        public void BroadcastMessage(string methodName) => Engine.BroadcastMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => Engine.BroadcastMessage(this, methodName, parameter, true, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => Engine.BroadcastMessage(this, methodName, parameter, true, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => Engine.BroadcastMessage(this, methodName, null, false, options);

        public static GameObject Find(string name) => Engine.Find(name);
        public static GameObject FindWithTag(string tag) => Engine.FindWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.FindAllWithTag(tag);
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool pendingBuild;   // made while a level is built: no messages until the build is done
        internal bool onDemand;       // made on a blank because the code asked for it

        public Component() { go = Engine.constructingOwner; }

        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public override string name { get => go != null ? go.name : objName; set { if (go != null) go.name = value; else objName = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string tag) => go.tag == tag;

        public Animation animation => go.animation;
        public Collider collider => go.collider;
        public Renderer renderer => go.renderer;
        public AudioSource audio => go.audio;
        public Camera camera => go.camera;
        public GUIText guiText => go.guiText;

        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponents<T>() where T : Component => go.GetComponents<T>();
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
        public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
        public T[] GetComponentsInChildren<T>() where T : Component => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component => go.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => go.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => go.BroadcastMessage(methodName, parameter, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled { get => enabledFlag; set => Engine.SetEnabled(this, value); }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableNotified;

        public bool useGUILayout { get; set; } = true;

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public bool IsInvoking() => Engine.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => Engine.StartCoroutine(this, methodName, null, false);
        public Coroutine StartCoroutine(string methodName, object value) => Engine.StartCoroutine(this, methodName, value, true);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, null);

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        // World = parent world + parent rotation * (parent scale * local).
        public Vector3 position
        {
            get => parentTr == null ? localPos : parentTr.TransformPoint(localPos);
            set => localPos = parentTr == null ? value : parentTr.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTr == null ? localRot : parentTr.rotation * localRot;
            set => localRot = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// Multiplies scales axis by axis up the parent chain and ignores rotation. So for a
        /// rotated child of a non-uniformly scaled parent, this and TransformPoint give no skew,
        /// while Unity's transform matrices keep it.
        /// </summary>
        public Vector3 lossyScale => parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl);

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);
        static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x != 0 ? a.x / b.x : a.x, b.y != 0 ? a.y / b.y : a.y, b.z != 0 ? a.z / b.z : a.z);

        // Setting the parent keeps the world position, rotation and scale, as in Unity.
        public Transform parent { get => parentTr; set => SetParent(value, true); }

        internal void SetParent(Transform p, bool keepWorld)
        {
            if ((object)p == parentTr) return;
            for (var t = p; t != null; t = t.parentTr) if (t == this) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentTr?.children.Remove(this);
            parentTr = p;
            p?.children.Add(this);
            if (!keepWorld) return;
            position = wp;
            rotation = wr;
            localScl = p == null ? ws : Divide(ws, p.lossyScale);
        }

        public bool IsChildOf(Transform parent) { for (var t = this; t != null; t = t.parentTr) if (t == parent) return true; return false; }
        public Transform root { get { var t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
        public int childCount => children.Count;
        public int GetChildCount() => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string name) => Engine.FindChild(this, name);
        public Transform FindChild(string name) => Engine.FindChild(this, name);
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        /// <summary>
        /// No constructor sets m_Type2. This stub lacks Unity's three-type RequireComponent
        /// constructor.
        /// </summary>
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
    }
}
