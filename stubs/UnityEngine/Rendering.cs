// Stand-in for the engine's rendering: property holders, no pixels drawn. Renderer (an instance
// material on first read of .material), Material, Shader, textures, meshes, Camera with real
// perspective and orthographic projections, RenderSettings, and editor-only Gizmos that do nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal Material[] m_Materials = new Material[0];
        bool _instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        /// <summary>
        /// Center and size come from the transform alone, with the mesh and rotation ignored, while
        /// Unity's renderer bounds enclose the drawn mesh.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        /// <summary>Reading material makes this renderer's own copy first, as the engine does.</summary>
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; _instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return m_Materials; }
            set { m_Materials = value; _instanced = true; }
        }

        void Instance()
        {
            if (_instanced) return;
            _instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Shader : Object
    {
        public static int globalMaximumLOD = int.MaxValue;
        /// <summary>
        /// Any name gives a new shader, unlike Unity, which returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public int width = 1, height = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture { }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        [SerializeField] internal Texture m_MainTexture;
        [SerializeField] internal Vector2 m_Offset;
        [SerializeField] internal Vector2 m_Scale = Vector2.one;
        [SerializeField] internal Color m_Color = Color.white;

        Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source) { name = source.name; CopyPropertiesFromMaterial(source); }

        public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
        public Vector2 mainTextureOffset { get { return m_Offset; } set { m_Offset = value; } }
        public Vector2 mainTextureScale { get { return m_Scale; } set { m_Scale = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        public void CopyPropertiesFromMaterial(Material m)
        {
            shader = m.shader;
            m_MainTexture = m.m_MainTexture; m_Offset = m.m_Offset; m_Scale = m.m_Scale; m_Color = m.m_Color;
            _properties.Clear();
            foreach (KeyValuePair<string, object> p in m._properties) _properties[p.Key] = p.Value;
        }

        /// <summary>
        /// _MainTex and _Color are reported for every material whatever its shader, and other names
        /// only after a Set call. Unity answers from the properties its shader declares.
        /// </summary>
        public bool HasProperty(string name) { return name == "_MainTex" || name == "_Color" || _properties.ContainsKey(name); }
        object Get(string name) { object v; return _properties.TryGetValue(name, out v) ? v : null; }
        public void SetColor(string name, Color c) { if (name == "_Color") m_Color = c; else _properties[name] = c; }
        public void SetFloat(string name, float f) { _properties[name] = f; }
        public void SetVector(string name, Vector4 v) { _properties[name] = v; }
        public void SetTexture(string name, Texture t) { if (name == "_MainTex") m_MainTexture = t; else _properties[name] = t; }
        public Texture GetTexture(string name) { return name == "_MainTex" ? m_MainTexture : Get(name) as Texture; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
    }

    public class MeshFilter : Component
    {
        [SerializeField] internal Mesh m_Mesh;
        bool _instanced;

        /// <summary>Reading mesh makes this filter's own copy first, as the engine does.</summary>
        public Mesh mesh
        {
            get
            {
                if (!_instanced && m_Mesh != null)
                {
                    m_Mesh = new Mesh { name = m_Mesh.name, vertices = (Vector3[])m_Mesh.vertices.Clone(), colors = (Color[])m_Mesh.colors.Clone() };
                }
                _instanced = true;
                return m_Mesh;
            }
            set { m_Mesh = value; _instanced = true; }
        }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;
        public float depth;

        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
        /// <summary>
        /// The value is recomputed from the screen size on each read and cannot be set, unlike
        /// Unity's camera aspect, which a script may assign.
        /// </summary>
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindAll(typeof(Camera)))
                    if (((Camera)o).enabled && ((Camera)o).gameObject.tag == "MainCamera") return (Camera)o;
                return null;
            }
        }
        public static Camera mainCamera { get { return main; } }

        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
                return Matrix4x4.Scale(new Vector3(1, 1, -1)) * m;
            }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                float w = orthographicSize * aspect;
                return Matrix4x4.Ortho(-w, w, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
            }
        }

        // Half extents of the view at depth z in camera space.
        Vector2 HalfView(float z)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * z;
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            Vector2 half = HalfView(local.z);
            if (Mathf.Abs(half.y) < 1e-8f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + local.x / (2f * half.x), 0.5f + local.y / (2f * half.y), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector2 half = HalfView(v.z);
            Vector3 local = new Vector3((v.x - 0.5f) * 2f * half.x, (v.y - 0.5f) * 2f * half.y, v.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
        }

    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f);
        public static Material skybox;
    }

    /// <summary>Editor-only drawing: nothing is drawn in the player.</summary>
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
