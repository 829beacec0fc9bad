// Stand-in for the Unity engine's immediate-mode GUI: events, styles and the controls that the
// plugin draws. Controls take rects in GUI space; the GUI matrix and scroll views place them on
// the screen. Nothing is rendered: each Repaint records the texts drawn, with their screen rects.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown,
        KeyDown,
        ScrollWheel,
        Repaint,
        Used
    }

    public sealed class Event
    {
        public EventType type;
        public KeyCode keyCode;
        public char character;
        public bool control, shift, alt;
        /// <summary>In screen pixels, from the top left.</summary>
        public Vector2 mousePosition;
        public Vector2 delta;

        public static Event current { get; internal set; }

        public void Use()
        {
            type = EventType.Used;
        }
    }

    public enum FontStyle
    {
        Normal,
        Bold
    }

    public enum TextAnchor
    {
        MiddleLeft,
        MiddleCenter,
        MiddleRight
    }

    public enum TextClipping
    {
        Overflow,
        Clip
    }

    public sealed class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }

    public sealed class GUIStyle
    {
        public GUIStyle()
        {
        }

        /// <summary>Copies the values and the four states.</summary>
        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            clipping = other.clipping;
            richText = other.richText;
            wordWrap = other.wordWrap;
            font = other.font;
            normal = Copy(other.normal);
            hover = Copy(other.hover);
            active = Copy(other.active);
            focused = Copy(other.focused);
        }

        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public TextClipping clipping { get; set; }
        public bool richText { get; set; }
        public bool wordWrap { get; set; }
        public Font font { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState focused { get; set; } = new GUIStyleState();

        private static GUIStyleState Copy(GUIStyleState state)
        {
            return new GUIStyleState { background = state.background, textColor = state.textColor };
        }
    }

    public sealed class GUISkin
    {
        public GUIStyle label { get; } = new GUIStyle();
        public GUIStyle button { get; } = new GUIStyle();
        public GUIStyle textField { get; } = new GUIStyle();
    }

    public static class GUI
    {
        private sealed class ScrollClip
        {
            internal Rect Screen;
            internal float OffsetX, OffsetY;
        }

        private static readonly Stack<ScrollClip> Clips = new Stack<ScrollClip>();
        private static int _controlId;
        private static int _keyboardControl;

        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.Scale(new Vector3(1f, 1f, 1f));
        public static GUISkin skin { get; set; } = new GUISkin();

        internal static void Reset()
        {
            color = Color.white;
            contentColor = Color.white;
            depth = 0;
            matrix = Matrix4x4.Scale(new Vector3(1f, 1f, 1f));
            skin = new GUISkin();
            _keyboardControl = 0;
            BeginEvent();
        }

        internal static void BeginEvent()
        {
            _controlId = 0;
            Clips.Clear();
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Record(position, text);
        }

        /// <summary>A mouse press inside the button clicks it and uses the event.</summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Record(position, text);
            // Unity's GUI.Button reports a click when the mouse is released over a button that was
            // pressed; this stub returns true on the MouseDown itself.
            return Hit(position, EventType.MouseDown);
        }

        /// <summary>
        /// A mouse press inside gives the field the keyboard; typed characters are then added up to
        /// maxLength, and Backspace removes the last one.
        /// </summary>
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            int id = ++_controlId;
            var e = Event.current;
            if (Hit(position, EventType.MouseDown)) _keyboardControl = id;
            else if (e.type == EventType.MouseDown && _keyboardControl == id) _keyboardControl = 0;
            else if (e.type == EventType.KeyDown && _keyboardControl == id)
            {
                if (e.keyCode == KeyCode.Backspace && text.Length > 0) text = text.Substring(0, text.Length - 1);
                else if (e.character != '\0' && text.Length < maxLength) text += e.character;
                e.Use();
            }
            Record(position, text);
            return text;
        }

        /// <summary>A mouse press inside sets the value from its x position between the two ends.</summary>
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            var screen = ToScreen(position);
            float x = Event.current.mousePosition.x;
            // Only a press sets the value here, while Unity's slider also follows the mouse as it
            // is dragged.
            if (Hit(position, EventType.MouseDown)) value = leftValue + Mathf.Clamp01((x - screen.x) / screen.width) * (rightValue - leftValue);
            Record(position, "slider " + value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
            return value;
        }

        /// <summary>The wheel inside the view scrolls it within its content, which is returned.</summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            var screen = Visible(ToScreen(position));
            float maxScroll = Mathf.Max(0f, viewRect.height - position.height);
            if (Hit(position, EventType.ScrollWheel)) scrollPosition.y += Event.current.delta.y;
            scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0f, maxScroll);
            var parent = Clips.Count > 0 ? Clips.Peek() : null;
            Clips.Push(new ScrollClip
            {
                Screen = screen,
                OffsetX = (parent?.OffsetX ?? 0f) + position.x - scrollPosition.x,
                OffsetY = (parent?.OffsetY ?? 0f) + position.y - scrollPosition.y
            });
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            Clips.Pop();
        }

        /// <summary>
        /// Both texture draws have empty bodies: unlike Unity, nothing is drawn and nothing reaches
        /// EngineLoop.Drawn.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend)
        {
        }

        private static Rect ToScreen(Rect position)
        {
            var clip = Clips.Count > 0 ? Clips.Peek() : null;
            float sx = matrix.ScaleX, sy = matrix.ScaleY;
            // Only the matrix's scale is applied; Unity applies the whole GUI.matrix, translation
            // included, so a translated matrix places controls differently here.
            return new Rect((position.x + (clip?.OffsetX ?? 0f)) * sx, (position.y + (clip?.OffsetY ?? 0f)) * sy, position.width * sx, position.height * sy);
        }

        /// <summary>The part of a screen rect that the innermost scroll view shows.</summary>
        private static Rect Visible(Rect screen)
        {
            if (Clips.Count == 0) return screen;
            var clip = Clips.Peek().Screen;
            float xMin = Mathf.Max(screen.xMin, clip.xMin), yMin = Mathf.Max(screen.yMin, clip.yMin);
            float xMax = Mathf.Min(screen.xMax, clip.xMax), yMax = Mathf.Min(screen.yMax, clip.yMax);
            return new Rect(xMin, yMin, Mathf.Max(0f, xMax - xMin), Mathf.Max(0f, yMax - yMin));
        }

        private static bool Hit(Rect position, EventType type)
        {
            var e = Event.current;
            if (e.type != type || !Visible(ToScreen(position)).Contains(e.mousePosition)) return false;
            e.Use();
            return true;
        }

        private static void Record(Rect position, string text)
        {
            if (Event.current.type != EventType.Repaint) return;
            var screen = ToScreen(position);
            var visible = Visible(screen);
            // Unity tints text by GUI.color and the style's textColor as well as contentColor;
            // this stub records contentColor alone.
            if (visible.width > 0f && visible.height > 0f) EngineLoop.Drawn.Add(new DrawnText { Text = text, ScreenRect = screen, Color = contentColor });
        }
    }
}
