// Stand-in for the Unity engine (UnityEngine): the camera, renderers, materials, sprites,
// textures, animators and GL. Nothing is drawn: each keeps the state the scripts set. Plain own
// code written from the game's calls; not the engine's.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera over the screen (Screen.width x Screen.height pixels).</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The scene's camera (the one tagged MainCamera, else the first).</summary>
        public static Camera main
        {
            get
            {
                var cameras = Engine.SceneObjects().Where(g => g.activeInHierarchy)
                    .SelectMany(g => g.components.OfType<Camera>()).Where(c => c.enabled).ToList();
                return cameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cameras.FirstOrDefault();
            }
        }

        public float aspect => Screen.width / (float)Screen.height;

        private float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        /// <summary>
        /// The camera's rotation is ignored and screen z is simply added to the camera's z, so
        /// results match Unity only for an unrotated camera looking along +z.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - Screen.width / 2f) * UnitsPerPixel, p.y + (screen.y - Screen.height / 2f) * UnitsPerPixel, p.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            return new Vector3((world.x - p.x) / UnitsPerPixel + Screen.width / 2f, (world.y - p.y) / UnitsPerPixel + Screen.height / 2f, world.z - p.z);
        }

        public Ray ScreenPointToRay(Vector3 screen) => new Ray(ScreenToWorldPoint(screen), transform.forward);
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name) { this.name = name; }

        public bool SetPass(int pass) => true;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>A blank image of its size.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>A real PNG of the blank (transparent) image.</summary>
        public byte[] EncodeToPNG()
        {
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * 4];
                for (int y = 0; y < height; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            WriteBigEndian(header, 0, width);
            WriteBigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", pixels.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>Takes the size of the PNG it is given.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only bytes 1 to 3 and the width and height fields are read and no pixels are
            // decoded; a JPEG gives false here, unlike Unity, which also loads JPEG data.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }

        private static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            var bytes = new byte[12 + data.Length];
            WriteBigEndian(bytes, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                bytes[4 + i] = (byte)type[i];
            }
            Array.Copy(data, 0, bytes, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= bytes[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            WriteBigEndian(bytes, 8 + data.Length, (int)~crc);
            png.Write(bytes, 0, bytes.Length);
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// The arguments are ignored, so the sprite keeps no texture, rect or pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class Renderer : Component
    {
        private Material assigned;

        public bool enabled = true;
        public string sortingLayerName;

        /// <summary>A renderer always has a material: its own default one until one is set.</summary>
        public Material material
        {
            get => assigned ??= new Material("Default-Material");
            set => assigned = value;
        }

        /// <summary>
        /// This gives the same object as material, whereas in Unity material is a per-renderer copy
        /// and sharedMaterial is the one it was copied from.
        /// </summary>
        public Material sharedMaterial => material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class TrailRenderer : Renderer { }

    public class ParticleSystemRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public float startWidth, endWidth;
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class ParticleSystem : Component
    {
        private float sizeMultiplierX = 1f;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule(this);

        /// <summary>Writes through to its particle system, as the engine's module handles do.</summary>
        public struct SizeOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal SizeOverLifetimeModule(ParticleSystem system) { this.system = system; }

            public float xMultiplier
            {
                get => system.sizeMultiplierX;
                set => system.sizeMultiplierX = value;
            }
        }
    }

    /// <summary>Remembers the last trigger asked for.</summary>
    public class Animator : Behaviour
    {
        public string lastTrigger { get; private set; }

        public void SetTrigger(string name) => lastTrigger = name;
        /// <summary>
        /// Does nothing, and lastTrigger is not changed; Unity switches the animator to that state.
        /// </summary>
        public void Play(string stateName) { }
    }

    /// <summary>Accepts the calls and draws nothing; counts the vertices it was given.</summary>
    public static class GL
    {
        public const int LINES = 1;
        public const int LINE_STRIP = 2;
        public const int QUADS = 7;

        public static long vertexCount { get; private set; }

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color color) { }
        public static void Vertex(Vector3 vertex) => vertexCount++;
    }
}
