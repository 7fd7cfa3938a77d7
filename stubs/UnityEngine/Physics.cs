// Stand-in for the engine's physics, plainly: colliders are world boxes; each frame overlapping
// pairs where one is a trigger get OnTriggerEnter once and OnTriggerExit when they part, two solid
// colliders with a Rigidbody get OnCollisionEnter, except on layers the project sets apart; Linecast
// tests the boxes. No solver.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t._parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        /// <summary>
        /// Collider types that do not override this get a fixed unit box here, while Unity's
        /// colliders test their real shape.
        /// </summary>
        protected virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }

        /// <summary>The world box around the collider's local box, as placed, turned and scaled by its transform.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox;
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = local.center + Vector3.Scale(local.extents,
                        new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    Vector3 w = m.MultiplyPoint3x4(corner);
                    min = Vector3.Min(min, w);
                    max = Vector3.Max(max, w);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal bool Live { get { return !_destroyed && m_Enabled && _gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] internal Vector3 m_Center;
        [SerializeField] internal Vector3 m_Size = Vector3.one;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        protected override Bounds LocalBox { get { return new Bounds(m_Center, m_Size); } }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] internal Vector3 m_Center;
        [SerializeField] internal float m_Radius = 0.5f;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        /// <summary>
        /// A sphere is handled as the cube around it. Rotating the sphere therefore widens the
        /// world box built from that cube's corners, unlike Unity, whose sphere bounds do not grow
        /// with rotation.
        /// </summary>
        protected override Bounds LocalBox { get { return new Bounds(m_Center, Vector3.one * m_Radius * 2); } }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// This is a plain field, and nothing here moves a body by its velocity or by gravity,
        /// unlike Unity's Rigidbody.
        /// </summary>
        public Vector3 velocity;
    }

    /// <summary>No navigation mesh is baked here: an agent has no path and wants no velocity.</summary>
    public class NavMeshAgent : Behaviour
    {
        public Vector3 desiredVelocity { get { return Vector3.zero; } }
        public bool hasPath { get { return false; } }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct LayerMask
    {
        static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

        /// <summary>The built-in layers by name; a name the project settings would add is not known here (-1).</summary>
        public static int NameToLayer(string name) { return System.Array.IndexOf(_names, name); }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<long> _touching = new HashSet<long>();
        static readonly HashSet<int> _apart = new HashSet<int>();

        /// <summary>The project's layer collision matrix: colliders on two layers set apart never touch.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2) { _apart.Add(System.Math.Min(layer1, layer2) * 32 + System.Math.Max(layer1, layer2)); }

        internal static void Reset() { _touching.Clear(); gravity = new Vector3(0, -9.81f, 0); }

        static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        internal static void Tick(List<Component> components)
        {
            List<Collider> live = new List<Collider>();
            foreach (Component c in components) if (c is Collider && ((Collider)c).Live) live.Add((Collider)c);
            HashSet<long> now = new HashSet<long>();
            List<KeyValuePair<Collider, Collider>> parted = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // Colliders of one object, or of one rigidbody's parts, never touch each other.
                    if (a._gameObject == b._gameObject || (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody)) continue;
                    if (_apart.Contains(System.Math.Min(a._gameObject.layer, b._gameObject.layer) * 32 + System.Math.Max(a._gameObject.layer, b._gameObject.layer))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    // A trigger pair counts here even when neither collider has a Rigidbody, while
                    // Unity sends trigger messages only when at least one side has one.
                    if (!trigger && a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    long key = Key(a, b);
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    now.Add(key);
                    if (_touching.Contains(key)) continue;
                    // Only OnTriggerEnter, OnTriggerExit and OnCollisionEnter are sent.
                    // OnTriggerStay, OnCollisionStay and OnCollisionExit never arrive, though
                    // Unity sends all of them.
                    if (trigger)
                    {
                        a._gameObject.SendMessage("OnTriggerEnter", b);
                        b._gameObject.SendMessage("OnTriggerEnter", a);
                    }
                    else
                    {
                        a._gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b });
                        b._gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a });
                    }
                }
            foreach (long key in _touching)
            {
                if (now.Contains(key)) continue;
                Collider a = null, b = null;
                foreach (Collider c in live)
                {
                    if ((c.GetInstanceID() == (int)(key >> 32))) a = c;
                    if ((c.GetInstanceID() == (int)(uint)key)) b = c;
                }
                if (a != null && b != null && (a.isTrigger || b.isTrigger)) parted.Add(new KeyValuePair<Collider, Collider>(a, b));
            }
            _touching.Clear();
            _touching.UnionWith(now);
            foreach (KeyValuePair<Collider, Collider> p in parted)
            {
                p.Key._gameObject.SendMessage("OnTriggerExit", p.Value);
                p.Value._gameObject.SendMessage("OnTriggerExit", p.Key);
            }
        }

        public static bool Linecast(Vector3 start, Vector3 end) { RaycastHit hit; return Linecast(start, end, out hit, DefaultRaycastLayers); }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) { RaycastHit hit; return Linecast(start, end, out hit, layerMask); }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit) { return Linecast(start, end, out hit, DefaultRaycastLayers); }

        /// <summary>The nearest collider box that the segment from start to end passes through.</summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask)
        {
            hit = new RaycastHit();
            float best = float.MaxValue;
            foreach (Object o in Engine.FindAll(typeof(Collider)))
            {
                Collider c = (Collider)o;
                float enter;
                if (!c.m_Enabled || (layerMask & (1 << c._gameObject.layer)) == 0) continue;
                // Each collider is hit as its world box, so a sphere or a turned box can be struck
                // at a box corner that Unity's true shape would not reach.
                if (!c.bounds.SegmentHit(start, end, out enter) || enter >= best) continue;
                best = enter;
                hit = new RaycastHit { collider = c, point = Vector3.Lerp(start, end, enter), distance = (end - start).magnitude * enter };
            }
            return hit.collider != null;
        }
    }
}
