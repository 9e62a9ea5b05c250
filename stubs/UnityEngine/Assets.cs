// Stand-in for the Unity engine: textures (pixel arrays, PNG), sprites, fonts, audio, animator, canvas.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width => 0;
        public virtual int height => 0;
    }

    public class Texture2D : Texture
    {
        int w, h;
        internal Color[] px;

        public Texture2D(int width, int height)
        {
            w = width; h = height;
            px = new Color[w * h];
        }
        /// <summary>
        /// The format and mipChain arguments are ignored, whereas Unity creates the texture in that
        /// format, with mipmaps when mipChain is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        public override int width => w;
        public override int height => h;

        /// <summary>
        /// Coordinates outside the texture are always clamped here, whereas Unity clamps or repeats
        /// them according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => px[Math.Clamp(y, 0, h - 1) * w + Math.Clamp(x, 0, w - 1)];
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h) px[y * w + x] = color;
        }
        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * w - 0.5f, fy = v * h - 0.5f;
            int x = (int)Math.Floor(fx), y = (int)Math.Floor(fy);
            Color bottom = Color.Lerp(GetPixel(x, y), GetPixel(x + 1, y), fx - x);
            Color top = Color.Lerp(GetPixel(x, y + 1), GetPixel(x + 1, y + 1), fx - x);
            return Color.Lerp(bottom, top, fy - y);
        }
        /// <summary>
        /// Apply does nothing, since every pixel call already works on px. Unity instead uploads
        /// the pixels to the GPU here.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// The texture is left unchanged, whereas Unity copies pixels from the active render target
        /// into it.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            w = img.Width; h = img.Height;
            px = new Color[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int i = ((h - 1 - y) * w + x) * 4;
                    byte[] d = img.Data;
                    px[y * w + x] = new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, d[i + 3] / 255f);
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            byte[] d = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color c = px[y * w + x];
                    int i = ((h - 1 - y) * w + x) * 4;
                    d[i] = B(c.r); d[i + 1] = B(c.g); d[i + 2] = B(c.b); d[i + 3] = B(c.a);
                }
            using (MemoryStream ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(d, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
        static byte B(float f) => (byte)Math.Clamp((int)Math.Round(f * 255f), 0, 255);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot is dropped, whereas a Unity sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public static class Graphics
    {
        public static void CopyTexture(Texture src, Texture dst)
        {
            if (src == null || dst == null) throw new ArgumentNullException(src == null ? "src" : "dst");
            Texture2D s = (Texture2D)src, d = (Texture2D)dst;
            if (s.width != d.width || s.height != d.height)
            {
                Debug.LogError("Graphics.CopyTexture called with mismatching texture sizes");
                return;
            }
            Array.Copy(s.px, d.px, s.px.Length);
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public struct CharacterInfo
    {
        public int advance, minX, minY;
        public Vector2 uvBottomLeft, uvBottomRight, uvTopRight, uvTopLeft;
    }

    // A font whose atlas is blank: 16x16 cells of 16 px, each glyph 10 x 14 px.
    public class Font : Object
    {
        public Font(string name) { this.name = name; }
        public Material material { get; } = new Material { mainTexture = new Texture2D(256, 256) { name = "font atlas" } };

        /// <summary>
        /// Always returns true, whereas Unity returns false for a character that has not been
        /// requested into the font texture.
        /// </summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info)
        {
            int cell = ch % 256;
            // A space has no glyph in the atlas, only its advance: its rectangle is empty.
            float size = ch == ' ' ? 0f : 1f;
            float u = cell % 16 / 16f, v = cell / 16 / 16f, gw = size * 10 / 256f, gh = size * 14 / 256f;
            info = new CharacterInfo
            {
                advance = 10,
                uvBottomLeft = new Vector2(u, v),
                uvBottomRight = new Vector2(u + gw, v),
                uvTopRight = new Vector2(u + gw, v + gh),
                uvTopLeft = new Vector2(u, v + gh)
            };
            return true;
        }
    }

    public class TextAsset : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        /// <summary>
        /// No sound is played and volume has no effect.
        /// </summary>
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    public class Canvas : Behaviour { }
}
