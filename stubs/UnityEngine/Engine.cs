// Stand-in for the Unity engine's player loop: the driver that the example host and the tests call.
// It runs frames (Start, FixedUpdate, physics, Update, Invoke, coroutines, LateUpdate, then the
// destroys and the scene load at the end of the frame), builds registered scenes and prefabs, and
// runs task continuations and SDK events on the frame thread, one frame later.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static double clock;
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<List<Component>> builds = new List<List<Component>>();
        static readonly List<KeyValuePair<double, Object>> doomed = new List<KeyValuePair<double, Object>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();
        static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly Queue<Action> later = new Queue<Action>();
        static readonly FrameScheduler scheduler = new FrameScheduler();
        static string sceneToLoad;
        internal static string activeScene = "";

        /// <summary>Exceptions the scripts threw; the engine logs them and goes on, as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static bool Building
        {
            get { return builds.Count > 0; }
        }

        public static IEnumerable<GameObject> Objects
        {
            get { return objects.ToArray(); }
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterPrefab(string name, Action<GameObject> build)
        {
            prefabs[name] = build;
            assets.Remove(name);
        }

        /// <summary>Runs an SDK event on the next frame, never inside the call that caused it.</summary>
        public static void Post(Action action)
        {
            lock (later)
            {
                later.Enqueue(action);
            }
        }

        public static void Run(float seconds, float frame = 1 / 30f)
        {
            for (int i = Mathf.RoundToInt(seconds / frame); i > 0; i--)
            {
                Step(frame);
            }
        }

        public static void Step(float deltaTime)
        {
            // The frame runs as a task on the frame scheduler, so the continuations the scripts
            // chain with ContinueWith come back to this thread on a later frame.
            Task frame = new Task(() => Frame(deltaTime));
            frame.RunSynchronously(scheduler);
            if (frame.IsFaulted)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(frame.Exception.InnerException).Throw();
            }
        }

        /// <summary>Destroys every object but the SDK singletons, for a fresh start between tests.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.kept || go.fromBuilder)
                {
                    DestroyNow(go);
                }
            }
            doomed.Clear();
            sceneToLoad = null;
            activeScene = "";
            clock = 0;
            Time.time = 0;
            Time.timeSinceLevelLoad = 0;
            Input.Release();
            Errors.Clear();
            Purchasing.StoreStandIn.Reset();
            GoogleMobileAds.Api.RewardBasedVideoAd.closeEarly = false;
            Firebase.RemoteConfig.FirebaseRemoteConfig.Reset();
        }

        static void Frame(float deltaTime)
        {
            clock += deltaTime;
            Time.deltaTime = deltaTime;
            Time.time = (float)clock;
            Time.timeSinceLevelLoad += deltaTime;
            scheduler.RunPending();
            int count;
            lock (later)
            {
                count = later.Count;
            }
            for (int i = 0; i < count; i++)
            {
                Action action;
                lock (later)
                {
                    action = later.Dequeue();
                }
                Safe(action);
            }
            foreach (Component c in Live())
            {
                if (!c.started && Runs(c))
                {
                    c.started = true;
                    if (Call(c, "Start") is IEnumerator routine)
                    {
                        ((MonoBehaviour)c).StartCoroutine(routine);
                    }
                }
            }
            // FixedUpdate and the physics step run exactly once per frame with the frame's
            // deltaTime, unlike Unity, which runs them zero or more times per frame at the fixed
            // timestep.
            Each("FixedUpdate");
            Physics.Step(deltaTime);
            Each("Update");
            RunInvokes();
            RunRoutines();
            Each("LateUpdate");
            EndOfFrame();
            Input.EndFrame();
        }

        static List<Component> Live()
        {
            List<Component> live = new List<Component>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    live.AddRange(go.components);
                }
            }
            return live;
        }

        static bool Runs(Component c)
        {
            return c.awoken && !c.destroyed && c.gameObject.activeInHierarchy && !(c is Behaviour b && !b.enabled);
        }

        static void Each(string message)
        {
            foreach (Component c in Live())
            {
                if (c.started && Runs(c))
                {
                    Call(c, message);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.owner.destroyed)
                {
                    invokes.Remove(inv);
                }
                else if (clock >= inv.at - 1e-6)
                {
                    if (inv.rate > 0)
                    {
                        inv.at += inv.rate;
                    }
                    else
                    {
                        invokes.Remove(inv);
                    }
                    Call(inv.owner, inv.method);
                }
            }
        }

        static void RunRoutines()
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(co);
                }
                else if (clock >= co.wakeAt - 1e-6)
                {
                    Resume(co);
                }
            }
        }

        internal static void Resume(Coroutine co)
        {
            bool more = false;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
            }
            if (!more)
            {
                co.done = true;
                routines.Remove(co);
                return;
            }
            // Only WaitForSeconds delays a coroutine; any other yielded value, such as
            // WaitForEndOfFrame or a Coroutine from StartCoroutine, resumes it on the next frame,
            // unlike Unity, which waits for the end of the frame or for the inner coroutine to
            // finish.
            co.wakeAt = co.routine.Current is WaitForSeconds wait ? clock + wait.seconds : clock;
            if (!routines.Contains(co))
            {
                routines.Add(co);
            }
        }

        static void EndOfFrame()
        {
            foreach (KeyValuePair<double, Object> d in doomed.ToArray())
            {
                if (clock >= d.Key - 1e-6)
                {
                    doomed.Remove(d);
                    DestroyNow(d.Value);
                }
            }
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.transform.parent is null && !go.kept)
                    {
                        DestroyNow(go);
                    }
                }
                activeScene = scene;
                Time.timeSinceLevelLoad = 0;
                Build(() => { scenes[scene](); return (GameObject)null; });
            }
        }

        internal static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                // An unregistered scene throws here, unlike Unity's SceneManager.LoadScene, which
                // logs an error and loads nothing; when a script message makes the call, the
                // exception ends up in Errors.
                throw new ArgumentException("No scene is registered as " + name);
            }
            sceneToLoad = name;
        }

        /// <summary>Runs a builder; what it creates is awoken only after it returns, as Unity does after loading.</summary>
        static T Build<T>(Func<T> builder)
        {
            List<Component> created = new List<Component>();
            builds.Add(created);
            T result;
            try
            {
                result = builder();
            }
            finally
            {
                builds.RemoveAt(builds.Count - 1);
            }
            foreach (Component c in created)
            {
                if (!c.awoken && !c.destroyed && c.gameObject.activeInHierarchy)
                {
                    Awaken(c);
                }
            }
            return result;
        }

        internal static GameObject Asset(string path)
        {
            if (!assets.TryGetValue(path, out GameObject asset))
            {
                prefabs.TryGetValue(path, out Action<GameObject> build);
                asset = new GameObject(path, build);
                assets[path] = asset;
            }
            return asset;
        }

        internal static GameObject Instantiate(GameObject original, Vector3? position, Quaternion rotation)
        {
            if (original is null || original.activeSelf)
            {
                // Only inactive prefab assets can be cloned, unlike Unity, which also instantiates
                // live scene objects and components.
                throw new NotSupportedException("Only prefabs from Resources.Load are instantiated here");
            }
            return Build(() =>
            {
                GameObject go = new GameObject(original.name + "(Clone)");
                if (original.prefab != null)
                {
                    original.prefab(go);
                }
                if (position.HasValue)
                {
                    go.transform.position = position.Value;
                    go.transform.rotation = rotation;
                }
                return go;
            });
        }

        internal static void Added(Component c)
        {
            if (Building)
            {
                builds[builds.Count - 1].Add(c);
            }
            else if (c.gameObject.activeInHierarchy)
            {
                Awaken(c);
            }
        }

        internal static void Activated(Component c, bool active)
        {
            if (active && !c.awoken)
            {
                Awaken(c);
            }
            else if (c.awoken && !(c is Behaviour b && !b.enabled))
            {
                Call(c, active ? "OnEnable" : "OnDisable");
            }
        }

        static void Awaken(Component c)
        {
            c.awoken = true;
            Call(c, "Awake");
            if (!(c is Behaviour b && !b.enabled) && !c.destroyed)
            {
                Call(c, "OnEnable");
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!(obj is null))
            {
                doomed.Add(new KeyValuePair<double, Object>(clock + t, obj));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is Component c)
            {
                c.destroyed = true;
                // Removing a component skips OnDisable and OnDestroy, which Unity sends to a
                // destroyed script that was enabled and awoken.
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject go = (GameObject)obj;
            if (go.activeInHierarchy)
            {
                foreach (Component comp in go.components.ToArray())
                {
                    Activated(comp, false);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyNow(child.gameObject);
            }
            go.transform.parent = null;
            go.destroyed = true;
            // No OnDestroy message reaches these components, unlike Unity, which calls it on each
            // awoken script of a destroyed object.
            foreach (Component comp in go.components)
            {
                comp.destroyed = true;
            }
            objects.Remove(go);
        }

        /// <summary>Calls a script's method by name, private ones included, with no argument or the one given.</summary>
        internal static object Call(Component c, string name, object arg = null)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                methods[key] = found;
            }
            return found;
        }

        static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e);
        }

        /// <summary>Runs the task continuations queued during a frame on the next one.</summary>
        class FrameScheduler : TaskScheduler
        {
            readonly Queue<Task> queue = new Queue<Task>();

            protected override void QueueTask(Task task)
            {
                lock (queue)
                {
                    queue.Enqueue(task);
                }
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                return !taskWasPreviouslyQueued && TryExecuteTask(task);
            }

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                lock (queue)
                {
                    return queue.ToArray();
                }
            }

            public void RunPending()
            {
                Task[] pending;
                lock (queue)
                {
                    pending = queue.ToArray();
                    queue.Clear();
                }
                foreach (Task task in pending)
                {
                    TryExecuteTask(task);
                    if (task.IsFaulted)
                    {
                        Report(task.Exception.InnerException);
                    }
                }
            }
        }
    }
}
