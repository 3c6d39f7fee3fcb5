// Stand-in for the Unity engine, written from the game's calls.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Something drawn by an object. Keeps the values set on it; draws nothing.</summary>
    public class Renderer : Component
    {
        private Material m_SharedMaterial;
        private Material m_Instance;

        public bool enabled { get; set; } = true;

        /// <summary>The material as assigned (shared with other renderers that use it).</summary>
        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; m_Instance = null; }
        }

        /// <summary>
        /// This renderer's own material: on first access a copy of sharedMaterial is made and used
        /// from then on, as Unity does. A material assigned here is used as it is.
        /// </summary>
        public Material material
        {
            get
            {
                if (object.ReferenceEquals(m_Instance, null))
                {
                    m_Instance = object.ReferenceEquals(m_SharedMaterial, null)
                        ? new Material("Default-Material")
                        : new Material(m_SharedMaterial);
                    m_Instance.name += " (Instance)";
                    m_SharedMaterial = m_Instance;
                }
                return m_Instance;
            }
            set { m_SharedMaterial = value; m_Instance = value; }
        }

        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        private Mesh m_SharedMesh;
        private Mesh m_Instance;

        public Mesh sharedMesh
        {
            get { return m_SharedMesh; }
            set { m_SharedMesh = value; m_Instance = null; }
        }

        /// <summary>
        /// This filter's own mesh: on first access a copy of sharedMesh (or a new empty mesh) is
        /// made and used from then on, as Unity does. A mesh assigned here is used as it is.
        /// </summary>
        public Mesh mesh
        {
            get
            {
                if (object.ReferenceEquals(m_Instance, null))
                {
                    m_Instance = object.ReferenceEquals(m_SharedMesh, null) ? new Mesh() : m_SharedMesh.Copy();
                    m_SharedMesh = m_Instance;
                }
                return m_Instance;
            }
            set { m_SharedMesh = value; m_Instance = value; }
        }
    }

    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector2[] m_Uv = new Vector2[0];
        private int[] m_Triangles = new int[0];

        public Mesh()
        {
        }

        /// <summary>Copies of the arrays are stored and returned, as Unity does.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public int vertexCount { get { return m_Vertices.Length; } }

        public Vector2[] uv
        {
            get { return (Vector2[])m_Uv.Clone(); }
            set { m_Uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set { m_Triangles = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Uv = new Vector2[0];
            m_Triangles = new int[0];
        }

        public void RecalculateBounds()
        {
        }

        public void RecalculateNormals()
        {
        }

        internal Mesh Copy()
        {
            Mesh copy = new Mesh();
            copy.name = name + " Instance";
            copy.m_Vertices = m_Vertices;
            copy.m_Uv = m_Uv;
            copy.m_Triangles = m_Triangles;
            return copy;
        }
    }

    /// <summary>A material: named property values kept in dictionaries.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        /// <summary>A material named <paramref name="name"/>, its "_Color" white.</summary>
        public Material(string name)
        {
            this.name = name;
            m_Colors["_Color"] = Color.white;
        }

        /// <summary>A copy of <paramref name="source"/> with all its property values.</summary>
        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, Color> p in source.m_Colors) m_Colors[p.Key] = p.Value;
            foreach (KeyValuePair<string, float> p in source.m_Floats) m_Floats[p.Key] = p.Value;
            foreach (KeyValuePair<string, Texture> p in source.m_Textures) m_Textures[p.Key] = p.Value;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Color GetColor(string name)
        {
            Color c;
            return m_Colors.TryGetValue(name, out c) ? c : new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            m_Textures[name] = value;
        }
    }

    public class Texture : Object
    {
        protected Texture()
        {
        }

        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5,
    }

    /// <summary>A texture whose pixels are kept as colours.</summary>
    public class Texture2D : Texture
    {
        private readonly Color[] m_Pixels;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.ARGB32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[System.Math.Max(0, width) * System.Math.Max(0, height)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            m_Pixels[y * width + x] = color;
        }

        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
    }

    public enum DepthTextureMode
    {
        Depth = 1,
    }

    /// <summary>A sprite: a name, a size and pixels per unit. No image.</summary>
    public class Sprite : Object
    {
        private Sprite()
        {
        }

        /// <summary>Size in world units = size in pixels / pixelsPerUnit, centred on the origin.</summary>
        public Bounds bounds { get; private set; }

        public float pixelsPerUnit { get; private set; } = 100f;

        /// <summary>A blank sprite named <paramref name="name"/> of width x height pixels (for the scene builder).</summary>
        public static Sprite Create(string name, float width, float height, float pixelsPerUnit = 100)
        {
            Sprite sprite = new Sprite();
            sprite.name = name;
            sprite.pixelsPerUnit = pixelsPerUnit;
            sprite.bounds = new Bounds(Vector3.zero, new Vector3(width / pixelsPerUnit, height / pixelsPerUnit, 0f));
            return sprite;
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
    }
}
