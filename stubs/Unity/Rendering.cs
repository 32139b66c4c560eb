// Stand-in for UnityEngine rendering data: textures with real pixels, sprites, meshes, materials, renderers, lights.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum LightType { Spot = 0, Directional = 1, Point = 2 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode;
    }

    public class Cubemap : Texture { }

    // 8 bits per channel, stored bottom row first as in Unity; RGB24 keeps no alpha (reads back as 1).
    public class Texture2D : Texture
    {
        Color32[] pixels;
        bool readable = true;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored, so the stub keeps a single pixel level and builds no mipmaps,
        /// unlike Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color32[width * height];
            Color32 blank = Store(Color.clear);
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = blank;
        }

        Color32 Store(Color32 c)
        {
            if (format == TextureFormat.RGB24)
                c.a = 255;
            return c;
        }

        void CheckReadable()
        {
            if (!readable)
                throw new System.InvalidOperationException("Texture '" + name + "' is not readable.");
        }

        // Coordinates outside the texture wrap or clamp by wrapMode.
        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % width) + width) % width;
                y = ((y % height) + height) % height;
            }
            else
            {
                x = Mathf.Clamp(x, 0, width - 1);
                y = Mathf.Clamp(y, 0, height - 1);
            }
            return y * width + x;
        }

        public Color GetPixel(int x, int y)
        {
            CheckReadable();
            return pixels[Index(x, y)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            CheckReadable();
            pixels[Index(x, y)] = Store(color);
        }

        public Color[] GetPixels()
        {
            CheckReadable();
            Color[] result = new Color[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
                result[i] = pixels[i];
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            CheckReadable();
            if (colors == null || colors.Length != pixels.Length)
                throw new System.InvalidOperationException("SetPixels: array size does not match the texture size.");
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = Store(colors[i]);
        }

        public void SetPixels32(Color32[] colors)
        {
            CheckReadable();
            if (colors == null || colors.Length != pixels.Length)
                throw new System.InvalidOperationException("SetPixels32: array size does not match the texture size.");
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = Store(colors[i]);
        }

        // No GPU to upload to: the pixel array already is what is shown; only the readable flag changes.
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
            if (makeNoLongerReadable)
                readable = false;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }   // in pixels from the rect's bottom-left, as Unity
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                name = texture != null ? texture.name : "",
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit
            };
        }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// These are public arrays here, so editing vertices or triangles in place changes the mesh
        /// at once. Unity's vertices and triangles getters return copies that must be assigned
        /// back, and its triangles setter rejects indices past the vertex count.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        internal Mesh Copy()
        {
            return new Mesh { name = name + " Instance", vertices = (Vector3[])vertices.Clone(), triangles = (int[])triangles.Clone() };
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        bool instanced;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; instanced = false; }
        }

        // Like Renderer.material: the first read gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (!instanced && m_Mesh != null)
                {
                    m_Mesh = m_Mesh.Copy();
                    instanced = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; instanced = true; }
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        // No shader files: every name resolves to one Shader object of that name.
        public static Shader Find(string name)
        {
            // Unity's Shader.Find returns null for a name it cannot find, but here even an unknown
            // name yields a Shader.
            if (!found.TryGetValue(name, out Shader shader) || shader == null)
                found[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    // Properties live in the material once set; the stand-in has no shader property tables.
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color v) ? v : Color.clear; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture v) ? v : null; }

    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        bool[] instanced = new bool[0];

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set
            {
                m_Materials = (Material[])value.Clone();
                instanced = new bool[value.Length];
            }
        }

        // The first read gives this renderer its own copies of its shared materials (a default one if it has none).
        public Material[] materials
        {
            get
            {
                if (m_Materials.Length == 0)
                    m_Materials = new[] { new Material(Shader.Find("Standard")) };
                if (instanced.Length != m_Materials.Length)
                    instanced = new bool[m_Materials.Length];
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    if (instanced[i])
                        continue;
                    Material source = m_Materials[i];
                    m_Materials[i] = source != null ? new Material(source) { name = source.name + " (Instance)" } : new Material(Shader.Find("Standard"));
                    instanced[i] = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set
            {
                sharedMaterials = value;
                for (int i = 0; i < instanced.Length; i++)
                    instanced[i] = true;
            }
        }

        public Material material
        {
            get { return materials[0]; }
            set { materials = new[] { value }; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class ReflectionProbe : Behaviour { }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
}
