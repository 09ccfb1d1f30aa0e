// Stand-in for the Unity engine: the frame loop (Awake, Start, FixedUpdate, physics, Update,
// coroutines, destruction), Time, Input, scenes and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>The stand-in's own entry: the host runs the game one frame at a time.</summary>
    public static class FrameLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wait;
            public int startFrame;
        }

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Run(float deltaTime)
        {
            SceneManagement.SceneManager.LoadPending();
            Time.frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            var behaviours = Behaviours(false);
            foreach (MonoBehaviour b in behaviours)
                if (!b.awoken && Runs(b.gameObject))
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            foreach (MonoBehaviour b in behaviours)
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            // Unlike Unity, which runs FixedUpdate on a fixed timestep zero or more times per
            // frame, this stub calls it exactly once per frame with the frame's scaled deltaTime
            // and passes the same delta to Physics2D.Step; both are skipped while timeScale is 0.
            if (Time.timeScale > 0)
            {
                foreach (MonoBehaviour b in Behaviours(true))
                    if (Runs(b)) Call(b, "FixedUpdate");
                Physics2D.Step(Time.deltaTime);
            }
            foreach (MonoBehaviour b in Behaviours(true))
                if (Runs(b)) Call(b, "Update");
            foreach (Routine r in routines.ToArray())
            {
                if (r.startFrame == Time.frameCount)
                    continue;
                if (!Runs(r.owner.gameObject) || r.owner.destroyed)
                    routines.Remove(r);
                else if ((r.wait -= Time.deltaTime) <= 1e-5f && !Advance(r))
                    routines.Remove(r);
            }
            foreach (Object o in destroyQueue.ToArray())
                Remove(o);
            destroyQueue.Clear();
            Input.EndFrame();
            SceneManagement.SceneManager.LoadPending();
        }

        /// <summary>Removes every object, as loading another scene does.</summary>
        public static void Clear()
        {
            foreach (GameObject o in objects.ToArray())
                Remove(o);
            routines.Clear();
            destroyQueue.Clear();
            Physics2D.contacts.Clear();
        }

        internal static void Remove(Object o)
        {
            o.destroyed = true;
            if (o is GameObject g)
            {
                objects.Remove(g);
                g.transform.parent?.children.Remove(g.transform);
                foreach (Component c in g.components)
                    c.destroyed = true;
                foreach (Transform child in g.transform.children.ToArray())
                    Remove(child.gameObject);
            }
            else if (o is Component c)
                c.gameObject.components.Remove(c);
        }

        static Transform Root(GameObject g)
        {
            Transform t = g.transform;
            while (t.parent != null) t = t.parent;
            return t;
        }
        /// <summary>Whether the object takes part in the running scene: alive, active and not a prefab.</summary>
        internal static bool Runs(GameObject g) => !g.destroyed && g.activeInHierarchy && !Root(g).gameObject.isPrefab;
        internal static bool Runs(Behaviour b) => !b.destroyed && b.enabled && Runs(b.gameObject);

        static List<MonoBehaviour> Behaviours(bool startedOnly)
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject g in objects.ToArray())
                foreach (Component c in g.components)
                    if (c is MonoBehaviour m && (!startedOnly || m.started))
                        list.Add(m);
            return list;
        }

        static MethodInfo Find(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters)
                        found = m;
            return methods[(type, name, parameters)] = found;
        }

        internal static void Call(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = Find(b.GetType(), name, args.Length);
            if (m == null)
                return;
            object result;
            try { result = m.Invoke(b, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            if (result is IEnumerator routine)
                StartCoroutine(b, routine);
        }

        internal static void Send(MonoBehaviour b, string name, object value)
        {
            if (value != null && Find(b.GetType(), name, 1) != null)
                Call(b, name, value);
            else
                Call(b, name);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body, startFrame = Time.frameCount };
            if (Advance(r))
                routines.Add(r);
            return new Coroutine();
        }

        static bool Advance(Routine r)
        {
            if (!r.body.MoveNext())
                return false;
            // Any yielded value other than WaitForSeconds, a nested coroutine included, resumes on
            // the next frame, unlike Unity, which waits for a yielded coroutine to finish.
            r.wait = r.body.Current is WaitForSeconds w ? w.seconds : 0;
            return true;
        }
    }

    public sealed class Coroutine { }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1;
    }

    /// <summary>
    /// The stub has only these two keys, while Unity's KeyCode has many more.
    /// </summary>
    public enum KeyCode { UpArrow, DownArrow }

    /// <summary>Axes, buttons and keys are set by the host; a button is down on the first frame it
    /// is held and up on the frame after it is released.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        public static bool GetKey(KeyCode key) => keys.Contains(key);

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void SetButton(string buttonName, bool pressed)
        {
            if (pressed ? held.Add(buttonName) : held.Remove(buttonName))
                (pressed ? down : up).Add(buttonName);
        }
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) keys.Add(key); else keys.Remove(key);
        }
        /// <summary>Releases every axis, button and key at once.</summary>
        public static void Clear()
        {
            axes.Clear(); held.Clear(); down.Clear(); up.Clear(); keys.Clear();
        }
        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>LoadScene takes effect at the end of the frame: the old scene's objects go and the
    /// scene the host registered under that name is built.</summary>
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pending;
        static Scene active;

        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName))
                throw new ArgumentException($"Scene '{sceneName}' couldn't be loaded: it is not registered");
            pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            string sceneName = pending;
            pending = null;
            FrameLoop.Clear();
            active = new Scene { name = sceneName };
            scenes[sceneName]();
        }
    }
}
