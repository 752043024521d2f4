// Stand-in for Unity's engine (UnityEngine): scene objects, components and the frame loop, with the
// host side in Engine. Unity can't run here; this holds only what the game's scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>The host side: what Unity's player does around the scripts.</summary>
    public static class Engine
    {
        /// <summary>Builds a level's objects by name, as a scene file would.</summary>
        public static Dictionary<string, Action> Levels = new Dictionary<string, Action>();
        /// <summary>Every object of the loaded scenes, inactive ones too, in creation order.</summary>
        public static List<GameObject> Scene = new List<GameObject>();
        /// <summary>What GUI drew in the last frame, a line a call.</summary>
        public static List<string> Drawing = new List<string>();
        public static bool HasQuit;

        internal class Pending { public MonoBehaviour b; public string m; public float due, rate; }
        internal static List<Pending> Invokes = new List<Pending>();
        internal static List<(MonoBehaviour b, IEnumerator e)> Routines = new List<(MonoBehaviour, IEnumerator)>();
        internal static HashSet<KeyCode> Down = new HashSet<KeyCode>(), Up = new HashSet<KeyCode>(), Pressed = new HashSet<KeyCode>();
        internal static Dictionary<string, GameObject> Assets = new Dictionary<string, GameObject>();
        internal static List<Object> Dying = new List<Object>();
        internal static string Click, NextLevel;
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Unloads every scene object and builds the named level; static fields stay.</summary>
        public static void Load(string name)
        {
            foreach (var g in Scene.ToList()) g.Kill();
            Scene.Clear(); Invokes.Clear(); Routines.Clear(); Dying.Clear();
            NextLevel = null;
            Application.loadedLevelName = name;
            Levels[name]();
            foreach (var g in Scene.Where(g => g.transform.parent == null).ToList()) g.Wake();
        }

        /// <summary>One frame of 1/60 s, in Unity's order.</summary>
        public static void Frame()
        {
            // Time advances by a fixed 1/60 s scaled by timeScale, unlike Unity, where deltaTime
            // is the measured length of the last frame.
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;
            Up = Down; Down = Pressed; Pressed = new HashSet<KeyCode>();

            foreach (var b in Live()) if (!b.started) { b.started = true; Call(b, "Start"); }
            foreach (var b in Live()) Call(b, "Update");
            foreach (var c in Invokes.ToList())
            {
                if (c.b.destroyed) Invokes.Remove(c);
                else if (c.due <= Time.time && Invokes.Contains(c))
                {
                    if (c.rate > 0) c.due += c.rate; else Invokes.Remove(c);
                    Call(c.b, c.m);
                }
            }
            // Any yielded value, a WaitForSeconds too, counts as one frame here, unlike Unity,
            // which waits as the yielded instruction says.
            foreach (var r in Routines.ToList())
                if (r.b.destroyed || !r.e.MoveNext()) Routines.Remove(r);
            Drawing.Clear();
            foreach (var b in Live()) Call(b, "OnGUI");

            foreach (var o in Dying) if (o is GameObject g) g.Kill(); else o.destroyed = true;
            Dying.Clear();
            if (NextLevel != null) Load(NextLevel);
        }

        /// <summary>The key is down in the next frame and up in the one after.</summary>
        public static void Press(KeyCode key) => Pressed.Add(key);

        /// <summary>The next GUI.Button with this label returns true.</summary>
        public static void ClickGui(string label) => Click = label;

        /// <summary>Takes a prefab out of the scene; Resources.Load finds it by path.</summary>
        public static void Asset(string path, GameObject prefab)
        {
            prefab.Each(g => Scene.Remove(g));
            Assets[path] = prefab;
        }

        static IEnumerable<MonoBehaviour> Live() =>
            Scene.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).Where(b => !b.destroyed && b.gameObject.activeInHierarchy);

        internal static void Call(object target, string method)
        {
            try { target.GetType().GetMethod(method, Any, null, Type.EmptyTypes, null)?.Invoke(target, null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        public static Object Instantiate(Object original)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var copy = source.Copy(null);
            copy.name = source.name + "(Clone)";
            copy.Wake();
            return original is Component c ? copy.components[source.components.IndexOf(c)] : copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = Instantiate(original);
            var t = (copy as GameObject ?? ((Component)copy).gameObject).transform;
            t.position = position;
            t.eulerAngles = rotation.eulerAngles;
            return copy;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.Dying.Add(obj);

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Where(type.IsInstanceOfType)).ToArray();
            var array = Array.CreateInstance(type, found.Length);
            found.CopyTo(array, 0);
            return (Object[])array;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Scene.Add(this);
        }

        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// OnEnable and OnDisable are never called in this stub, unlike Unity, which calls them as
        /// an object is turned on or off.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value) Wake();
        }

        /// <summary>
        /// No Awake runs here when a behaviour is added to an object that is already awake, unlike
        /// Unity, which runs Awake at once; it waits for a later SetActive(true).
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.Scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        internal void Each(Action<GameObject> action)
        {
            action(this);
            foreach (var child in transform.children.ToList()) child.gameObject.Each(action);
        }

        /// <summary>Awake for behaviours not yet awake, where the object is active in the hierarchy.</summary>
        internal void Wake()
        {
            if (!activeInHierarchy) return;
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                if (!b.awoken) { b.awoken = true; Engine.Call(b, "Awake"); }
            foreach (var child in transform.children.ToList()) child.gameObject.Wake();
        }

        internal void Kill()
        {
            Each(g => { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); Engine.Scene.Remove(g); });
            transform.parent?.children.Remove(transform);
        }

        internal GameObject Copy(Transform parent)
        {
            var g = new GameObject(name) { tag = tag, active = active };
            g.transform.local = transform.local;
            g.transform.eulerAngles = transform.eulerAngles;
            g.transform.owner = parent;
            parent?.children.Add(g.transform);
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                // MemberwiseClone leaves fields pointing at the original's objects, unlike Unity's
                // Instantiate, which points references inside the copied hierarchy at the copies.
                var k = c.Clone();
                k.gameObject = g;
                g.components.Add(k);
            }
            foreach (var child in transform.children) child.gameObject.Copy(g.transform);
            return g;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>Calls the named method, private ones too, on every component of the object.</summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            // The options are ignored and only parameterless methods are called, on any component.
            // Unity calls MonoBehaviour methods and, with RequireReceiver, reports an error where
            // no component has the method.
            foreach (var c in gameObject.components.ToList()) Engine.Call(c, methodName);
        }

        internal Component Clone()
        {
            var k = (Component)MemberwiseClone();
            if (k is MonoBehaviour m) m.awoken = m.started = false;
            return k;
        }
    }

    public class Transform : Component
    {
        internal Vector3 local;
        internal Transform owner;
        internal List<Transform> children = new List<Transform>();

        public Vector3 eulerAngles { get; set; }

        /// <summary>World position: the parent's position plus the local one.</summary>
        public Vector3 position
        {
            // The parents' rotation and scale are ignored, so the world position is just the sum
            // of local offsets, unlike Unity.
            get => owner == null ? local : owner.position + local;
            set => local = owner == null ? value : value - owner.position;
        }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get => owner;
            set
            {
                var world = position;
                owner?.children.Remove(this);
                owner = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 forward
        {
            get
            {
                double x = eulerAngles.x * Math.PI / 180, y = eulerAngles.y * Math.PI / 180;
                return new Vector3((float)(Math.Sin(y) * Math.Cos(x)), (float)-Math.Sin(x), (float)(Math.Cos(y) * Math.Cos(x)));
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.Invokes.Add(new Engine.Pending { b = this, m = methodName, due = Time.time + time, rate = repeatRate });

        public void CancelInvoke(string methodName) => Engine.Invokes.RemoveAll(c => ReferenceEquals(c.b, this) && c.m == methodName);

        /// <summary>Runs to the first yield now, then one step a frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) Engine.Routines.Add((this, routine));
        }

        public static void print(object message) => Console.WriteLine(message);
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
