// Stand-in for the Unity engine (host program), written for running these scripts headless: the host
// that runs the frames and sends the life-cycle messages, with time, key input and the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Scene
    {
        internal enum Message { Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy }

        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        // Bumped whenever a component appears, goes or changes activity; keys the ActiveComponents cache.
        internal static int version;
        static int cachedVersion = -1;
        static readonly Dictionary<Type, IList> active = new Dictionary<Type, IList>();
        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();

        public static void Tick(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            // Time.deltaTime always equals the frame's dt here, because this stub has no time
            // scale. In Unity, deltaTime is the unscaled delta multiplied by Time.timeScale.
            Time.deltaTime = dt;
            Time.time += Time.deltaTime;
            Input.NextFrame();
            components.RemoveAll(c => c.destroyed);
            Component[] all = components.ToArray();
            foreach (Component c in all)
            {
                if (c is MonoBehaviour m && m.live && !m.started)
                {
                    m.started = true;
                    if (Send(m, Message.Start) is IEnumerator routine)
                    {
                        m.StartCoroutine(routine);
                    }
                }
            }
            foreach (Component c in all)
            {
                if (c is MonoBehaviour && c.live && c.started)
                {
                    Send(c, Message.Update);
                }
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.Ready)
                {
                    co.Step();
                }
            }
            coroutines.RemoveAll(co => co.done);
            foreach (Component c in all)
            {
                if (c is MonoBehaviour && c.live && c.started)
                {
                    Send(c, Message.LateUpdate);
                }
            }
            foreach (Component c in all)
            {
                if (c.live)
                {
                    c.EngineTick(Time.deltaTime);
                }
            }
        }

        public static void Reset()
        {
            foreach (Component c in components)
            {
                c.destroyed = true;
                c.gameObject.destroyed = true;
            }
            components.Clear();
            coroutines.Clear();
            version++;
            Input.Clear();
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0;
        }

        internal static List<T> ActiveComponents<T>() where T : Component
        {
            if (cachedVersion != version)
            {
                active.Clear();
                cachedVersion = version;
            }
            if (!active.TryGetValue(typeof(T), out IList found))
            {
                active[typeof(T)] = found = components.OfType<T>().Where(c => !c.destroyed && c.gameObject.activeInHierarchy).ToList();
            }
            return new List<T>((List<T>)found);
        }

        // The object went active or inactive in the hierarchy: its components, then its children's.
        internal static void Propagate(GameObject go, bool nowActive)
        {
            version++;
            foreach (Component c in go.components.ToArray())
            {
                if (nowActive)
                {
                    Wake(c);
                }
                else
                {
                    Sleep(c);
                    (c as MonoBehaviour)?.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.self)
                {
                    Propagate(child.gameObject, nowActive);
                }
            }
        }

        internal static void Wake(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!c.awake)
            {
                c.awake = true;
                Send(c, Message.Awake);
            }
            if (!c.live && !c.destroyed && c.gameObject.activeInHierarchy && (c is not Behaviour b || b.on))
            {
                c.live = true;
                Send(c, Message.OnEnable);
            }
        }

        internal static void Sleep(Component c)
        {
            if (c.live)
            {
                c.live = false;
                Send(c, Message.OnDisable);
            }
        }

        /// <summary>
        /// Kill sends OnDestroy but never OnDisable, even to a live component. Unity calls
        /// OnDisable before OnDestroy on a component that is enabled and active.
        /// </summary>
        internal static void Kill(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.awake)
                {
                    Send(c, Message.OnDestroy);
                }
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Kill(child.gameObject);
            }
            go.destroyed = true;
        }

        // Calls the message method if the component's class (or a base class) declares one; an
        // exception is logged and the frame goes on, as in the engine.
        internal static object Send(Component c, Message message)
        {
            Type type = c.GetType();
            if (!messages.TryGetValue(type, out MethodInfo[] methods))
            {
                messages[type] = methods = Enum.GetNames<Message>().Select(n => Find(type, n)).ToArray();
            }
            try
            {
                return methods[(int)message]?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only five key codes exist in this stub, unlike Unity's KeyCode, which lists every key
        /// and button.
        /// </summary>
        A, D, LeftArrow, RightArrow, Escape
    }

    // The host sets keys between frames; each frame sees the keys as they were when it began.
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                held.Add(key);
            }
            else
            {
                held.Remove(key);
            }
        }

        public static bool GetKey(KeyCode key) => now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);

        internal static void NextFrame()
        {
            before = now;
            now = new HashSet<KeyCode>(held);
        }

        internal static void Clear()
        {
            held.Clear();
            now.Clear();
            before.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
        /// <summary>
        /// LogError writes to standard output exactly like Log, with no error level. Unity records
        /// it as an error in its log.
        /// </summary>
        public static void LogError(object message) => Log(message);
    }
}
