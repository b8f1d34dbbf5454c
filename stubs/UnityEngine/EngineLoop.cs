// Stand-in for the engine's player loop, scene loading, coroutines and time. Deterministic and
// single-threaded: one frame is one fixed step of 0.02 s of simulated time. The host and the tests
// drive it (RunFrames, RunSeconds); nothing here renders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> _invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static List<Component> _building;
        static string _pendingScene;
        static AsyncOperation _pendingOperation;

        /// <summary>Raised at the start of every frame; service stand-ins deliver their callbacks here.</summary>
        public static event Action FrameStarted;

        /// <summary>Every exception a script threw during the loop, in order.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static int frameCount { get; private set; }

        /// <summary>How many scenes have been loaded since the start.</summary>
        public static int sceneLoadCount { get; private set; }

        static readonly List<Action> _later = new List<Action>();

        /// <summary>Runs an action at the start of the next frame (how the network plugins deliver callbacks).</summary>
        public static void Later(Action action) { _later.Add(action); }

        /// <summary>The live objects (scene objects and templates), in creation order.</summary>
        public static IReadOnlyList<GameObject> Objects { get { return _objects; } }

        public static void RegisterScene(string name, Action builder) { _scenes[name] = builder; }

        /// <summary>Forgets every object, coroutine and pending load; time starts again at 0.</summary>
        public static void Reset()
        {
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _later.Clear();
            _destroyQueue.Clear();
            _pendingScene = null;
            _pendingOperation = null;
            _building = null;
            FrameStarted = null;
            Errors.Clear();
            Time.time = 0;
            frameCount = 0;
            Application.loadedLevelName = "";
            Input.ResetState();
        }

        /// <summary>Loads a scene at once (as the player does with its first scene).</summary>
        public static void LoadSceneNow(string name)
        {
            foreach (GameObject go in _objects.ToArray())
                if (go.transform.parent == null && !go._keepOnLoad) DestroyNow(go);
            Application.loadedLevelName = name;
            sceneLoadCount++;
            _building = new List<Component>();
            try
            {
                _scenes[name]();
            }
            finally
            {
                List<Component> built = _building;
                _building = null;
                foreach (Component c in built)
                    if (c is MonoBehaviour b && !b._destroyed && b.gameObject.activeInHierarchy) Awaken(b);
            }
        }

        internal static void RequestLoad(string name, AsyncOperation operation)
        {
            if (!_scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered");
                return;
            }
            _pendingScene = name;
            _pendingOperation = operation;
        }

        internal static void Register(GameObject go) { Register(go, false); }

        internal static void Register(GameObject go, bool wholeTree)
        {
            List<GameObject> added = new List<GameObject>();
            Collect(go, added, wholeTree);
            _objects.AddRange(added);
            if (!wholeTree) return;
            foreach (GameObject g in added)
                foreach (Component c in g._components)
                    if (c is MonoBehaviour b) _behaviours.Add(b);
            foreach (GameObject g in added)
                foreach (Component c in g._components.ToArray())
                    if (c is MonoBehaviour b && g.activeInHierarchy) Awaken(b);
        }

        static void Collect(GameObject go, List<GameObject> list, bool wholeTree)
        {
            list.Add(go);
            if (!wholeTree) return;
            foreach (Transform child in go.transform._children) Collect(child.gameObject, list, true);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            _behaviours.Add(b);
            if (_building != null) _building.Add(b);
            else if (b.gameObject.activeInHierarchy) Awaken(b);
        }

        static void Awaken(MonoBehaviour b)
        {
            if (!b._awoken)
            {
                b._awoken = true;
                b.SendMessageIfFound("Awake");
            }
            if (b.enabled && !b._destroyed) b.SendMessageIfFound("OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (_building != null) return;
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree, true);
            foreach (GameObject g in tree)
            {
                if (active && !g.activeInHierarchy) continue;
                if (!active && !g._activeSelf && g != go) continue;
                foreach (Component c in g._components.ToArray())
                {
                    if (!(c is MonoBehaviour b) || !_behaviours.Contains(b)) continue;
                    if (active) Awaken(b);
                    else
                    {
                        if (b._awoken && b.enabled) b.SendMessageIfFound("OnDisable");
                        StopCoroutines(b);
                    }
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!_destroyQueue.Contains(obj)) _destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree, true);
                bool active = go.activeInHierarchy;
                foreach (GameObject g in tree)
                    foreach (Component c in g._components)
                        if (c is MonoBehaviour b && b._awoken)
                        {
                            if (active && g.activeInHierarchy && b.enabled) b.SendMessageIfFound("OnDisable");
                            b.SendMessageIfFound("OnDestroy");
                        }
                if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
                foreach (GameObject g in tree)
                {
                    g._destroyed = true;
                    _objects.Remove(g);
                    foreach (Component c in g._components)
                    {
                        c._destroyed = true;
                        if (c is MonoBehaviour b) Forget(b);
                    }
                }
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b && b._awoken) b.SendMessageIfFound("OnDestroy");
                c._destroyed = true;
                c.gameObject._components.Remove(c);
                if (c is MonoBehaviour mb) Forget(mb);
            }
            else obj._destroyed = true;
        }

        static void Forget(MonoBehaviour b)
        {
            _behaviours.Remove(b);
            StopCoroutines(b);
            _invokes.RemoveAll(i => i.owner == b);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            _coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in _coroutines)
                if (co.owner == owner) co.done = true;
            _coroutines.RemoveAll(co => co.owner == owner);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            _invokes.Add((owner, method, Time.time + delay));
        }

        /// <summary>Sends a message by name to every active script that has the method, as the network plugins do.</summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour b in _behaviours.ToArray())
                if (!b._destroyed && b._awoken && b.enabled && b.gameObject.activeInHierarchy) b.SendMessageIfFound(method, args);
        }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void RunSeconds(float seconds)
        {
            RunFrames(Mathf.RoundToInt(seconds / Time.fixedDeltaTime));
        }

        /// <summary>
        /// One frame: Start for new scripts, FixedUpdate, WaitForFixedUpdate resumes, Update, null and
        /// timed resumes, Invokes, LateUpdate, WaitForEndOfFrame resumes, then destroys and scene loads.
        /// </summary>
        public static void Frame()
        {
            frameCount++;
            Time.time = frameCount * Time.fixedDeltaTime;
            Action[] later = _later.ToArray();
            _later.Clear();
            try
            {
                FrameStarted?.Invoke();
                foreach (Action action in later) action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            foreach (MonoBehaviour b in Live())
            {
                if (b._started || !b._awoken) continue;
                b._started = true;
                b.SendMessageIfFound("Start");
            }
            // FixedUpdate runs exactly once per frame here, while Unity runs it zero or more times
            // per rendered frame, depending on how much time has passed.
            Message("FixedUpdate");
            Resume(Coroutine.Wait.FixedUpdate);
            Message("Update");
            Resume(Coroutine.Wait.Frame);
            foreach (var call in _invokes.ToArray())
            {
                if (call.at > Time.time + 0.0001f || call.owner._destroyed) continue;
                _invokes.Remove(call);
                MethodInfo m = MonoBehaviour.FindMessage(call.owner.GetType(), call.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.method + " couldn't be called.");
                else call.owner.SendMessageIfFound(call.method);
            }
            Message("LateUpdate");
            Resume(Coroutine.Wait.EndOfFrame);

            foreach (Object obj in _destroyQueue.ToArray()) DestroyNow(obj);
            _destroyQueue.Clear();
            Input.EndFrame();

            if (_pendingScene != null)
            {
                string scene = _pendingScene;
                AsyncOperation op = _pendingOperation;
                _pendingScene = null;
                _pendingOperation = null;
                LoadSceneNow(scene);
                if (op != null) op.isDone = true;
            }
        }

        static List<MonoBehaviour> Live()
        {
            return _behaviours.FindAll(b => !b._destroyed && b.enabled && b.gameObject.activeInHierarchy);
        }

        static void Message(string name)
        {
            foreach (MonoBehaviour b in Live())
                if (b._started && !b._destroyed && b.gameObject.activeInHierarchy) b.SendMessageIfFound(name);
        }

        static void Resume(Coroutine.Wait phase)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co.done || co.waitingFrom == frameCount) continue;
                bool ready;
                switch (co.wait)
                {
                    case Coroutine.Wait.Seconds: ready = phase == Coroutine.Wait.Frame && Time.time + 0.0001f >= co.until; break;
                    case Coroutine.Wait.Operation: ready = phase == Coroutine.Wait.Frame && co.operation.isDone; break;
                    default: ready = co.wait == phase; break;
                }
                if (ready) co.Step();
            }
            _coroutines.RemoveAll(co => co.done);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, FixedUpdate, EndOfFrame, Operation }

        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal float until;
        internal AsyncOperation operation;
        internal int waitingFrom;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _stack.Push(routine);
        }

        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) done = true;
                    continue;
                }
                object current = top.Current;
                waitingFrom = EngineLoop.frameCount;
                switch (current)
                {
                    case IEnumerator nested: _stack.Push(nested); continue;
                    case WaitForSeconds w: wait = Wait.Seconds; until = Time.time + w.seconds; break;
                    case WaitForFixedUpdate _: wait = Wait.FixedUpdate; break;
                    case WaitForEndOfFrame _: wait = Wait.EndOfFrame; waitingFrom = -1; break;
                    case AsyncOperation op: wait = Wait.Operation; operation = op; break;
                    // Any other value, including a Coroutine from StartCoroutine, only waits one
                    // frame here. Unity instead waits until that started coroutine has finished.
                    default: wait = Wait.Frame; break;
                }
                return;
            }
        }
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;

        public static float time { get; internal set; }

        /// <summary>
        /// Always the fixed step here, unlike Unity, where deltaTime is the measured length of the
        /// last frame.
        /// </summary>
        public static float deltaTime { get { return fixedDeltaTime; } }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";

        /// <summary>The project's assets folder; the host names it.</summary>
        public static string dataPath = "Assets";

        public static void LoadLevel(string name) { EngineLoop.RequestLoad(name, null); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            EngineLoop.RequestLoad(name, op);
            return op;
        }
    }
}
