// Stand-in for the engine's object model: Object (a destroyed object equals null), GameObject,
// Component, Behaviour, MonoBehaviour (coroutines, messages), Transform, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        [SerializeField] internal string m_Name;
        internal int _id = ++_nextId;
        internal bool _destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public int GetInstanceID() { return _id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : ReferenceEquals(o, null) && _destroyed; }
        public override int GetHashCode() { return _id; }
        /// <summary>
        /// This uses the short type name, giving for example "Cube (GameObject)". Unity uses the
        /// full type name, as in "Cube (UnityEngine.GameObject)", so text compared against ToString
        /// differs between the two.
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, null); }
        public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DestroyObject(Object obj) { Engine.Destroy(obj, 0); }
        public static void DestroyObject(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj) { Engine.Keep(obj); }
        public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type) { return Engine.FindAll(type); }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Engine.Invoke(so, "Awake", null, false);
            Engine.Invoke(so, "OnEnable", null, false);
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        [SerializeField] internal bool m_Active = true;
        [SerializeField] public int layer;
        [SerializeField] public string tag = "Untagged";
        internal bool _keep;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool register)
        {
            m_Name = name;
            if (register)
            {
                Transform t = new Transform();
                t._gameObject = this;
                _components.Add(t);
                Engine.Register(this);
            }
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)_components[0]; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t._parent)
                    if (!t._gameObject.m_Active) return false;
                return true;
            }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            List<Behaviour> before = Engine.EnabledBehaviours(this);
            m_Active = value;
            Engine.ActivationChanged(this, before);
        }

        public void SetActiveRecursively(bool value)
        {
            List<Behaviour> before = Engine.EnabledBehaviours(this);
            foreach (Transform t in transform.GetComponentsInChildren<Transform>(true)) t._gameObject.m_Active = value;
            Engine.ActivationChanged(this, before);
        }


        public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components) if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type)
        {
            foreach (Component c in _components) if (!c._destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public Component[] GetComponents(Type type) { return Transform.Typed(type, transform.Collect(type, false, false)); }
        public T[] GetComponents<T>() { return Transform.Typed<T>(transform.Collect(typeof(T), false, false)); }
        public Component GetComponentInChildren(Type type) { List<Component> a = transform.Collect(type, true, false); return a.Count > 0 ? a[0] : null; }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return Transform.Typed(type, transform.Collect(type, true, includeInactive)); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Transform.Typed<T>(transform.Collect(typeof(T), true, includeInactive)); }

        public void SendMessage(string method) { Engine.Send(this, method, null, false); }
        public void SendMessage(string method, object value) { Engine.Send(this, method, value, true); }
        /// <summary>
        /// The options argument is ignored here and in the overloads below, so RequireReceiver and
        /// DontRequireReceiver act alike. In Unity, RequireReceiver logs an error when no method
        /// receives the message, and DontRequireReceiver suppresses it.
        /// </summary>
        public void SendMessage(string method, object value, SendMessageOptions o) { Engine.Send(this, method, value, true); }
        public void SendMessage(string method, SendMessageOptions o) { Engine.Send(this, method, null, false); }
        public void BroadcastMessage(string method) { foreach (Transform t in transform.GetComponentsInChildren<Transform>()) Engine.Send(t._gameObject, method, null, false); }
        public void BroadcastMessage(string method, object value) { foreach (Transform t in transform.GetComponentsInChildren<Transform>()) Engine.Send(t._gameObject, method, value, true); }
        public void BroadcastMessage(string method, object value, SendMessageOptions o) { BroadcastMessage(method, value); }

        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public static GameObject Find(string path)
        {
            foreach (GameObject go in Engine.Roots())
            {
                if (!go.activeInHierarchy) continue;
                if (go.name == path) return go;
                int slash = path.IndexOf('/');
                if (slash > 0 && go.name == path.Substring(0, slash))
                {
                    Transform t = go.transform.Find(path.Substring(slash + 1));
                    if (t != null) return t.gameObject;
                }
            }
            foreach (GameObject go in Engine.AllObjects())
                if (go.activeInHierarchy && go.name == path) return go;
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject == null ? null : _gameObject.transform; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
        public Component[] GetComponents(Type type) { return _gameObject.GetComponents(type); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type) { return _gameObject.GetComponentInChildren(type); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type type) { return _gameObject.GetComponentsInChildren(type); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return _gameObject.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string method) { _gameObject.SendMessage(method); }
        public void SendMessage(string method, object value) { _gameObject.SendMessage(method, value); }
        public void SendMessage(string method, object value, SendMessageOptions o) { _gameObject.SendMessage(method, value); }
        public void BroadcastMessage(string method) { _gameObject.BroadcastMessage(method); }
        public void BroadcastMessage(string method, object value) { _gameObject.BroadcastMessage(method, value); }

        public Collider collider { get { return _gameObject.collider; } }
        public Renderer renderer { get { return _gameObject.renderer; } }
        public Camera camera { get { return _gameObject.camera; } }
        public Animation animation { get { return _gameObject.animation; } }
        public AudioSource audio { get { return _gameObject.audio; } }
        public Rigidbody rigidbody { get { return _gameObject.rigidbody; } }
        public NetworkView networkView { get { return _gameObject.networkView; } }
        public ParticleSystem particleSystem { get { return _gameObject.particleSystem; } }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        internal bool _awoken, _started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (_awoken && _gameObject != null && _gameObject.activeInHierarchy)
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }
        public Coroutine StartCoroutine(string method, object value)
        {
            IEnumerator e = Engine.Invoke(this, method, value, value != null) as IEnumerator;
            return e == null ? null : Engine.StartCoroutine(this, e, method);
        }
        public void StopCoroutine(string method) { Engine.StopCoroutines(this, c => c._method == method); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c._stack.Count > 0 && c._stack.ToArray()[c._stack.Count - 1] == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }


    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal MonoBehaviour _owner;
        internal string _method;
        internal bool _done;
        internal float _resumeAt;
        internal Coroutine _waitFor;
        internal int _frame = -1;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return _parent == null ? m : _parent.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position
        {
            get { return _parent == null ? m_LocalPosition : _parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition); }
            set { m_LocalPosition = _parent == null ? value : _parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? m_LocalRotation : _parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            // Multiplying the scales per axis ignores the rotations of this transform and its
            // parents. Unity derives lossyScale from the world matrix, so under a rotated parent
            // with non-uniform scale the two give different values, and SetParent below inherits
            // that difference.
            get { return _parent == null ? m_LocalScale : Vector3.Scale(_parent.lossyScale, m_LocalScale); }
        }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (_parent != null) _parent._children.Remove(this);
            _parent = p;
            if (p != null) p._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }
        static float Div(float a, float b) { return Math.Abs(b) < 1e-8f ? a : a / b; }

        public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
        public Transform GetChild(int i) { return _children[i]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(_children).GetEnumerator(); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t._children) if (!c._destroyed && c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void Translate(Vector3 d) { Translate(d, Space.Self); }
        public void Translate(Vector3 d, Space space) { position += space == Space.Self ? TransformDirection(d) : d; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(Vector3 euler, Space space)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (space == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space space)
        {
            if (space == Space.Self) m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 target) { LookAt(target, Vector3.up); }
        public void LookAt(Vector3 target, Vector3 up)
        {
            Vector3 d = target - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, up);
        }

        // Depth first, this transform first, as the engine lists components in children.
        internal List<Component> Collect(Type type, bool children, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(type, children, includeInactive, found);
            return found;
        }

        // An array of the asked type, so that "as T[]" works on the result as on the engine.
        internal static Component[] Typed(Type type, List<Component> found)
        {
            if (!typeof(Component).IsAssignableFrom(type)) return found.ToArray();
            Component[] result = (Component[])Array.CreateInstance(type, found.Count);
            found.CopyTo(result);
            return result;
        }

        internal static T[] Typed<T>(List<Component> found)
        {
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++) result[i] = (T)(object)found[i];
            return result;
        }

        void Collect(Type type, bool children, bool includeInactive, List<Component> found)
        {
            if (_destroyed || (children && !includeInactive && !_gameObject.activeInHierarchy)) return;
            foreach (Component c in _gameObject._components) if (!c._destroyed && type.IsInstanceOfType(c)) found.Add(c);
            if (children) foreach (Transform t in _children) t.Collect(type, true, includeInactive, found);
        }
    }

    public enum Space { World, Self }
}
