// The stand-in's own frame loop: not an engine type. The host registers one builder per scene,
// loads a scene and runs frames of a fixed 1/60 s scaled by Time.timeScale, with no real waiting.
// Order in a frame: every pending Start, Update in the order components were added, due Invoke
// calls, coroutine steps, animator clips and their events, LateUpdate, end-of-frame destroys, the
// UI's layout groups, then a scene load that SceneManager.LoadScene asked for. Awake and OnEnable
// run when an object is created active or becomes active; a scene's builder makes its objects
// first and wakes them after.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();

        /// <summary>The roots of the loaded scene, in the order they were made (the host's view).</summary>
        public static IEnumerable<GameObject> Roots => SceneObjects.Where(g => g.transform.parent == null).ToList();
        private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<(MonoBehaviour owner, string method, float at)> Invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float at)> Destroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        private static int _sleeping;
        private static string _pendingScene;

        internal static bool BuildingPrefab;

        /// <summary>The scene loaded last.</summary>
        public static string SceneName { get; private set; } = "";

        /// <summary>Exceptions thrown by scripts; like the engine, the loop logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static void RegisterScene(string name, Action build) => Builders[name] = build;

        /// <summary>Makes a prefab: the objects created by build belong to no scene and never wake.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            bool was = BuildingPrefab;
            BuildingPrefab = true;
            try
            {
                return build();
            }
            finally
            {
                BuildingPrefab = was;
            }
        }

        /// <summary>Ends the current scene's objects and runs the builder registered for the name (none: an empty scene).</summary>
        public static void LoadScene(string name)
        {
            _pendingScene = null;
            foreach (GameObject g in SceneObjects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            SceneObjects.Clear();
            Behaviours.Clear();
            Invokes.Clear();
            Coroutines.Clear();
            Destroys.Clear();
            SceneName = name;
            if (Builders.TryGetValue(name, out Action build)) Asleep(() => { build(); return 0; });
            foreach (GameObject root in SceneObjects.Where(g => g.transform.parent == null).ToList())
                if (root.activeInHierarchy) Activate(root);
        }

        internal static T Asleep<T>(Func<T> action)
        {
            _sleeping++;
            try
            {
                return action();
            }
            finally
            {
                _sleeping--;
            }
        }

        internal static void RequestScene(string name) => _pendingScene = name;

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-3));

        /// <summary>Writes PlayerPrefs, as the engine does when the program quits.</summary>
        public static void Quit() => PlayerPrefs.Save();

        /// <summary>
        /// A frame here calls no FixedUpdate, OnGUI or physics step, which Unity runs besides
        /// Update and LateUpdate.
        /// </summary>
        private static void Frame()
        {
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += FrameTime;

            foreach (MonoBehaviour b in Behaviours.ToList())
            {
                if (b.started || !b.awoken || !b.isActiveAndEnabled) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
            }
            foreach (MonoBehaviour b in Behaviours.ToList())
                if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            Input.mouseButtonDown = false;

            foreach (var inv in Invokes.Where(i => i.at <= Time.time).ToList())
            {
                Invokes.Remove(inv);
                if (inv.owner) Call(inv.owner, inv.method);
            }

            foreach (Coroutine c in Coroutines.ToList())
            {
                if (!c.done && c.resumeAt <= Time.time) Step(c);
            }
            Coroutines.RemoveAll(c => c.done);

            foreach (Animator a in SceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Animator>().ToList())
                if (a.isActiveAndEnabled) a.Advance(Time.deltaTime);
            foreach (MonoBehaviour b in Behaviours.ToList())
                if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");

            foreach (var d in Destroys.Where(d => d.at <= Time.time).ToList())
            {
                Destroys.Remove(d);
                if (d.obj) DestroyNow(d.obj);
            }
            UI.VerticalLayoutGroup.LayoutAll();

            if (_pendingScene != null) LoadScene(_pendingScene);
        }

        internal static void Added(Component component)
        {
            if (!(component is MonoBehaviour b)) return;
            if (!component.gameObject.isAsset) Behaviours.Add(b);
            if (_sleeping == 0 && !component.gameObject.isAsset && component.gameObject.activeInHierarchy) Wake(b);
        }

        internal static void Activate(GameObject g)
        {
            if (_sleeping > 0 || g.isAsset) return;
            foreach (Component c in g.components.ToList())
                if (c is MonoBehaviour b && g.activeInHierarchy) Wake(b);
                else if (c is Video.VideoPlayer v && v.playOnAwake && v.isActiveAndEnabled) v.Play();
            foreach (Transform child in g.transform.children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        private static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && b.isActiveAndEnabled) Call(b, "OnEnable");
        }

        internal static void Enable(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour b && _sleeping == 0 && !b.gameObject.isAsset) Wake(b);
        }

        /// <summary>
        /// Only coroutines are stopped here and no OnDisable is sent; Unity calls OnDisable on each
        /// enabled script of an object that becomes inactive.
        /// </summary>
        internal static void Deactivate(GameObject g)
        {
            foreach (Coroutine c in Coroutines)
                if (c.owner && !c.owner.gameObject.activeInHierarchy) c.done = true;
        }

        internal static void ScheduleDestroy(Object obj, float t) => Destroys.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in g.components.ToList()) DestroyNow(c);
                g.transform.parent?.children.Remove(g.transform);
                SceneObjects.Remove(g);
                g.destroyed = true;
                return;
            }
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                obj.destroyed = true;
                if (obj is MonoBehaviour b)
                {
                    Behaviours.Remove(b);
                    // Unity sends OnDisable before OnDestroy to an enabled script of an active
                    // object; this stub sends OnDestroy alone.
                    if (b.awoken) Call(b, "OnDestroy");
                }
                return;
            }
            obj.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in Coroutines.Where(c => c.owner == owner)) c.done = true;
        }

        private static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    c.done = true;
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        c.resumeAt = Time.time + w.seconds;
                        return;
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    // Any other value, a yielded Coroutine included, only sets resumeAt to now;
                    // Unity holds a routine that yields a Coroutine until that one ends.
                    default:
                        c.resumeAt = Time.time;
                        return;
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time) => Invokes.Add((owner, method, Time.time + time));

        internal static void CancelInvoke(MonoBehaviour owner, string method) => Invokes.RemoveAll(i => i.owner == owner && i.method == method);

        /// <summary>Calls the named method on every script of the object, as animation events and messages do.</summary>
        public static void SendMessage(GameObject target, string method, object argument = null)
        {
            // A method that no script has is skipped silently; Unity's SendMessage by default logs
            // an error when nothing receives the message.
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
                Call(b, method, argument);
        }

        private static MethodInfo Find(Type type, string name)
        {
            if (Methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return Methods[(type, name)] = found;
        }

        private static object Call(MonoBehaviour target, string method, object argument = null) => CallMethod(target, method, argument);

        /// <summary>Calls a method by name, private ones too, with no argument or one (text is converted to the parameter's type).</summary>
        internal static object CallMethod(object target, string method, object argument)
        {
            MethodInfo m = Find(target.GetType(), method);
            if (m == null) return null;
            ParameterInfo[] parameters = m.GetParameters();
            object[] args = parameters.Length == 0 ? null : new[] { Argument(parameters[0].ParameterType, argument) };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        private static object Argument(Type type, object argument)
        {
            if (argument == null || type.IsInstanceOfType(argument)) return argument ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            if (type.IsEnum) return Enum.Parse(type, argument.ToString());
            return Convert.ChangeType(argument, type);
        }

        private static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("error: " + e);
        }
    }
}
