// Stand-in for the engine's player loop: the live objects, message methods found by name, frames
// (Start, physics, Update, coroutines, LateUpdate, OnGUI, destroy, level load), Instantiate
// and the scene builders that the host registers in place of scene files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Component> _components = new List<Component>();
        static readonly List<Component> _pendingWake = new List<Component>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly List<string> _sceneOrder = new List<string>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        static int _defer;
        static string _pendingLevel;
        static bool _pendingAdditive;

        /// <summary>Errors logged by the engine for exceptions thrown inside message methods.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static int LoadedLevel { get; private set; }
        public static string LoadedLevelName { get; private set; }
        internal static bool IsLoadingLevel { get { return _pendingLevel != null; } }

        /// <summary>Forgets every object (each now equals null), scene builder and engine state, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects) go._destroyed = true;
            foreach (Component c in _components) c._destroyed = true;
            _objects.Clear(); _components.Clear(); _pendingWake.Clear(); _coroutines.Clear();
            _destroyQueue.Clear(); _scenes.Clear(); _sceneOrder.Clear(); Errors.Clear();
            _defer = 0; _pendingLevel = null; QuitRequested = false; LoadedLevel = 0; LoadedLevelName = null;
            Time.Reset(); Input.Reset(); GUILayout.Pressed = null; Physics.Reset(); PlayerPrefs.Reset(); SystemInfo.Reset();
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!_scenes.ContainsKey(name)) _sceneOrder.Add(name);
            _scenes[name] = build;
        }


        /// <summary>Builds a scene now: objects made by the builder wake (Awake, OnEnable) once it is whole.</summary>
        public static void LoadScene(string name, bool additive)
        {
            if (!additive)
            {
                foreach (GameObject go in Roots())
                    if (!go._keep) DestroyNow(go);
            }
            Action build;
            // An unknown name throws here, after a non-additive load has already destroyed the old
            // objects; Unity instead logs an error and loads nothing.
            if (!_scenes.TryGetValue(name, out build)) throw new ArgumentException("Level '" + name + "' has no scene builder");
            Batch(build);
            LoadedLevel = _sceneOrder.IndexOf(name);
            LoadedLevelName = name;
            foreach (Component c in _components.ToArray())
                if (c is MonoBehaviour && !c._destroyed && c._gameObject.activeInHierarchy) Call(c, "OnLevelWasLoaded", LoadedLevel);
        }

        internal static void RequestLoad(string name, bool additive)
        {
            _pendingLevel = name;
            _pendingAdditive = additive;
        }

        /// <summary>Runs build with waking deferred, as a scene's objects get their fields before Awake.</summary>
        public static void Batch(Action build)
        {
            _defer++;
            try { build(); }
            finally { _defer--; }
            if (_defer == 0) WakePending();
        }

        /// <summary>Makes a prefab: a hierarchy that lives outside the scene until it is instantiated.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            GameObject root = null;
            _defer++;
            try { root = build(); }
            finally { _defer--; }
            foreach (Transform t in root.transform.GetComponentsInChildren<Transform>(true))
            {
                _objects.Remove(t._gameObject);
                foreach (Component c in t._gameObject._components) { _components.Remove(c); _pendingWake.Remove(c); }
            }
            if (_defer == 0) WakePending();
            return root;
        }

        static void WakePending()
        {
            while (_pendingWake.Count > 0)
            {
                Component c = _pendingWake[0];
                _pendingWake.RemoveAt(0);
                if (!c._destroyed) Wake(c);
            }
        }

        internal static void Register(GameObject go) { _objects.Add(go); }

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = go;
            go._components.Add(c);
            _components.Add(c);
            if (_defer > 0) _pendingWake.Add(c);
            else Wake(c);
            return c;
        }

        static void Wake(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b._awoken || !c._gameObject.activeInHierarchy || !_components.Contains(c)) return;
            b._awoken = true;
            Call(b, "Awake");
            if (b.m_Enabled && !b._destroyed && b._gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static List<Behaviour> EnabledBehaviours(GameObject go)
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (Behaviour b in go.transform.Collect(typeof(Behaviour), true, true))
                if (b._awoken && b.m_Enabled && b._gameObject.activeInHierarchy) list.Add(b);
            return list;
        }

        internal static void ActivationChanged(GameObject go, List<Behaviour> before)
        {
            if (!_objects.Contains(go)) return;
            foreach (Behaviour b in go.transform.Collect(typeof(Behaviour), true, true))
            {
                if (b._destroyed) continue;
                if (b._gameObject.activeInHierarchy)
                {
                    if (!b._awoken) { if (_defer == 0) Wake(b); }
                    else if (b.m_Enabled && !before.Contains(b)) Call(b, "OnEnable");
                }
                else if (before.Contains(b))
                {
                    Call(b, "OnDisable");
                    if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, co => true);
                }
            }
        }

        internal static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject go in _objects.ToArray())
                if (!go._destroyed && go.transform._parent == null) yield return go;
        }

        internal static IEnumerable<GameObject> AllObjects() { return _objects.ToArray(); }

        internal static Object[] FindAll(Type type)
        {
            List<Object> found = new List<Object>();
            if (type == typeof(GameObject) || type == typeof(Object))
                foreach (GameObject go in _objects) if (!go._destroyed && go.activeInHierarchy) found.Add(go);
            foreach (Component c in _components)
                if (!c._destroyed && type.IsInstanceOfType(c) && c._gameObject.activeInHierarchy) found.Add(c);
            Object[] result = type.IsSubclassOf(typeof(Object)) || type == typeof(Object)
                ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
            found.CopyTo(result);
            return result;
        }

        internal static void Keep(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj)._gameObject : null);
            if (go != null) go.transform.root._gameObject._keep = true;
        }

        // ---- messages ----

        static MethodInfo Find(Type type, string name, bool withArg)
        {
            string key = type.FullName + ":" + name + ":" + withArg;
            MethodInfo found;
            if (_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 1 && withArg) { found = m; break; }
                    if (n == 0 && found == null) found = m;
                }
                if (found != null && (found.GetParameters().Length == 1 || !withArg)) break;
            }
            _methods[key] = found;
            return found;
        }

        internal static bool HasMethod(Component c, string name) { return Find(c.GetType(), name, false) != null; }

        /// <summary>Calls a message method by name, private ones too; an exception is logged, as the engine does.</summary>
        public static object Invoke(object c, string name, object value, bool withArg)
        {
            MethodInfo m = Find(c.GetType(), name, withArg);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>An RPC arriving on go: each behaviour's method of that name that takes these arguments.</summary>
        internal static void SendWith(GameObject go, string name, object[] args)
        {
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour && !c._destroyed) InvokeWith(c, name, args);
        }

        static void InvokeWith(Component c, string name, object[] args)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.GetParameters().Length != args.Length) continue;
                    try { m.Invoke(c, args); }
                    catch (TargetInvocationException e) { LogException(e.InnerException); }
                    return;
                }
        }

        public static void LogException(Exception e)
        {
            Errors.Add(e.ToString());
            Debug.LogError(e.ToString());
        }

        internal static void Call(Component c, string name) { Invoke(c, name, null, false); }
        internal static void Call(Component c, string name, object value) { Invoke(c, name, value, true); }

        internal static void Send(GameObject go, string method, object value, bool withArg)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (Component c in go._components.ToArray())
                if (c is MonoBehaviour && !c._destroyed) Invoke(c, method, value, withArg);
        }

        static void Broadcast(string name)
        {
            foreach (Component c in _components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b._destroyed || !b._started || !b.m_Enabled || !b._gameObject.activeInHierarchy) continue;
                if (HasMethod(b, name)) Call(b, name);
            }
        }

        /// <summary>Sends a message to every live behaviour, as the engine sends OnApplicationPause and OnApplicationQuit.</summary>
        public static void SendToAll(string name, object value, bool withArg)
        {
            foreach (Component c in _components.ToArray())
                if (c is MonoBehaviour && !c._destroyed && c._gameObject.activeInHierarchy) Invoke(c, name, value, withArg);
        }

        /// <summary>The application quits: OnApplicationQuit, then every object is destroyed (OnDisable, OnDestroy).</summary>
        public static void Shutdown()
        {
            SendToAll("OnApplicationQuit", null, false);
            foreach (GameObject go in Roots()) DestroyNow(go);
        }

        // ---- frames ----

        public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Step(); }

        public static void Step()
        {
            Time.Advance();
            RunStarts();
            Physics.Tick(_components);
            Broadcast("Update");
            RunCoroutines();
            Broadcast("LateUpdate");
            // OnGUI runs once per frame here, after LateUpdate, while Unity calls it at least
            // twice per frame (a layout and a repaint event) and again for each input event.
            Broadcast("OnGUI");
            GUILayout.Pressed = null;
            RunDestroys();
            if (_pendingLevel != null)
            {
                string level = _pendingLevel;
                _pendingLevel = null;
                LoadScene(level, _pendingAdditive);
            }
            Input.EndFrame();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (Component c in _components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b == null || b._started || !b._awoken || b._destroyed || !b.m_Enabled || !b._gameObject.activeInHierarchy) continue;
                    b._started = true;
                    any = true;
                    IEnumerator routine = Invoke(b, "Start", null, false) as IEnumerator;
                    if (routine != null) StartCoroutine(b, routine, null);
                }
                if (!any) break;
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            Coroutine co = new Coroutine { _owner = owner, _method = method };
            co._stack.Push(routine);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in _coroutines.ToArray())
                if (co._owner == (object)owner && which(co)) { co._done = true; _coroutines.Remove(co); }
        }

        static void Advance(Coroutine co)
        {
            co._frame = Time.frameCount;
            co._waitFor = null;
            while (co._stack.Count > 0 && !co._done)
            {
                IEnumerator top = co._stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); break; }
                if (!moved) { co._stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { co._stack.Push((IEnumerator)y); continue; }
                if (y is WaitForSeconds) co._resumeAt = Time.time + ((WaitForSeconds)y)._seconds;
                else if (y is Coroutine) co._waitFor = (Coroutine)y;
                // Any other yielded value, including null, WaitForEndOfFrame, WaitForFixedUpdate
                // and an AsyncOperation, resumes on a later frame in RunCoroutines. Unity resumes
                // WaitForEndOfFrame at the end of the same frame, WaitForFixedUpdate after a
                // physics step, and an AsyncOperation only once it is done.
                return;
            }
            co._done = true;
            _coroutines.Remove(co);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._done) continue;
                MonoBehaviour b = co._owner;
                if (b._destroyed || !b._gameObject.activeInHierarchy) { co._done = true; _coroutines.Remove(co); continue; }
                if (co._frame == Time.frameCount || co._resumeAt > Time.time) continue;
                if (co._waitFor != null && !co._waitFor._done) continue;
                Advance(co);
            }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            _destroyQueue.Add(new KeyValuePair<Object, float>(obj, t > 0 ? Time.time + t : -1));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> e in _destroyQueue.ToArray())
            {
                if (e.Value > Time.time) continue;
                _destroyQueue.Remove(e);
                DestroyNow(e.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform._children.ToArray()) DestroyNow(child._gameObject);
                foreach (Component c in go._components.ToArray()) DestroyComponent(c);
                if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
                go._destroyed = true;
                _objects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                // Destroying a Transform silently does nothing in this stub; Unity also refuses,
                // but it logs an error that says to destroy the GameObject instead.
                if (comp is Transform) return;
                DestroyComponent(comp);
                comp._gameObject._components.Remove(comp);
                return;
            }
            obj._destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c._destroyed) return;
            Behaviour b = c as Behaviour;
            if (b != null && b._awoken)
            {
                if (b.m_Enabled && b._gameObject.activeInHierarchy) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            c._destroyed = true;
            _components.Remove(c);
            _pendingWake.Remove(c);
            _coroutines.RemoveAll(co => co._owner == (object)c);
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original)._gameObject : null);
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.m_Name = original.name + "(Clone)";
                return copy;
            }
            GameObject root = CloneObjects(source, null, map);
            root.m_Name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            Transform rt = root.transform;
            rt.m_LocalPosition = position.HasValue ? position.Value : source.transform.position;
            rt.m_LocalRotation = rotation.HasValue ? rotation.Value : source.transform.rotation;
            rt.m_LocalScale = source.transform.lossyScale;
            Batch(() => { });
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneObjects(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name, false);
            map[src] = go;
            go.m_Active = src.m_Active;
            go.layer = src.layer;
            go.tag = src.tag;
            _objects.Add(go);
            foreach (Component c in src._components)
            {
                if (c._destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = go;
                go._components.Add(copy);
                _components.Add(copy);
                _pendingWake.Add(copy);
                map[c] = copy;
            }
            Transform t = go.transform;
            t._parent = parent;
            if (parent != null) parent._children.Add(t);
            foreach (Transform child in src.transform._children)
                if (!child._destroyed) CloneObjects(child._gameObject, t, map);
            return go;
        }

        // Serialized fields only (public or [SerializeField], not [NonSerialized]), as the engine copies.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object value;
                    if (TryCloneValue(f.FieldType, f.GetValue(from), map, out value)) f.SetValue(to, value);
                }
            }
        }

        static bool TryCloneValue(Type type, object value, Dictionary<object, object> map, out object result)
        {
            result = value;
            // A null field stays null in the copy; for a field of a plain serializable class,
            // Unity's serializer does not keep null and creates a fresh instance instead.
            if (value == null) return Serializable(type);
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            object mapped;
            if (value is Object) { if (map.TryGetValue(value, out mapped)) result = mapped; return true; }
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                if (!Serializable(et)) return false;
                Array src = (Array)value;
                Array dst = Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object v;
                    TryCloneValue(et, src.GetValue(i), map, out v);
                    dst.SetValue(v, i);
                }
                result = dst;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                if (!Serializable(et)) return false;
                IList dst = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)value)
                {
                    object v;
                    TryCloneValue(et, e, map, out v);
                    dst.Add(v);
                }
                result = dst;
                return true;
            }
            if (!Serializable(type)) return false;
            if (type.IsValueType && type.Namespace == "UnityEngine") return true;
            // The map makes every field that referred to one plain serializable object share one
            // copy, and it also handles cycles; Unity's serializer stores such objects inline, so
            // each field would get its own separate copy.
            if (map.TryGetValue(value, out mapped)) { result = mapped; return true; }
            object copy = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
            map[value] = copy;
            CopyFields(value, copy, map);
            result = copy;
            return true;
        }

        static bool Serializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            // Nested collections such as int[][] or List<List<int>> pass this test and get copied,
            // while Unity's serializer skips them.
            if (type.IsArray) return type.GetArrayRank() == 1 && Serializable(type.GetElementType());
            if (type.IsGenericType) return type.GetGenericTypeDefinition() == typeof(List<>) && Serializable(type.GetGenericArguments()[0]);
            if (type.IsValueType && type.Namespace == "UnityEngine") return true;
            return (type.Attributes & TypeAttributes.Serializable) != 0 && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type) && !type.IsInterface;
        }
    }
}
