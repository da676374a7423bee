// Stand-in for the Unity engine (host program), written for running these scripts headless: objects,
// game objects and their components, with the engine's life cycle, null semantics, cloning and coroutines.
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

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        public static Object Instantiate(Object original) => Clone(original, null, default);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation);

        /// <summary>
        /// Destruction happens at once here: hierarchy links, components and the alive flag change
        /// before the call returns. Unity delays it until after the current update loop. Destroying
        /// a Transform returns silently, where Unity reports an error.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (!o || o is Transform)
            {
                return;
            }
            Scene.version++;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Scene.Propagate(go, false);
                }
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
                Scene.Kill(go);
            }
            else if (o is Component c)
            {
                Scene.Sleep(c);
                (c as MonoBehaviour)?.StopAllCoroutines();
                if (c.awake)
                {
                    Scene.Send(c, Scene.Message.OnDestroy);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                o.destroyed = true;
            }
        }

        /// <summary>
        /// Does nothing in this stub. Unity marks the object's root game object so that it survives
        /// the loading of a new scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
        }

        static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                return (Object)original.MemberwiseClone();
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = Copy(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c)
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            if (position.HasValue)
            {
                root.transform.localPosition = position.Value;
                root.transform.localRotation = rotation;
            }
            root.SetActive(source.activeSelf);
            return map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.self = false;
            go.layer = source.layer;
            map[source] = go;
            foreach (Component c in source.components)
            {
                map[c] = go.AddComponent(c.GetType());
            }
            Transform t = go.transform, s = source.transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            if (parent is not null)
            {
                t.parentT = parent;
                parent.children.Add(t);
                go.self = source.self;
            }
            foreach (Transform child in s.children)
            {
                Copy(child.gameObject, t, map);
            }
            return go;
        }

        // The engine's own bookkeeping (object link, hierarchy, life-cycle flags) is set up by Copy.
        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            if (source is Behaviour b)
            {
                ((Behaviour)copy).on = b.on;
            }
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Transform) && t != typeof(Component); t = t.BaseType)
            {
                // Every instance field declared below the engine base classes is copied, private
                // and non-serialized ones included. Only arrays and List<T> are rebuilt, and other
                // reference fields stay shared with the source. Unity's Instantiate copies only
                // serialized fields, leaves the rest as a new instance sets them, and copies
                // serializable nested objects deeply.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(copy, Remap(f.GetValue(source), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is Array a && a.Rank == 1)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true;
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => self;
        public bool activeInHierarchy => !destroyed && self && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy)
            {
                Scene.Propagate(this, value);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            if (c is Transform t)
            {
                Transform old = transform;
                if (old.GetType() == type)
                {
                    return old;
                }
                t.parentT = old.parentT;
                t.children = old.children;
                t.localPosition = old.localPosition;
                t.localRotation = old.localRotation;
                t.localScale = old.localScale;
                foreach (Transform child in t.children)
                {
                    child.parentT = t;
                }
                if (t.parentT is not null)
                {
                    t.parentT.children[t.parentT.children.IndexOf(old)] = t;
                }
                old.destroyed = true;
                t.gameObject = this;
                components[0] = t;
                Scene.components.Add(t);
                Scene.version++;
                return t;
            }
            Attach(c);
            Scene.Wake(c);
            return c;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Scene.components.Add(c);
            Scene.version++;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                Collect(this, includeInactive, found);
            }
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children)
            {
                if (includeInactive || child.gameObject.self)
                {
                    Collect(child.gameObject, includeInactive, found);
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            // Walks up through every ancestor, active or not. Unity's GetComponentInParent without
            // includeInactive skips components on inactive game objects.
            for (Transform t = transform; t is not null; t = t.parentT)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c is not null)
                {
                    return c;
                }
            }
            return default;
        }
    }

    public class Component : Object
    {
        internal bool awake, live, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        internal virtual void EngineTick(float deltaTime)
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                if (value)
                {
                    Scene.Wake(this);
                }
                else
                {
                    Scene.Sleep(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Scene.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Scene.coroutines)
            {
                if (ReferenceEquals(co.owner, this))
                {
                    co.done = true;
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A running routine with the routines it waits on stacked above it.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object wait;
        int frame;
        float since;

        internal Coroutine()
        {
        }

        /// <summary>
        /// A WaitForEndOfFrame falls through to the plain-yield case, so the routine resumes only
        /// in a later frame. Unity resumes it at the end of the same frame it was yielded in.
        /// </summary>
        internal bool Ready => frame < Time.frameCount && (wait is WaitForSeconds w ? Time.time - since >= w.seconds : !(wait is Coroutine c) || c.done);

        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        done = true;
                    }
                    continue;
                }
                if (top.Current is IEnumerator inner)
                {
                    stack.Push(inner);
                    continue;
                }
                wait = top.Current;
                frame = Time.frameCount;
                since = Time.time;
                return;
            }
        }
    }
}
