// Stand-in for the Unity engine's assets: textures that keep their pixels, sprites and fonts.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        private static Texture2D _white;
        private readonly Color[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        public static Texture2D whiteTexture => _white ?? (_white = new Texture2D(4, 4));

        public bool isReadable { get; private set; } = true;

        public void SetPixel(int x, int y, Color color)
        {
            _pixels[y * width + x] = color;
        }

        /// <summary>Reading needs a readable texture, as in the engine.</summary>
        public Color GetPixel(int x, int y)
        {
            // Unity throws a UnityException here rather than InvalidOperationException, and
            // Unity's SetPixel makes the same readability check that this stub's SetPixel skips.
            if (!isReadable) throw new InvalidOperationException("Texture '" + name + "' is not readable.");
            return _pixels[y * width + x];
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            if (makeNoLongerReadable) isReadable = false;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect textureRect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, textureRect = rect, name = texture.name };
        }
    }

    public sealed class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }
}
