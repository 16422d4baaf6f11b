// Not Unity's API: the plain single-threaded engine loop that stands in for Unity's player, and
// the handle that the host (the start, the tests) drives it by. Each frame: Start for new
// scripts, FixedUpdate and the physics step every 0.02 s, Update, coroutines, LateUpdate, then
// destroys and scene loads. Time runs in fixed frames of 1/60 s so that runs repeat exactly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        // Builds the named scene's objects; set by the host. Scenes lists the scenes in build order.
        public static Action<string> SceneBuilder;
        public static readonly List<string> Scenes = new List<string>();

        public static bool QuitRequested { get; private set; }
        public static int FrameCount { get; private set; }

        internal static float time;
        internal static bool inFixedUpdate;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static int fixedSteps;
        private static int building;
        private static string sceneToLoad;
        private static int sceneIndex;

        // Clears the whole world: objects, resources, time, input, the random seed, and the state of
        // the Photon and Steam stand-ins.
        public static void Reset()
        {
            // What was in the world is gone, as for a new run: references still held compare
            // equal to null.
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.inScene = false;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            resources.Clear();
            Scenes.Clear();
            SceneBuilder = null;
            QuitRequested = false;
            FrameCount = 0;
            fixedSteps = 0;
            time = 0;
            building = 0;
            sceneToLoad = null;
            Input.Reset();
            // A fixed seed gives the same random sequence after every reset; Unity's player seeds
            // from an arbitrary value such as the clock.
            Random.InitState(12345);
            Physics.Reset();
            AudioListener.volume = 1;
            AudioListener.pause = false;
            PhotonNetwork.Reset();
            Steamworks.SteamHost.Callbacks.Clear();
        }

        // Loads a scene at once: unloads the last one (but what is kept through DontDestroyOnLoad),
        // builds the new one through SceneBuilder, wakes its objects, then sends OnLevelWasLoaded.
        public static void LoadScene(string name)
        {
            bool first = objects.Count == 0;
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad))
            {
                DestroyNow(go);
            }
            coroutines.RemoveAll(c => c.owner.destroyed);
            sceneIndex = Scenes.IndexOf(name);
            using (Building())
            {
                SceneBuilder?.Invoke(name);
            }
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null))
            {
                Refresh(go);
            }
            if (!first)
            {
                Broadcast("OnLevelWasLoaded", sceneIndex);
            }
        }

        internal static bool RequestSceneLoad(string name)
        {
            if (!Scenes.Contains(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return false;
            }
            sceneToLoad = name;
            return true;
        }

        // Marks a hierarchy built by the host as a prefab: an asset outside the scene, that is never
        // updated or found, only instantiated.
        public static GameObject Prefab(GameObject go)
        {
            go.inScene = false;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                Prefab(child.gameObject);
            }
            return go;
        }

        public static void AddResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        internal static Object LoadResource(string path)
        {
            return resources.TryGetValue(path, out Object asset) ? asset : null;
        }

        // While building, new objects and components are not woken: the host sets their fields first.
        public static IDisposable Building()
        {
            building++;
            return new BuildScope();
        }

        private sealed class BuildScope : IDisposable
        {
            public void Dispose()
            {
                building--;
            }
        }

        public static void RunFor(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                RunFrame();
            }
        }

        public static void RunFrame()
        {
            FrameCount++;
            time = FrameCount * FrameTime;
            StartPending();
            // Fixed steps follow time, not frames: with the 0.02 s step and 1/60 s frames, frames
            // 1 to 6 run 0, 1, 1, 1, 1 and 1 steps, and the pattern repeats; the 1e-5 slack lets
            // the step that lands exactly on frame 6's time (0.1 s) run then despite float error.
            // Unity's count follows the real time each frame took.
            while ((fixedSteps + 1) * Time.fixedDeltaTime <= time + 1e-5f)
            {
                fixedSteps++;
                inFixedUpdate = true;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                inFixedUpdate = false;
            }
            StartPending();
            Broadcast("Update");
            RunCoroutines();
            Broadcast("LateUpdate");
            foreach (Object o in toDestroy.ToList())
            {
                DestroyNow(o);
            }
            toDestroy.Clear();
            if (QuitRequested)
            {
                Broadcast("OnApplicationQuit");
            }
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
            Input.EndFrame();
        }

        internal static void Quit()
        {
            QuitRequested = true;
        }

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
        }

        internal static List<GameObject> SceneObjects()
        {
            return objects.Where(go => !go.destroyed).ToList();
        }

        // Wakes, enables and disables the scripts of a hierarchy after anything that changed what
        // is active: Awake once when first active, then OnEnable or OnDisable.
        internal static void Refresh(GameObject go)
        {
            if (building > 0 || go == null || !go.inScene)
            {
                return;
            }
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToList())
            {
                if (c.destroyed)
                {
                    continue;
                }
                if (active && !c.awoken)
                {
                    c.awoken = true;
                    Send(c, "Awake");
                }
                bool live = active && !c.destroyed && (!(c is Behaviour b) || b.enabledValue);
                if (live != c.live)
                {
                    c.live = live;
                    Send(c, live ? "OnEnable" : "OnDisable");
                }
                if (!active)
                {
                    StopCoroutines(c);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void Destroy(Object o)
        {
            if (!Object.IsNull(o) && !toDestroy.Contains(o))
            {
                toDestroy.Add(o);
            }
        }

        private static void DestroyNow(Object o)
        {
            if (Object.IsNull(o))
            {
                return;
            }
            if (o is GameObject go)
            {
                // As Unity: every script of the object and of its children hears OnDisable, then
                // OnDestroy, while all their components are still on them.
                List<GameObject> tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
                List<Component> all = tree.SelectMany(g => g.components).ToList();
                all.ForEach(Disable);
                all.ForEach(DestroyComponent);
                go.transform.parent?.children.Remove(go.transform);
                tree.ForEach(g => g.destroyed = true);
                tree.ForEach(g => objects.Remove(g));
            }
            else if (o is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        private static void Disable(Component c)
        {
            if (c.live)
            {
                c.live = false;
                Send(c, "OnDisable");
            }
        }

        private static void DestroyComponent(Component c)
        {
            Disable(c);
            if (c.awoken)
            {
                Send(c, "OnDestroy");
            }
            StopCoroutines(c);
            c.destroyed = true;
        }

        private static void StartPending()
        {
            foreach (Component c in LiveScripts().Where(c => !c.started).ToList())
            {
                if (!c.live || c.started)
                {
                    continue;
                }
                c.started = true;
                if (Send(c, "Start") is IEnumerator routine)
                {
                    StartCoroutine((MonoBehaviour)c, routine);
                }
            }
        }

        private static IEnumerable<Component> LiveScripts()
        {
            foreach (GameObject go in SceneObjects())
            {
                foreach (Component c in go.components.ToList())
                {
                    if (c is MonoBehaviour && c.live && !c.destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        // Sends a message to every live, started script.
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (Component c in LiveScripts().Where(c => c.started || message != "Update" && message != "FixedUpdate" && message != "LateUpdate").ToList())
            {
                if (c.live && !c.destroyed)
                {
                    Send(c, message, args);
                }
            }
        }

        // Calls the script's method of that name, private or not, most-derived first; a message
        // that throws is logged and the loop goes on, as in Unity.
        internal static object Send(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour))
            {
                return null;
            }
            MethodInfo method = FindMessage(c.GetType(), message, args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            var key = (type, message, argCount);
            if (!messages.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == argCount && !m.IsAbstract);
                }
                messages[key] = found;
            }
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void StopCoroutines(Component c)
        {
            foreach (Coroutine co in coroutines.Where(co => co.owner == (object)c))
            {
                co.done = true;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!co.done && co.lastFrame < FrameCount && Ready(co))
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(co => co.done);
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case null:
                    return true;
                case Coroutine other:
                    return other.done;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return time + 1e-4f >= co.resumeAt;
            }
        }

        // Runs the coroutine to its next yield; a nested IEnumerator runs at once, as in Unity.
        private static void Step(Coroutine co)
        {
            co.lastFrame = FrameCount;
            co.wait = null;
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    return;
                }
                IEnumerator top = co.stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        co.stack.Pop();
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                object yielded = top.Current;
                if (yielded is CustomYieldInstruction || yielded is Coroutine || yielded is AsyncOperation)
                {
                    co.wait = yielded;
                    return;
                }
                if (yielded is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (yielded is WaitForSeconds wait)
                {
                    co.wait = wait;
                    co.resumeAt = time + wait.seconds;
                }
                else if (yielded is WaitForSecondsRealtime realtimeWait)
                {
                    co.wait = realtimeWait;
                    // Counted in the engine's frame time like WaitForSeconds; Unity counts it in
                    // real time, unaffected by Time.timeScale.
                    co.resumeAt = time + realtimeWait.seconds;
                }
                return;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int lastFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        /// <summary>
        /// Only 0 or 1; Unity's rises through partial values while an operation loads.
        /// </summary>
        public float progress
        {
            get { return isDone ? 1 : 0; }
        }
    }
}
