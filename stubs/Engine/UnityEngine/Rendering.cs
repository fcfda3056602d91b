// Stand-in for the Unity engine's textures, sprites, cameras and drawing (UnityEngine); see README.
// Nothing is rasterized: drawing is recorded on the render target.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    /// <summary>
    /// A texture whose pixels are plain data: blank (clear) until set or read.
    /// </summary>
    public class Texture2D : Texture
    {
        private Color32[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            _pixels = new Color32[width * height];
        }

        public TextureFormat format { get; }

        /// <summary>
        /// How many times Apply was called.
        /// </summary>
        public int AppliedCount { get; private set; }

        public Color32[] GetPixels32()
        {
            return (Color32[])_pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            _pixels = (Color32[])colors.Clone();
        }

        /// <summary>
        /// Only counts the call. Unity's Apply uploads the changed pixels to the GPU, while here
        /// the pixel array is the texture's whole state.
        /// </summary>
        public void Apply()
        {
            AppliedCount++;
        }

        /// <summary>
        /// Reads the active render target's area into this texture: its clear colour, as nothing is
        /// rasterized.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // Every pixel in the area gets one colour: the target's last clear colour, or
            // transparent black when no target is active. Unity instead copies the pixels actually
            // rendered there, and reads from the screen when no target is active.
            Color32 color = RenderTexture.active != null ? (Color32)RenderTexture.active.ClearColor : new Color32(0, 0, 0, 0);
            for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
            {
                for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++)
                {
                    _pixels[y * width + x] = color;
                }
            }
        }

        /// <summary>
        /// The pixels as an RGBA PNG file.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = _pixels[y * width + x];
                    raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
                }
            }
            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Fastest, true))
            {
                raw.WriteTo(zlib);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, width);
            WriteBigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] chunk = new byte[data.Length + 12];
            WriteBigEndian(chunk, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                chunk[4 + i] = (byte)type[i];
            }
            Array.Copy(data, 0, chunk, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            WriteBigEndian(chunk, data.Length + 8, (int)~crc);
            stream.Write(chunk, 0, chunk.Length);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }

    /// <summary>
    /// A render target that records what is drawn into it and which cameras rendered it.
    /// </summary>
    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored; Unity uses it as the bit depth of the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }

        public Color ClearColor { get; internal set; }

        public List<DrawRecord> Draws { get; } = new List<DrawRecord>();

        public List<Camera> RenderedBy { get; } = new List<Camera>();

        public bool IsCreated { get; private set; }

        public bool Create()
        {
            // Sets a flag and reports success, while Unity allocates the GPU resource here.
            IsCreated = true;
            return true;
        }

        public void Release()
        {
            IsCreated = false;
            Draws.Clear();
        }
    }

    /// <summary>
    /// One recorded DrawTexture: where (in target pixels, after GL.modelview), what and with which material.
    /// </summary>
    public struct DrawRecord
    {
        public Rect ScreenRect;
        public Texture Texture;
        public Material Material;
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat = null)
        {
            Vector3 min = GL.modelview.MultiplyPoint3x4(new Vector3(screenRect.x, screenRect.y, 0f));
            Vector3 max = GL.modelview.MultiplyPoint3x4(new Vector3(screenRect.xMax, screenRect.yMax, 0f));
            // With no active target the draw is dropped, whereas Unity draws to the screen. Only
            // the two corners go through the modelview, so a rotation in it does not turn the
            // recorded rect.
            RenderTexture.active?.Draws.Add(new DrawRecord { ScreenRect = new Rect(min.x, min.y, max.x - min.x, max.y - min.y), Texture = texture, Material = mat });
        }
    }

    /// <summary>
    /// The matrix stack of immediate drawing; the modelview places recorded draws.
    /// </summary>
    public static class GL
    {
        private static readonly Stack<Matrix4x4> _stack = new Stack<Matrix4x4>();

        public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;

        public static void PushMatrix()
        {
            _stack.Push(modelview);
        }

        public static void PopMatrix()
        {
            modelview = _stack.Count > 0 ? _stack.Pop() : Matrix4x4.identity;
        }

        public static void LoadPixelMatrix(float left, float right, float bottom, float top)
        {
            // The bounds are ignored and no projection is kept; Unity sets the projection so these
            // bounds map onto the viewport.
            modelview = Matrix4x4.identity;
        }

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            // clearDepth is ignored, as no depth is kept. Clearing the colour also drops the
            // recorded draws, which stands for Unity overwriting the buffer.
            if (RenderTexture.active != null && clearColor)
            {
                RenderTexture.active.ClearColor = backgroundColor;
                RenderTexture.active.Draws.Clear();
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // The pivot is kept as passed, in 0..1 of the rect; Unity's Sprite.pivot reports it in
            // pixels.
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Any name gives a new Shader, while Unity returns null for a shader it cannot find.
            return new Shader { name = name };
        }
    }

    /// <summary>
    /// Material properties kept by name.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            _properties = new Dictionary<string, object>(source._properties);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value)
        {
            _properties[name] = value;
        }

        public Color GetColor(string name)
        {
            return _properties.TryGetValue(name, out object value) ? (Color)value : Color.white;
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// The layer names by index; the built-in ones unless the host names more.
        /// </summary>
        public static string[] LayerNames { get; } = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(LayerNames, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    /// <summary>
    /// A camera; Render records itself on its target texture.
    /// </summary>
    public class Camera : Behaviour
    {
        private float? _aspect;

        public RenderTexture targetTexture { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        public float aspect
        {
            get { return _aspect ?? (float)Screen.width / Screen.height; }
            set { _aspect = value; }
        }

        /// <summary>
        /// The first enabled camera tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public void ResetAspect()
        {
            _aspect = null;
        }

        public void Render()
        {
            // Only notes the camera and, with the Color clear flag, the background colour. Unity
            // renders the scene into the target, or to the screen when there is none; here nothing
            // happens without a target.
            if (targetTexture != null)
            {
                targetTexture.RenderedBy.Add(this);
                if (clearFlags == CameraClearFlags.Color)
                {
                    targetTexture.ClearColor = backgroundColor;
                }
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    /// <summary>
    /// An animator that records the triggers it is given.
    /// </summary>
    public class Animator : Behaviour
    {
        public List<string> Triggers { get; } = new List<string>();

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
        }
    }
}
