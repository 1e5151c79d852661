// Stand-in for the Unity engine: objects, components, scripts and the frame loop, with only the
// members that the scripts and the console host call. Engine, Resources.Add and AssetBundle.Add are
// the host's part: Unity's player loop and the assets that Unity's editor would build.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool IsNull(Object o) => o is null || o.destroyed;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Copies a GameObject tree with its components, points the copy's references inside the
        /// tree at the copies, and wakes the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = (GameObject)(Object)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = source.CopyTree(map);
            copy.name = source.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>()) c.Relink(map);
            copy.Wake();
            return (T)(Object)copy;
        }

        // Destroyed at the end of the frame.
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);

        // Scene loads here unload nothing, so every object already persists.
        public static void DontDestroyOnLoad(Object target) { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        // Activating an object wakes the scripts it holds, as a scene load or Unity's SetActive does.
        public void SetActive(bool value)
        {
            activeSelf = value;
            Wake();
        }

        internal void Wake()
        {
            if (!activeInHierarchy) return;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) b.Wake();
            foreach (Transform child in transform) child.gameObject.Wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            Serialize(c);
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy) b.Wake();
            return c;
        }

        // Unity's serializer gives null public strings, arrays, lists and [Serializable] classes
        // their empty values.
        static void Serialize(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = f.FieldType;
                if (f.GetValue(c) != null) continue;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if ((t.Attributes & TypeAttributes.Serializable) != 0 && t.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);

        /// <summary>
        /// Calls the method on each script of the object, with the value, or without it when the
        /// method takes none.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
                received |= Engine.Message(b, methodName, value);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal GameObject CopyTree(IDictionary<object, object> map)
        {
            var copy = new GameObject(name) { activeSelf = activeSelf };
            ((RectTransform)copy.transform).sizeDelta = ((RectTransform)transform).sizeDelta;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component c in components.Where(x => x != transform))
            {
                Component k = c.Copy();
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in transform) child.gameObject.CopyTree(map).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component Copy() => (Component)MemberwiseClone();

        // Points references to objects of the copied tree at their copies; arrays are copied.
        internal void Relink(IDictionary<object, object> map)
        {
            for (Type t = GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(this);
                    if (v is Array array)
                    {
                        array = (Array)array.Clone();
                        for (int i = 0; i < array.Length; i++)
                            if (array.GetValue(i) is object e && map.TryGetValue(e, out object m)) array.SetValue(m, i);
                        f.SetValue(this, array);
                    }
                    else if (v != null && map.TryGetValue(v, out object m)) f.SetValue(this, m);
                }
        }
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public void SetAsFirstSibling()
        {
            parent.children.Remove(this);
            parent.children.Insert(0, this);
        }

        public Transform GetChild(int index) => children[index];
        public int childCount => children.Count;
        public int GetChildCount() => children.Count;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        internal void Wake()
        {
            if (awake) return;
            awake = true;
            Engine.Message(this, "Awake");
        }

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.awake = copy.started = false;
            return copy;
        }

        // Runs the routine to its first yield at once; the frame loop runs the rest.
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Routine(this, routine);
            if (r.Next()) Engine.routines.Add(r);
        }

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    sealed class Routine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator steps;
        float until;

        internal Routine(MonoBehaviour owner, IEnumerator steps)
        {
            this.owner = owner;
            this.steps = steps;
        }

        internal bool Ready => steps.Current switch
        {
            WaitForSeconds => Time.time >= until,
            AsyncOperation op => op.isDone,
            _ => true,
        };

        // Runs to the next yield; false once the routine has ended or thrown.
        internal bool Next()
        {
            try
            {
                if (!steps.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            if (steps.Current is WaitForSeconds w) until = Time.time + w.seconds;
            return true;
        }
    }

    /// <summary>
    /// Unity's player loop, run by the host one frame at a time.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static int frame;

        /// <summary>
        /// Start before a script's first Update, Update, coroutines, due Invokes, LateUpdate,
        /// OnRenderImage on each camera's scripts, then the frame's destroys; time moves on 1/60 s.
        /// </summary>
        public static void Frame()
        {
            foreach (MonoBehaviour b in Live().Where(b => !b.started))
            {
                b.started = true;
                Message(b, "Start");
            }
            foreach (MonoBehaviour b in Live()) Message(b, "Update");
            foreach (Routine r in routines.ToArray())
                if (r.owner.destroyed || (r.Ready && !r.Next())) routines.Remove(r);
            foreach (var i in invokes.Where(i => Time.time >= i.due).ToArray())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed) Message(i.owner, i.method);
            }
            foreach (MonoBehaviour b in Live()) Message(b, "LateUpdate");
            foreach (Camera camera in objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).Where(c => c != null).ToArray())
            {
                camera.rendered ??= new RenderTexture(Screen.width, Screen.height, 24);
                foreach (MonoBehaviour b in camera.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    Message(b, "OnRenderImage", camera.rendered, camera.targetTexture);
            }
            foreach (Object o in doomed.ToArray()) Kill(o);
            doomed.Clear();
            Input.pressed.Clear();
            Time.time = ++frame / 60f;
        }

        /// <summary>
        /// A new player: every object gone, and time, keys, saved preferences, assets, the scene
        /// and the Java log as at start-up.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject o in objects.ToArray()) Kill(o);
            doomed.Clear();
            routines.Clear();
            invokes.Clear();
            Input.pressed.Clear();
            Time.time = frame = 0;
            PlayerPrefs.values.Clear();
            Resources.assets.Clear();
            AssetBundle.files.Clear();
            SceneManagement.SceneManager.LoadScene(0);
            Screen.SetResolution(1280, 720, false);
            Java.Log.Clear();
        }

        static IEnumerable<MonoBehaviour> Live() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.awake).ToArray();

        // A GameObject goes with its tree; any other object, such as a sprite or texture, alone.
        static void Kill(Object o)
        {
            o.destroyed = true;
            if (o is GameObject go)
            {
                go.transform.SetParent(null, false);
                var tree = new List<GameObject> { go };
                for (int i = 0; i < tree.Count; i++)
                    tree.AddRange(tree[i].transform.Cast<Transform>().Select(t => t.gameObject));
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                    objects.Remove(g);
                }
            }
        }

        // Calls a script's method by name; an exception is logged, as Unity does. False when the
        // script has no such method.
        internal static bool Message(MonoBehaviour b, string method, params object[] args)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return false;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            return true;
        }
    }
}
