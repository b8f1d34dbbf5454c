// Stand-in for the game engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// MonoBehaviour). Not the engine: a plain, single-threaded model with the behaviour the game's scripts
// rely on, driven by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Objects made by the public GameObject constructor register with the loop. Component lookups
    /// scan each object's list in the order the components were added, and the Transform always
    /// comes first. The parent chain supplies active state, position, angles and scale by plain
    /// addition or multiplication.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class MultilineAttribute : Attribute { }

    public class Object
    {
        internal bool _destroyed;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed;
            bool bNull = b is null || b._destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            GameObject copy = Cloner.Clone(source);
            if (original is Component oc) return (T)(Object)copy.GetComponent(oc.GetType());
            return (T)(Object)copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj is object) EngineLoop.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
            if (go != null) go.transform.root.gameObject._keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _keepOnLoad;
        Transform _transform;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = Array.Exists(components, t => t == typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
            _transform = (Transform)Activator.CreateInstance(transformType);
            _transform._gameObject = this;
            _components.Add(_transform);
            EngineLoop.Register(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, Type transformType, bool register)
        {
            this.name = name;
            _transform = (Transform)Activator.CreateInstance(transformType);
            _transform._gameObject = this;
            _components.Add(_transform);
            if (register) EngineLoop.Register(this);
        }

        public Transform transform { get { return _transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || _destroyed) return false;
                return _transform.parent == null || _transform.parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was != now) EngineLoop.ActivationChanged(this, now);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
                if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in _components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            foreach (GameObject go in Walk())
                foreach (Component c in go._components)
                    if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            foreach (GameObject go in Walk())
                foreach (Component c in go._components)
                    if (c is T t) list.Add(t);
            return list.ToArray();
        }

        /// <summary>
        /// This object, then its children depth-first; inactive objects (and what is under them) are
        /// skipped, as the engine does.
        /// </summary>
        IEnumerable<GameObject> Walk()
        {
            if (!activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in _transform._children.ToArray())
                foreach (GameObject go in child.gameObject.Walk())
                    yield return go;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.Objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }

        public Transform transform { get { return _gameObject.transform; } }

        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        Vector3 _localEuler;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value); } }

        public Transform root { get { return _parent == null ? this : _parent.root; } }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        /// <summary>
        /// Unity's worldPositionStays also keeps world rotation and scale, but this stub keeps only
        /// world position.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (_parent != null) _parent._children.Remove(this);
            _parent = newParent;
            if (newParent != null) newParent._children.Add(this);
            if (worldPositionStays) position = world;
            bool now = gameObject.activeInHierarchy;
            if (was != now) EngineLoop.ActivationChanged(gameObject, now);
        }

        /// <summary>
        /// Unity's position applies the parent's rotation and scale to localPosition, but this stub
        /// only adds the parent's position. A child at local (1, 0, 0) under a parent at (5, 0, 0)
        /// turned 90° about y sits at (6, 0, 0) here rather than (5, 0, -1).
        /// </summary>
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Vector3 localEulerAngles
        {
            get { return new Vector3(Normalize(_localEuler.x), Normalize(_localEuler.y), Normalize(_localEuler.z)); }
            set { _localEuler = value; }
        }

        /// <summary>
        /// Unity composes rotations as quaternions, but this stub adds parent and local angles per
        /// axis and wraps each into [0, 360). So (0, 350, 0) under a parent at (0, 20, 0) reads (0,
        /// 10, 0).
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                Vector3 e = _parent == null ? _localEuler : _parent.eulerAngles + _localEuler;
                return new Vector3(Normalize(e.x), Normalize(e.y), Normalize(e.z));
            }
            set { _localEuler = _parent == null ? value : value - _parent.eulerAngles; }
        }

        /// <summary>The product of the scales up the chain.</summary>
        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = _parent == null ? Vector3.one : _parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public void Rotate(Vector3 eulers) { _localEuler += eulers; }

        /// <summary>
        /// Unity's Translate moves along the object's own axes by default, but this stub adds
        /// straight to localPosition and ignores rotation.
        /// </summary>
        public void Translate(Vector3 translation) { localPosition += translation; }

        static float Normalize(float angle)
        {
            float a = angle % 360f;
            if (a < 0) a += 360f;
            return a;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Unity's enabled setter sends OnEnable and OnDisable, but here it is a bare field that
        /// sends neither.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }

        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this); }

        public void Invoke(string methodName, float time) { EngineLoop.Invoke(this, methodName, time); }

        public static void print(object message) { Debug.Log(message); }

        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Finds a message method by name from the most-derived class up, private ones included, as the
        /// engine does: a subclass's private Start hides the base's.
        /// </summary>
        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (_messages.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethod)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            _messages[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a message method if the script has one; an IEnumerator result runs as a coroutine.</summary>
        internal bool SendMessageIfFound(string name, params object[] args)
        {
            MethodInfo m = FindMessage(GetType(), name);
            if (m == null || m.GetParameters().Length != args.Length) return false;
            object result;
            try
            {
                result = m.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return true;
            }
            if (result is IEnumerator routine) StartCoroutine(routine);
            return true;
        }
    }
}
