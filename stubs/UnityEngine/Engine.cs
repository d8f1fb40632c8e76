// Stand-in for the Unity engine: the frame loop, object lifetime and message sending, driven by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // The host side (player and tests).
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        // Builder for SceneManager.LoadScene(name).
        public static void RegisterScene(string name, Action build)
        {
            Engine.Builders[name] = build;
        }

        // Runs the builder now, as a LoadScene at the end of a frame would.
        public static void LoadScene(string name)
        {
            if (Engine.CheckScene(name))
            {
                Engine.LoadSceneNow(name);
            }
        }

        public static void Frame()
        {
            Engine.Frame();
        }

        // Frame() until that much game time has passed.
        public static void Run(float seconds)
        {
            double end = Engine.Now + seconds;
            while (Engine.Now < end - Engine.Epsilon)
            {
                Engine.Frame();
            }
        }

        // Destroys every object without OnDestroy and clears input and everything pending; scene builders stay. Time runs on, as in one Unity process.
        public static void Reset()
        {
            Engine.Reset();
        }

        // A new object outside the scene: no messages, no physics, survives scene switches; Instantiate clones it into the scene.
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name) { isPrefab = true };
        }

        // Live objects in the scene (kept ones too, not prefabs), in creation order.
        public static IEnumerable<GameObject> SceneObjects => Engine.Objects.FindAll(go => go.InScene);

        // Position now; a change of `pressed` gives the down/up edge in the next Frame.
        public static void SetMouse(Vector3 screenPosition, bool pressed)
        {
            Input._mousePosition = screenPosition;
            Input._mouseWanted = pressed;
        }

        // GetKeyDown true during the next Frame only.
        public static void PressKey(KeyCode key)
        {
            Input._keysPressed.Add(key);
        }
    }

    internal static class Engine
    {
        internal const double Epsilon = 1e-6;

        internal class PendingInvoke
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
        }

        private class PendingDestroy
        {
            internal Object target;
            internal double due;
        }

        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<PendingInvoke> Invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<Component> Unawoken = new List<Component>();
        private static readonly List<PendingDestroy> Destroys = new List<PendingDestroy>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<(int, int)> _touching = new HashSet<(int, int)>();
        private static int _deferAwake;
        private static string _pendingScene;

        internal static int FrameCount;
        internal static string ActiveScene = "";

        /// <summary>
        /// Game time is the frame count at exactly 60 frames per second, whatever the wall clock
        /// does; in Unity each frame's time follows the real time that has passed.
        /// </summary>
        internal static double Now => FrameCount / 60.0;

        internal static void Frame()
        {
            Input.BeginFrame();
            FrameCount++;

            MonoBehaviour[] behaviours = Components.FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour)c).ToArray();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && b.awoken && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // Only Start and Update are sent each frame; Unity also sends FixedUpdate and
            // LateUpdate, which never run here.
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && Runs(b))
                {
                    Send(b, "Update");
                }
            }

            foreach (Coroutine coroutine in Coroutines.ToArray())
            {
                if (coroutine.done)
                {
                    continue;
                }
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.Stop();
                }
                else if (coroutine.Ready)
                {
                    coroutine.Step();
                }
            }

            List<PendingInvoke> due = Invokes.FindAll(i => i.due <= Now + Epsilon);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (PendingInvoke invoke in due)
            {
                if (Invokes.Remove(invoke) && !invoke.owner.destroyed)
                {
                    CallInvoke(invoke);
                }
            }

            // Triggers are checked once per frame, after Update and coroutines, and only
            // OnTriggerEnter2D is sent; Unity checks in its physics step and also sends
            // OnTriggerStay2D and OnTriggerExit2D.
            CheckTriggers();

            foreach (PendingDestroy d in Destroys.FindAll(d => d.due <= Now + Epsilon))
            {
                Destroys.Remove(d);
                DestroyNow(d.target, true);
            }
            if (_pendingScene != null)
            {
                string name = _pendingScene;
                _pendingScene = null;
                LoadSceneNow(name);
            }
        }

        private static bool Runs(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && b.gameObject.InScene;

        // Calls the message on the most derived class that declares it (private ones too).
        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), message);
            if (method == null)
            {
                return;
            }
            object[] callArgs = method.GetParameters().Length == 0 ? null : args;
            if (callArgs != null && callArgs.Length != method.GetParameters().Length)
            {
                return;
            }
            try
            {
                object result = method.Invoke(target, callArgs);
                if (result is IEnumerator routine)
                {
                    target.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            if (Methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
            }
            Methods[(type, name)] = found;
            return found;
        }

        private static void CallInvoke(PendingInvoke invoke)
        {
            MethodInfo method = FindMethod(invoke.owner.GetType(), invoke.method);
            if (method == null || method.GetParameters().Length != 0)
            {
                Debug.LogError("Trying to Invoke method: " + invoke.owner.GetType().Name + "." + invoke.method + " couldn't be called.");
                return;
            }
            Send(invoke.owner, invoke.method);
        }

        internal static void ComponentAdded(Component component)
        {
            Components.Add(component);
            if (component.WantsAwake)
            {
                Unawoken.Add(component);
                if (_deferAwake == 0 && component.gameObject.InScene && component.gameObject.activeInHierarchy)
                {
                    Awake(component);
                }
            }
        }

        private static void Awake(Component component)
        {
            Unawoken.Remove(component);
            component.awoken = true;
            component.EngineAwake();
        }

        // Awake for every not-yet-awoken component whose object is now active in the scene, in creation order.
        private static void AwakePending()
        {
            while (_deferAwake == 0)
            {
                Component next = Unawoken.Find(c => !c.destroyed && c.gameObject.InScene && c.gameObject.activeInHierarchy);
                if (next == null)
                {
                    return;
                }
                Awake(next);
            }
        }

        // Runs the action with Awake held back until it returns (scene builders, Instantiate).
        internal static void Deferred(Action action)
        {
            _deferAwake++;
            try
            {
                action();
            }
            finally
            {
                _deferAwake--;
            }
            AwakePending();
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool active = go.activeInHierarchy;
            if (wasActive == active || !go.InScene)
            {
                return;
            }
            if (!active)
            {
                Coroutines.FindAll(c => !c.owner.gameObject.activeInHierarchy).ForEach(c => c.Stop());
            }
            foreach (MonoBehaviour b in Behaviours(go))
            {
                if (b.awoken && b.enabled && !b.destroyed)
                {
                    Send(b, active ? "OnEnable" : "OnDisable");
                }
            }
            AwakePending();
        }

        // The behaviours of the object and its descendants, parents first.
        private static List<MonoBehaviour> Behaviours(GameObject go)
        {
            var list = new List<MonoBehaviour>();
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour b)
                {
                    list.Add(b);
                }
            }
            foreach (Transform child in go.transform.children)
            {
                list.AddRange(Behaviours(child.gameObject));
            }
            return list;
        }

        internal static void DestroyLater(Object target, float delay)
        {
            if ((object)target != null)
            {
                Destroys.Add(new PendingDestroy { target = target, due = Now + delay });
            }
        }

        internal static void DestroyNow(Object target, bool messages)
        {
            if ((object)target == null || target.destroyed)
            {
                return;
            }
            // A Transform passed on its own matches none of these branches and stays alive without
            // any message, whereas Unity refuses to destroy a Transform and logs an error.
            if (target is GameObject go)
            {
                DestroyObject(go, messages);
                go.transform.SetParentRaw(null);
            }
            else if (target is Component c && !(c is Transform))
            {
                DestroyComponent(c, messages);
            }
            else if (!(target is Component))
            {
                target.destroyed = true;
            }
        }

        private static void DestroyObject(GameObject go, bool messages)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Transform))
                {
                    DestroyComponent(c, messages);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyObject(child.gameObject, messages);
            }
            go.transform.destroyed = true;
            Components.Remove(go.transform);
            Objects.Remove(go);
            go.destroyed = true;
        }

        private static void DestroyComponent(Component c, bool messages)
        {
            if (c.destroyed)
            {
                return;
            }
            if (messages && c.awoken && c is MonoBehaviour b)
            {
                if (b.enabled && b.gameObject.activeInHierarchy && b.gameObject.InScene)
                {
                    Send(b, "OnDisable");
                }
                Send(b, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            Components.Remove(c);
            Unawoken.Remove(c);
        }

        // SceneManager.LoadScene: a name with no builder logs an error and changes nothing.
        internal static bool CheckScene(string name)
        {
            if (name != null && Builders.ContainsKey(name))
            {
                return true;
            }
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        internal static void RequestScene(string name)
        {
            if (CheckScene(name))
            {
                _pendingScene = name;
            }
        }

        internal static void LoadSceneNow(string name)
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.transform.parent == null && !go.destroyed && !go.isPrefab && !go.kept)
                {
                    DestroyNow(go, true);
                }
            }
            ActiveScene = name;
            Deferred(Builders[name]);
            SceneManager.RaiseLoaded(name);
        }

        private static void CheckTriggers()
        {
            List<Collider2D> live = Physics2D.Live();
            var touching = new HashSet<(int, int)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Physics2D.Overlap(a, b))
                    {
                        touching.Add((a.id, b.id));
                        if (!_touching.Contains((a.id, b.id)))
                        {
                            entered.Add((a, b));
                        }
                    }
                }
            }
            _touching = touching;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                SendTrigger(a.gameObject, b);
                SendTrigger(b.gameObject, a);
            }
        }

        private static void SendTrigger(GameObject go, Collider2D other)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                {
                    Send(b, "OnTriggerEnter2D", other);
                }
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in Objects)
            {
                go.destroyed = true;
            }
            foreach (Component c in Components)
            {
                c.destroyed = true;
            }
            Objects.Clear();
            Components.Clear();
            Unawoken.Clear();
            Invokes.Clear();
            Coroutines.Clear();
            Destroys.Clear();
            _touching.Clear();
            _pendingScene = null;
            _deferAwake = 0;
            ActiveScene = "";
            Input.Clear();
            PlayerPrefs.Reload();
        }
    }
}
