// Stand-in for UnityEngine (Unity's engine): cameras (a perspective or orthographic projection computed from the
// transform, field of view and screen size), meshes, renderers, materials, shaders and fog settings.
// Nothing is drawn; each holds its state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();
        public float fieldOfView = 60f, nearClipPlane = 0.3f, orthographicSize = 5f;
        public bool orthographic;
        public float[] layerCullDistances = new float[32];
        float setAspect = -1f;

        public Camera() { all.Add(this); }

        public float fov { get => fieldOfView; set => fieldOfView = value; }
        public float aspect { get => setAspect > 0f ? setAspect : (float)Screen.width / Screen.height; set => setAspect = value; }

        public static Camera mainCamera => main;
        /// <summary>
        /// Unity returns the first enabled camera tagged "MainCamera", or null if there is none.
        /// This stub instead matches the object name "MainCamera" or "Main Camera" and, failing
        /// that, falls back to the first active camera.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in all)
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.name == "MainCamera" || c.name == "Main Camera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        float HalfHeight(float depth) => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(p.z), w = h * aspect;
            return new Vector3(0.5f + p.x / (2f * w), 0.5f + p.y / (2f * h), p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z), w = h * aspect;
            return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2f * w, (v.y - 0.5f) * 2f * h, v.z);
        }
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(new Vector3(p.x / Screen.width, p.y / Screen.height, 0f));
    }

    public static class RenderSettings
    {
        public static float fogDensity, fogStartDistance, fogEndDistance;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        Shader() { }
        /// <summary>
        /// Here every name yields a shader, created and cached on first request, whereas Unity's
        /// Shader.Find returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            lock (shaders)
            {
                if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        public Shader shader;
        public Color color = Color.white;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; color = source.color;
            floats = new Dictionary<string, float>(source.floats);
            name = source.name;
        }
        public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
        internal override Object Duplicate() => new Material(this);
    }

    // Arrays are copied out as Unity does; setting checks sizes and indices as Unity does and logs what it rejects.
    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        int[] tris = new int[0];
        Vector2[] uvs = new Vector2[0];
        Color32[] cols = new Color32[0];

        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = value ?? new Vector3[0]; }
        public int[] triangles
        {
            get => (int[])tris.Clone();
            set
            {
                value = value ?? new int[0];
                foreach (int i in value)
                    if (i < 0 || i >= verts.Length) { Debug.LogError("Mesh.triangles: some indices are referencing out of bounds vertices."); return; }
                tris = value;
            }
        }
        public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = Sized(value, "uv"); }
        public Color32[] colors32 { get => (Color32[])cols.Clone(); set => cols = Sized(value, "colors32"); }
        T[] Sized<T>(T[] value, string what)
        {
            if (value == null || value.Length == 0) return new T[0];
            if (value.Length == verts.Length) return value;
            Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return new T[0];
        }
        public void Clear() { verts = new Vector3[0]; tris = new int[0]; uvs = new Vector2[0]; cols = new Color32[0]; }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        [NonSerialized] bool owned;

        public Mesh mesh
        {
            get
            {
                if (shared == null) shared = new Mesh();
                else if (!owned) shared = (Mesh)Instantiate(shared);
                owned = true;
                return shared;
            }
            set { shared = value; owned = true; }
        }
    }

    // The material getter gives this renderer its own copy of the shared material, as Unity does.
    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material[] mats = new Material[0];
        [NonSerialized] bool owned;

        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { if (mats.Length == 0) mats = new Material[1]; else mats = (Material[])mats.Clone(); mats[0] = value; owned = false; }
        }
        public Material material
        {
            get
            {
                if (!owned && mats.Length > 0 && mats[0] != null) { mats = (Material[])mats.Clone(); mats[0] = (Material)Instantiate(mats[0]); }
                owned = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; owned = true; }
        }
    }

    public class MeshRenderer : Renderer { }
}
