// Stand-in for the Unity engine's value types: colours, vectors, rects, the GUI matrix and Mathf.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);

        /// <summary>Hue, saturation and value from 0 to 1 give an opaque colour.</summary>
        public static Color HSVToRGB(float h, float s, float v)
        {
            float sector = (h - MathF.Floor(h)) * 6f;
            int i = (int)sector % 6;
            float f = sector - MathF.Floor(sector);
            float p = v * (1f - s), q = v * (1f - s * f), t = v * (1f - s * (1f - f));
            switch (i)
            {
                case 0: return new Color(v, t, p);
                case 1: return new Color(q, v, p);
                case 2: return new Color(p, v, t);
                case 3: return new Color(p, q, v);
                case 4: return new Color(t, p, v);
                default: return new Color(v, p, q);
            }
        }

        public static void RGBToHSV(Color color, out float h, out float s, out float v)
        {
            float max = MathF.Max(color.r, MathF.Max(color.g, color.b));
            float min = MathF.Min(color.r, MathF.Min(color.g, color.b));
            float delta = max - min;
            v = max;
            s = max <= 0f ? 0f : delta / max;
            if (delta <= 0f) h = 0f;
            else if (max == color.r) h = ((color.g - color.b) / delta + 6f) % 6f / 6f;
            else if (max == color.g) h = ((color.b - color.r) / delta + 2f) / 6f;
            else h = ((color.r - color.g) / delta + 4f) / 6f;
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGB(Color color)
        {
            return Channel(color.r) + Channel(color.g) + Channel(color.b);
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            return ToHtmlStringRGB(color) + Channel(color.a);
        }

        private static string Channel(float value)
        {
            return ((int)MathF.Round(Mathf.Clamp01(value) * 255f)).ToString("X2");
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float sqrMagnitude => x * x + y * y + z * z;

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMin => x;
        public float xMax => x + width;
        public float yMin => y;
        public float yMax => y + height;

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        /// <summary>
        /// Prints only the four numbers, without the x:, y:, width: and height: labels that Unity's
        /// Rect.ToString adds.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#}, {2:0.#}, {3:0.#})", x, y, width, height);
        }
    }

    /// <summary>Only scale matrices, the one kind the GUI is given.</summary>
    public struct Matrix4x4
    {
        internal float ScaleX, ScaleY;

        /// <summary>
        /// Keeps only the x and y factors and drops z, unlike Unity, where Scale builds a full 4x4
        /// matrix with the z factor on its diagonal.
        /// </summary>
        public static Matrix4x4 Scale(Vector3 scale)
        {
            return new Matrix4x4 { ScaleX = scale.x, ScaleY = scale.y };
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Max(float a, float b) => MathF.Max(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Min(float a, float b) => MathF.Min(a, b);
        public static float Abs(float value) => MathF.Abs(value);
        public static float Round(float value) => MathF.Round(value);
        public static int FloorToInt(float value) => (int)MathF.Floor(value);
        public static int CeilToInt(float value) => (int)MathF.Ceiling(value);
    }
}
