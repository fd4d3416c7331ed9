// Stand-in for the engine's 2D rendering side: Sprite (a named blank placeholder), Texture2D (blank
// pixels encoded as a real PNG), Renderer/SpriteRenderer, the orthographic Camera, Screen, the
// sorting layers, BoxCollider2D (what the event system raycasts against) and UnityEngine.Rendering's
// SortingGroup. Nothing is drawn: the host reads these components to describe the screen.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }

        public Texture2D(int _width, int _height)
        {
            if (_width <= 0 || _height <= 0) throw new ArgumentException($"Failed to create texture because of invalid parameters ({_width}x{_height}).");
            (width, height) = (_width, _height);
        }

        /// <summary>Nothing is rendered, so the pixels read from the screen are blank.</summary>
        public void ReadPixels(Rect _source, int _dest_x, int _dest_y) { }
        /// <summary>
        /// Apply does nothing in this stub, while Unity's Apply uploads the texture's pixel changes
        /// to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>A real PNG of blank (transparent black) RGBA pixels.</summary>
        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            writeInt(header, width);
            writeInt(header, height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 });
            chunk(png, "IHDR", header.ToArray());
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * 4];
                for (int y = 0; y < height; y++) z.Write(row);
            }
            chunk(png, "IDAT", pixels.ToArray());
            chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void writeInt(Stream _s, int _v) => _s.Write(new[] { (byte)(_v >> 24), (byte)(_v >> 16), (byte)(_v >> 8), (byte)_v });

        private static void chunk(Stream _s, string _type, byte[] _data)
        {
            writeInt(_s, _data.Length);
            byte[] body = System.Text.Encoding.ASCII.GetBytes(_type).Concat(_data).ToArray();
            _s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            writeInt(_s, (int)~crc);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0),
                                           new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

        /// <summary>_pivot is given as a fraction of the rect, as in the engine.</summary>
        public static Sprite Create(Texture2D _texture, Rect _rect, Vector2 _pivot, float _pixels_per_unit = 100f)
            => new Sprite { texture = _texture, rect = _rect, pivot = new Vector2(_pivot.x * _rect.width, _pivot.y * _rect.height), pixelsPerUnit = _pixels_per_unit, name = _texture?.name ?? "" };
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1, 1, 1, 1);

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                // This stub ignores the transform's rotation and applies only position and scale,
                // while Unity's bounds is the world-space box around the sprite as rotated.
                Vector3 s = transform.lossyScale;
                Bounds b = sprite.bounds;
                return new Bounds(transform.position + new Vector3(b.center.x * s.x, b.center.y * s.y, 0),
                                  new Vector3(Mathf.Abs(b.size.x * s.x), Mathf.Abs(b.size.y * s.y), 0));
            }
        }
    }

    /// <summary>The project's sorting layers, lowest first.</summary>
    public static class SortingLayer
    {
        /// <summary>
        /// The layers are fixed here, while Unity reads them from the project's tag and layer
        /// settings.
        /// </summary>
        private static readonly string[] layers = { "Default", "Decks", "PickedUp" };
        public static int GetLayerValueFromName(string _name) => Math.Max(0, Array.IndexOf(layers, _name));
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public bool OverlapPoint(Vector2 _point)
        {
            Bounds b = bounds;
            return _point.x >= b.min.x && _point.x <= b.max.x && _point.y >= b.min.y && _point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // Rotation is ignored here, so the box stays axis-aligned, while Unity's
                // BoxCollider2D turns with its transform.
                return new Bounds(transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        /// <summary>Viewport rect, normalised to the screen.</summary>
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        private float? aspect_override;

        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);
        public float aspect { get => aspect_override ?? (float)pixelWidth / pixelHeight; set => aspect_override = value; }

        public static Camera main => Engine.scene_objects().Where(_g => _g.CompareTag("MainCamera") && _g.activeInHierarchy)
                                           .Select(_g => _g.GetComponent<Camera>()).FirstOrDefault(_c => _c != null && _c.enabled);

        /// <summary>
        /// This stub always uses orthographic math, even when orthographic is false, and ignores
        /// the camera's rotation. Unity uses the camera's full projection and transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 _screen)
        {
            float vx = (_screen.x - rect.x * Screen.width) / pixelWidth - 0.5f;
            float vy = (_screen.y - rect.y * Screen.height) / pixelHeight - 0.5f;
            Vector3 p = transform.position;
            return new Vector3(p.x + vx * 2 * orthographicSize * aspect, p.y + vy * 2 * orthographicSize, p.z + _screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 _world)
        {
            Vector3 p = transform.position;
            float vx = (_world.x - p.x) / (2 * orthographicSize * aspect) + 0.5f;
            float vy = (_world.y - p.y) / (2 * orthographicSize) + 0.5f;
            return new Vector3(rect.x * Screen.width + vx * pixelWidth, rect.y * Screen.height + vy * pixelHeight, _world.z - p.z);
        }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public override string ToString() => $"{width} x {height}";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        /// <summary>The monitor's resolution.</summary>
        public static Resolution currentResolution { get; set; } = new Resolution { width = 1920, height = 1080 };

        /// <summary>
        /// The new size takes effect at once in this stub, while Unity applies a resolution change
        /// only after the current frame.
        /// </summary>
        public static void SetResolution(int _width, int _height, bool _fullscreen)
        {
            (width, height) = (_width, _height);
            fullScreen = _fullscreen;
        }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }
}
