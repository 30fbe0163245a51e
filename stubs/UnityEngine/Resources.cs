// Part of a plain stand-in for the Unity engine: Resources and the asset types (textures, sprites, materials, text).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets from Assets/Resources/ in the build output (UNITY_RESOURCES_PATH overrides
    /// the folder): prefabs from "&lt;path&gt;.prefab.json" (see Prefab.cs), text assets from
    /// "&lt;path&gt;.json", ".txt" or ".bytes", and blank placeholders for art (sprites, textures,
    /// audio clips, materials, fonts, shaders, animator controllers) named after the last path
    /// segment. Everything else is null. Loaded assets are cached per path and type.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>(StringComparer.Ordinal);

        private static readonly Type[] s_ArtTypes =
        {
            typeof(Sprite), typeof(Texture), typeof(AudioClip), typeof(Material), typeof(Font),
            typeof(RuntimeAnimatorController), typeof(Shader), typeof(AnimationClip), typeof(Audio.AudioMixer),
        };

        private static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes" };

        /// <summary>The folder the assets are read from.</summary>
        public static string RootPath
        {
            get
            {
                string v = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                return string.IsNullOrEmpty(v) ? Path.Combine(AppContext.BaseDirectory, "Assets", "Resources") : v;
            }
        }

        internal static void ClearCache()
        {
            lock (s_Assets) s_Assets.Clear();
            PrefabLoader.ClearCache();
        }

        private static string Normalise(string path) => (path ?? string.Empty).Replace('\\', '/').Trim('/');

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>The asset at the path, of the type (a prefab, a text asset or an art placeholder), or null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            path = Normalise(path);
            if (path.Length == 0) return null;

            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject template = PrefabLoader.Load(path);
                if (template != null)
                {
                    if (type == typeof(Object) || type == typeof(GameObject)) return template;
                    return PrefabLoader.ConvertGameObject(template, type) as Object;
                }
            }

            string key = path + "|" + type.FullName;
            lock (s_Assets)
            {
                if (s_Assets.TryGetValue(key, out Object cached) && cached != null) return cached;
            }

            Object asset = null;
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                foreach (string ext in s_TextExtensions)
                {
                    string file = Path.Combine(RootPath, path + ext);
                    if (!File.Exists(file)) continue;
                    asset = new TextAsset(File.ReadAllBytes(file)) { name = LastSegment(path) };
                    break;
                }
            }
            // Any path asked for as an art type gets a blank placeholder here, even when no file
            // exists for it, whereas Unity's Resources.Load returns null for an asset it cannot
            // find.
            if (asset == null && IsArt(type)) asset = Placeholder(type, LastSegment(path));
            if (asset == null) return null;
            lock (s_Assets) s_Assets[key] = asset;
            return asset;
        }

        /// <summary>Loads at once; the request is already done.</summary>
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        /// <summary>
        /// The request wraps an asset already loaded at once, so it is done on return, unlike
        /// Unity, where LoadAsync loads in the background and the request finishes later.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest(Load(path, type));

        /// <summary>Every prefab or text asset directly in the folder that is of the type.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> list = new List<Object>();
            string dir = Path.Combine(RootPath, Normalise(path));
            if (!Directory.Exists(dir)) return list.ToArray();
            HashSet<string> seen = new HashSet<string>();
            List<string> files = new List<string>(Directory.GetFiles(dir));
            files.Sort(StringComparer.Ordinal);
            foreach (string f in files)
            {
                string file = Path.GetFileName(f);
                string stem = file.EndsWith(".prefab.json", StringComparison.Ordinal) ? file.Substring(0, file.Length - ".prefab.json".Length) : Path.GetFileNameWithoutExtension(file);
                if (!seen.Add(stem)) continue;
                Object o = Load(Normalise(path) + "/" + stem, systemTypeInstance);
                if (o != null) list.Add(o);
            }
            return list.ToArray();
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }

        /// <summary>
        /// Nothing is unloaded in this stub; the operation is only created and returned, while
        /// Unity frees assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        /// <summary>
        /// Empty body in this stub: the asset stays cached and usable, unlike Unity, which unloads
        /// it from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        private static string LastSegment(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        private static bool IsArt(Type type)
        {
            foreach (Type t in s_ArtTypes)
                if (t.IsAssignableFrom(type)) return true;
            return false;
        }

        private static Object Placeholder(Type type, string name)
        {
            Object o;
            if (type == typeof(Sprite))
            {
                Texture2D tex = new Texture2D(100, 100) { name = name };
                o = Sprite.Create(tex, new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(100, 100);
            else if (type == typeof(AudioClip)) o = AudioClip.Create(name, 44100, 1, 44100, false);
            else if (type == typeof(Material)) o = new Material(Shader.Find("Standard"));
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }

    /// <summary>The request of Resources.LoadAsync, already done.</summary>
    public class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest(Object asset) { this.asset = asset; }

        public Object asset { get; }
    }

    /// <summary>A text or binary file of Resources.</summary>
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset() : this(string.Empty) { }

        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? string.Empty); }

        internal TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }

        /// <summary>The content as UTF-8 text (without a byte order mark).</summary>
        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public byte[] bytes => (byte[])m_Bytes.Clone();

        public override string ToString() => text;
    }

    /// <summary>How a texture is filtered (stored only).</summary>
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2,
    }

    /// <summary>How a texture wraps (stored only).</summary>
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3,
    }

    /// <summary>Pixel format of a texture (stored only).</summary>
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    /// <summary>Base of textures: a size and sampling settings.</summary>
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
    }

    /// <summary>A texture with pixels kept in memory (nothing is drawn).</summary>
    public class Texture2D : Texture
    {
        private Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            format = textureFormat;
            m_Pixels = new Color[m_Width * m_Height];
        }

        public TextureFormat format { get; private set; }

        /// <summary>
        /// Fixed at 1 in this stub even when the texture is made with a mip chain, whereas Unity
        /// counts the mip levels of the texture.
        /// </summary>
        public int mipmapCount => 1;

        /// <summary>
        /// A new 4 by 4 texture on each read, with its pixels left at the default Color rather than
        /// white as in Unity; blackTexture below is built the same way.
        /// </summary>
        public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "UnityWhite" };

        public static Texture2D blackTexture => new Texture2D(4, 4) { name = "UnityBlack" };

        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0) return Color.clear;
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return m_Pixels[y * m_Width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = color;
        }

        public Color[] GetPixels() => (Color[])m_Pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            if (colors == null) return;
            Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length));
        }

        public Color32[] GetPixels32()
        {
            Color32[] result = new Color32[m_Pixels.Length];
            for (int i = 0; i < result.Length; i++) result[i] = m_Pixels[i];
            return result;
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null) return;
            for (int i = 0; i < Math.Min(colors.Length, m_Pixels.Length); i++) m_Pixels[i] = colors[i];
        }

        /// <summary>
        /// These Apply overloads do nothing, since there is no GPU copy to update here; Unity
        /// uploads the pixels to the graphics card.
        /// </summary>
        public void Apply() { }

        public void Apply(bool updateMipmaps) { }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
            return true;
        }

        /// <summary>Reads the size from a PNG header; other data leaves the texture as it is and returns false.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 0x50 || data[2] != 0x4E || data[3] != 0x47) return false;
            int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            if (w <= 0 || h <= 0 || (long)w * h > 16 * 1024 * 1024) return false;
            // Only the size is taken: Resize gives a fresh pixel array, so the image is not
            // decoded, while Unity decodes PNG and JPG data into the pixels.
            Resize(w, h);
            return true;
        }

        public bool LoadImage(byte[] data, bool markNonReadable) => LoadImage(data);

        /// <summary>A plain stand-in encoding: a PNG signature and header with the size, no real image data.</summary>
        public byte[] EncodeToPNG()
        {
            byte[] b = new byte[33];
            byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' };
            Array.Copy(sig, b, sig.Length);
            b[16] = (byte)(m_Width >> 24); b[17] = (byte)(m_Width >> 16); b[18] = (byte)(m_Width >> 8); b[19] = (byte)m_Width;
            b[20] = (byte)(m_Height >> 24); b[21] = (byte)(m_Height >> 16); b[22] = (byte)(m_Height >> 8); b[23] = (byte)m_Height;
            b[24] = 8; b[25] = 6;
            return b;
        }

        /// <summary>
        /// Returns the same header-only PNG bytes as EncodeToPNG, whereas Unity produces
        /// JPG-encoded image data.
        /// </summary>
        public byte[] EncodeToJPG() => EncodeToPNG();
    }

    /// <summary>A rectangle of a texture to draw in the UI.</summary>
    public sealed class Sprite : Object
    {
        private Sprite() { }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Rect textureRect => rect;

        public Vector2 pivot { get; private set; }

        public float pixelsPerUnit { get; private set; } = 100f;

        /// <summary>The 9-slice border (left, bottom, right, top); zero for created sprites.</summary>
        public Vector4 border { get; private set; }

        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                name = texture != null ? texture.name : string.Empty,
            };
        }
    }

    /// <summary>A shader, by name.</summary>
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        private Shader() { }

        /// <summary>A shader of that name (every name exists here).</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (s_Shaders)
            {
                if (!s_Shaders.TryGetValue(name, out Shader s) || s == null)
                {
                    s = new Shader { name = name };
                    s_Shaders[name] = s;
                }
                return s;
            }
        }

        public static int PropertyToID(string name) => name == null ? 0 : name.GetHashCode();
    }

    /// <summary>A material: a shader and the values set on it (stored only).</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "Material";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Values = new Dictionary<string, object>(source.m_Values);
        }

        public Shader shader { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public Vector2 mainTextureOffset { get; set; }

        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public int renderQueue { get; set; } = 2000;

        /// <summary>
        /// Always true in this stub, while Unity returns false for a property the material's shader
        /// does not have.
        /// </summary>
        public bool HasProperty(string name) => true;

        public void SetColor(string name, Color value) => m_Values[name] = value;
        public Color GetColor(string name) => m_Values.TryGetValue(name, out object v) && v is Color c ? c : Color.white;
        public void SetFloat(string name, float value) => m_Values[name] = value;
        public float GetFloat(string name) => m_Values.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void SetInt(string name, int value) => m_Values[name] = value;
        public int GetInt(string name) => m_Values.TryGetValue(name, out object v) && v is int i ? i : 0;
        public void SetTexture(string name, Texture value) => m_Values[name] = value;
        public Texture GetTexture(string name) => m_Values.TryGetValue(name, out object v) ? v as Texture : null;
        public void SetVector(string name, Vector4 value) => m_Values[name] = value;
        public Vector4 GetVector(string name) => m_Values.TryGetValue(name, out object v) && v is Vector4 x ? x : Vector4.zero;
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }
    }

    /// <summary>A font (a name only).</summary>
    public sealed class Font : Object
    {
        public Font() { }

        public Font(string name) { this.name = name; }
    }

    /// <summary>An animator controller asset (a name only).</summary>
    public class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// Always empty in this stub, whereas Unity lists the clips that the controller uses.
        /// </summary>
        public AnimationClip[] animationClips => new AnimationClip[0];
    }

    /// <summary>An animation clip (a name and a length).</summary>
    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;

        public float frameRate { get; set; } = 30f;

        public WrapMode wrapMode { get; set; }

        public bool legacy { get; set; }
    }
}
