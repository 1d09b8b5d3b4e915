// Stands in for the engine's drawing types (Renderer, SpriteRenderer, Sprite, Texture, Texture2D, Light,
// Mesh, Material, ScriptableObject, Animator, ParticleSystem). Nothing is drawn: they hold their values,
// and Animator and ParticleSystem record the calls made on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class Material : Object
    {
    }

    public class ScriptableObject : Object
    {
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Texture : Object
    {
    }

    public enum TextureFormat
    {
        RGB24,
        RGBA32
    }

    /// <summary>
    /// Pixels kept as 8-bit RGBA rows, bottom row first. With no renderer the screen reads back blank:
    /// ReadPixels fills its area with opaque white.
    /// </summary>
    public class Texture2D : Texture
    {
        int width;
        int height;
        bool alpha;
        byte[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            alpha = textureFormat == TextureFormat.RGBA32;
            pixels = new byte[width * height * 4];
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int y = destY; y < destY + (int)source.height && y < height; y++)
            {
                for (int x = destX; x < destX + (int)source.width && x < width; x++)
                {
                    int i = (y * width + x) * 4;
                    pixels[i] = pixels[i + 1] = pixels[i + 2] = pixels[i + 3] = 255;
                }
            }
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            int channels = alpha ? 4 : 3;
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + width * channels];
                // PNG rows run top to bottom; each starts with filter type 0.
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        for (int c = 0; c < channels; c++)
                        {
                            row[1 + x * channels + c] = pixels[(y * width + x) * 4 + c];
                        }
                    }
                    zlib.Write(row, 0, row.Length);
                }
            }

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            MemoryStream header = new MemoryStream();
            WriteBigEndian(header, (uint)width);
            WriteBigEndian(header, (uint)height);
            header.Write(new byte[] { 8, (byte)(alpha ? 6 : 2), 0, 0, 0 }, 0, 5);
            WriteChunk(png, "IHDR", header.ToArray());
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            WriteBigEndian(stream, (uint)data.Length);
            stream.Write(typeBytes, 0, typeBytes.Length);
            stream.Write(data, 0, data.Length);
            WriteBigEndian(stream, Crc32(Crc32(0xFFFFFFFF, typeBytes), data) ^ 0xFFFFFFFF);
        }

        static uint Crc32(uint crc, byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            return crc;
        }

        static void WriteBigEndian(Stream stream, uint value)
        {
            stream.Write(new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
        }
    }

    /// <summary>
    /// Records every trigger set, in order, and the last value of each bool.
    /// </summary>
    public class Animator : Behaviour
    {
        // Recorded calls belong to this object only: a copy starts with none.
        [NonSerialized] List<string> triggers = new List<string>();
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public List<string> Triggers
        {
            get { return triggers; }
        }

        public Dictionary<string, bool> Bools
        {
            get { return bools; }
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }

    /// <summary>
    /// Counts its Play and Stop calls and the particles it was asked to emit.
    /// </summary>
    public class ParticleSystem : Component
    {
        // Recorded calls belong to this object only: a copy starts with none.
        [NonSerialized] int playCount;
        [NonSerialized] int stopCount;
        [NonSerialized] int emitted;

        public int PlayCount
        {
            get { return playCount; }
        }

        public int StopCount
        {
            get { return stopCount; }
        }

        public int Emitted
        {
            get { return emitted; }
        }

        public void Play()
        {
            playCount++;
        }

        public void Stop()
        {
            stopCount++;
        }

        public void Emit(int count)
        {
            emitted += count;
        }
    }
}
