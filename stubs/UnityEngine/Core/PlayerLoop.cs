// The stand-in's driver: what Unity's player does each frame (Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end of frame, Destroy), scene loading through registered builders, and the reset between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class PlayerLoop
    {
        public enum Phase
        {
            FixedUpdate,
            Update,
            EndOfFrame
        }

        public sealed class Invocation
        {
            internal readonly string methodName;

            internal float time;

            internal readonly float repeatRate;

            internal Invocation(string methodName, float time, float repeatRate)
            {
                this.methodName = methodName;
                this.time = time;
                this.repeatRate = repeatRate;
            }
        }

        private static readonly List<GameObject> live = new List<GameObject>();

        private static readonly HashSet<GameObject> liveSet = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);

        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();

        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        private static readonly List<string> buildOrder = new List<string>();

        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        private static string pendingScene;

        private static AsyncOperation pendingLoad;

        internal static bool buildingPrefab;

        private static int deferDepth;

        private static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();

        public static string ActiveScene { get; private set; } = string.Empty;

        public static int FrameCount
        {
            get { return Time.frameCount; }
        }

        // Raised by Reset, for each stand-in library to clear its own state.
        public static event Action Resetting;

        // Registers the builder that creates a scene's objects, as a scene file would hold them; its index is the order of registration.
        public static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
            if (!buildOrder.Contains(name))
            {
                buildOrder.Add(name);
            }
        }

        // Loads a scene now, as the player does for the first scene.
        public static void LoadScene(string name)
        {
            RequestScene(name);
            LoadPendingScene();
        }

        // Runs a scene builder as a scene load does: every object is created first, then the scripts wake (Awake, OnEnable).
        public static void Build(Action build)
        {
            deferDepth++;
            try
            {
                build();
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0)
            {
                List<MonoBehaviour> waking = deferred.Distinct().ToList();
                deferred.Clear();
                foreach (MonoBehaviour b in waking)
                {
                    if (!b.destroyed && b.gameObject.activeInHierarchy)
                    {
                        Wake(b);
                    }
                }
            }
        }

        // Creates a GameObject that is an asset (a prefab): it is in no scene and gets no messages until it is instantiated.
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            buildingPrefab = true;
            try
            {
                return new GameObject(name, components);
            }
            finally
            {
                buildingPrefab = false;
            }
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in live.ToList())
            {
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            live.Clear();
            liveSet.Clear();
            destroyQueue.Clear();
            deferred.Clear();
            deferDepth = 0;
            builders.Clear();
            buildOrder.Clear();
            pendingScene = null;
            pendingLoad = null;
            ActiveScene = string.Empty;
            Time.Reset();
            Resources.Clear();
            Debug.Lines.Clear();
            SceneManager.ClearEvents();
            Application.isQuitting = false;
            Resetting?.Invoke();
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return live.Where(g => !g.destroyed && !g.IsAsset).ToList();
        }

        internal static bool IsLive(GameObject go)
        {
            return liveSet.Contains(go);
        }

        internal static void Register(GameObject go)
        {
            if (liveSet.Add(go))
            {
                live.Add(go);
                go.sceneName = go.sceneName ?? ActiveScene;
            }
        }

        internal static string SceneName(int index)
        {
            // An index with no registered scene gives a name that has no builder, so the load
            // still goes ahead and comes up empty; Unity instead logs an error and loads nothing.
            return index >= 0 && index < buildOrder.Count ? buildOrder[index] : "scene " + index;
        }

        internal static AsyncOperation RequestScene(string name)
        {
            pendingScene = name;
            pendingLoad = new AsyncOperation();
            return pendingLoad;
        }

        private static void LoadPendingScene()
        {
            string name = pendingScene;
            AsyncOperation op = pendingLoad;
            pendingScene = null;
            pendingLoad = null;
            foreach (GameObject go in LiveObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad))
            {
                DestroyNow(go);
            }
            foreach (GameObject go in LiveObjects().Where(g => g.dontDestroyOnLoad))
            {
                foreach (GameObject g in go.Hierarchy())
                {
                    g.sceneName = "DontDestroyOnLoad";
                }
            }
            Scene previous = SceneManager.GetActiveScene();
            ActiveScene = name;
            Time.levelLoadTime = Time.time;
            if (builders.TryGetValue(name, out Action build))
            {
                Build(build);
            }
            else
            {
                // A name with no builder still unloads the current scene and loads an empty one;
                // Unity instead logs an error and keeps the current scene.
                Debug.Log("Scene '" + name + "' has no builder in the stand-in: it loads empty.");
            }
            SceneManager.RaiseLoaded(previous, SceneManager.GetActiveScene());
            op.Finish();
        }

        private static void Frame()
        {
            // Each frame advances time by exactly one step and runs FixedUpdate exactly once;
            // Unity runs FixedUpdate zero or more times per frame, depending on the time that has
            // passed.
            Time.Advance();
            if (pendingScene != null)
            {
                LoadPendingScene();
            }
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && b.awoken && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    CallMessage(b, "Start");
                }
            }
            CallAll(behaviours, "FixedUpdate");
            RunCoroutines(behaviours, Phase.FixedUpdate);
            CallAll(behaviours, "Update");
            RunInvocations(behaviours);
            RunCoroutines(behaviours, Phase.Update);
            CallAll(behaviours, "LateUpdate");
            RunCoroutines(behaviours, Phase.EndOfFrame);
            RunDestroys();
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> all = new List<MonoBehaviour>();
            foreach (GameObject go in live.ToArray())
            {
                if (go.destroyed || go.IsAsset)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour b && !b.destroyed)
                    {
                        all.Add(b);
                    }
                }
            }
            return all;
        }

        private static void CallAll(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    CallMessage(b, message);
                }
            }
        }

        private static void RunInvocations(List<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour b in behaviours)
            {
                foreach (Invocation i in b.invocations.ToList())
                {
                    if (b.destroyed || !b.invocations.Contains(i) || i.time > Time.time + 1e-5f)
                    {
                        continue;
                    }
                    if (i.repeatRate > 0f)
                    {
                        i.time += i.repeatRate;
                    }
                    else
                    {
                        b.invocations.Remove(i);
                    }
                    CallMessage(b, i.methodName);
                }
            }
        }

        private static void RunCoroutines(List<MonoBehaviour> behaviours, Phase phase)
        {
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.coroutines.Count == 0)
                {
                    continue;
                }
                foreach (Coroutine c in b.coroutines.ToList())
                {
                    if (!b.destroyed && !c.finished && b.gameObject.activeInHierarchy && c.Ready(phase))
                    {
                        c.Advance();
                    }
                }
            }
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToList())
            {
                if (entry.Value <= Time.time + 1e-5f)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.destroyed)
                {
                    return;
                }
                foreach (GameObject g in go.Hierarchy().ToList())
                {
                    foreach (Component c in g.components.ToList())
                    {
                        DestroyComponent(c);
                    }
                    g.destroyed = true;
                    live.Remove(g);
                    liveSet.Remove(g);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject?.components.Remove(c);
            }
            else if (obj != null)
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour b)
            {
                b.StopAllCoroutines();
                b.CancelInvoke();
                Sleep(b);
                if (b.awoken)
                {
                    CallMessage(b, "OnDestroy");
                }
            }
            c.destroyed = true;
        }

        // Awake (once) and OnEnable, as Unity runs them when a script becomes active.
        internal static void Wake(MonoBehaviour b)
        {
            if (deferDepth > 0)
            {
                deferred.Add(b);
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                CallMessage(b, "Awake");
            }
            if (!b.onEnableCalled && b.isActiveAndEnabled && !b.destroyed)
            {
                b.onEnableCalled = true;
                CallMessage(b, "OnEnable");
            }
        }

        internal static void Sleep(MonoBehaviour b)
        {
            if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                CallMessage(b, "OnDisable");
            }
        }

        // Calls a message by name on a script, as Unity does: any visibility, the most derived declaration; an IEnumerator result runs as a coroutine.
        internal static bool CallMessage(Component target, string name, object value = null)
        {
            object result = CallMethod(target, name, value, out bool found);
            if (result is IEnumerator routine && target is MonoBehaviour b && b.gameObject.activeInHierarchy)
            {
                b.StartCoroutine(routine);
            }
            return found;
        }

        internal static object CallMethod(Component target, string name, object value, out bool found)
        {
            MethodInfo method = value != null ? Find(target.GetType(), name, 1) : null;
            method = method ?? Find(target.GetType(), name, 0);
            found = method != null;
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        private static MethodInfo Find(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
            }
            methods[(type, name, parameters)] = found;
            return found;
        }
    }
}
