// Stands in for the engine's drawing types (Renderer, SpriteRenderer, Sprite, Texture, Texture2D, Light,
// Mesh, Material, ScriptableObject, Animator and its clips, ParticleSystem). Nothing is drawn: they hold
// their values, Animator and ParticleSystem record the calls made on them, and an Animator plays the
// clips the host gives it: their timing, the objects they turn on or off and their events.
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
    /// A clip as the host makes it, with no art: its length, the objects it turns on or off (by
    /// their path under the animator's object, "" for the object itself) and its events, each sent
    /// by name to the animator's object with its int parameter where the function takes one.
    /// </summary>
    public class AnimationClip : Object
    {
        internal class Key
        {
            public float time;
            public string path;
            public bool active;
            public string functionName;
            public int intParameter;
        }

        internal readonly float length;
        internal readonly bool loop;
        internal readonly List<Key> keys = new List<Key>();

        public AnimationClip(string name, float length, bool loop = false)
        {
            this.name = name;
            this.length = length;
            this.loop = loop;
        }

        /// <summary>For the host: at that time the object at the path is turned on or off.</summary>
        public AnimationClip SetActive(float time, string path, bool active)
        {
            return Add(new Key { time = time, path = path, active = active });
        }

        /// <summary>For the host: an animation event at that time.</summary>
        public AnimationClip AddEvent(float time, string functionName, int intParameter = 0)
        {
            return Add(new Key { time = time, functionName = functionName, intParameter = intParameter });
        }

        AnimationClip Add(Key key)
        {
            keys.Add(key);
            keys.Sort((a, b) => a.time.CompareTo(b.time));
            return this;
        }
    }

    /// <summary>
    /// Records every trigger set, in order, and the last value of each bool, and plays the clips
    /// the host gave it: a clip starts on its trigger, on its bool taking its value, or, for the
    /// default state, when the object turns active. It runs over frames in scaled time while the
    /// animator is enabled, then goes back to the default state; a looping clip starts again.
    /// </summary>
    public class Animator : Behaviour
    {
        [Serializable]
        class State
        {
            public string parameter;
            public bool value;
            public AnimationClip clip;
        }

        List<State> states = new List<State>();

        // Recorded calls and the playing clip belong to this object only: a copy starts with none.
        [NonSerialized] List<string> triggers = new List<string>();
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] AnimationClip current;
        [NonSerialized] float clipTime;
        [NonSerialized] bool clipStarted;
        [NonSerialized] bool wasActive;

        public List<string> Triggers
        {
            get { return triggers; }
        }

        public Dictionary<string, bool> Bools
        {
            get { return bools; }
        }

        /// <summary>For the host: the clip plays on the parameter (a trigger, or a bool set to value);
        /// with no parameter it is the default state.</summary>
        public void AddState(AnimationClip clip, string parameter = null, bool value = true)
        {
            states.Add(new State { parameter = parameter, value = value, clip = clip });
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Play(name, true);
        }

        public void SetBool(string name, bool value)
        {
            bool old;
            bool changed = !bools.TryGetValue(name, out old) || old != value;
            bools[name] = value;
            if (changed) Play(name, value);
        }

        void Play(string parameter, bool value)
        {
            State state = states.Find(s => s.parameter == parameter && s.value == value);
            if (state != null) Begin(state.clip);
        }

        void Begin(AnimationClip clip)
        {
            current = clip;
            clipTime = 0f;
            clipStarted = true;
        }

        AnimationClip DefaultClip
        {
            get
            {
                State state = states.Find(s => s.parameter == null);
                return state == null ? null : state.clip;
            }
        }

        /// <summary>The engine's animation step, after Update: every animator moves its clip on.</summary>
        internal static void UpdateAll(float deltaTime)
        {
            foreach (Component c in Engine.components.ToArray())
            {
                Animator animator = c as Animator;
                if (animator != null && !animator.destroyed) animator.Advance(deltaTime);
            }
        }

        void Advance(float deltaTime)
        {
            if (!gameObject.activeInHierarchy)
            {
                // Turned off, it starts again from its default state when it turns on.
                wasActive = false;
                current = null;
                return;
            }
            if (!wasActive && current == null && DefaultClip != null) Begin(DefaultClip);
            wasActive = true;
            if (!enabled || current == null) return;

            AnimationClip clip = current;
            float from = clipTime, to = clipTime + deltaTime;
            bool first = clipStarted;
            clipStarted = false;
            clipTime = to;
            foreach (AnimationClip.Key key in clip.keys.ToArray())
            {
                if (key.time > to || key.time < from || key.time == from && !first) continue;
                if (key.functionName != null)
                {
                    gameObject.SendMessage(key.functionName, key.intParameter);
                }
                else
                {
                    Transform target = Find(transform, key.path);
                    if (target != null) target.gameObject.SetActive(key.active);
                }
                // An event that started another clip, or turned this object off, ends this one.
                if (current != clip || !gameObject.activeInHierarchy) return;
            }
            if (to < clip.length) return;
            if (clip.loop)
            {
                Begin(clip);
            }
            else
            {
                current = null;
                if (clip != DefaultClip && DefaultClip != null) Begin(DefaultClip);
            }
        }

        static Transform Find(Transform root, string path)
        {
            foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                root = root.Children().Find(t => t.name == part);
                if (root == null) return null;
            }
            return root;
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
