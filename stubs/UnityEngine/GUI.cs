// Stand-in for the engine (UnityEngine): immediate-mode GUI. Nothing is drawn to pixels: each
// control drawn in a frame is recorded for the host, after groups and scroll views have offset
// and clipped it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        /// <summary>
        /// A blank placeholder: there is nothing to draw.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public class GUIContent
    {
        public string text = string.Empty;
        public Texture2D image;
    }

    public class GUIStyleState
    {
        public Color textColor = Color.white;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public string name = string.Empty;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
        public RectOffset padding = new RectOffset();

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            fontSize = other.fontSize;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
        }

        public static GUIStyle none { get; } = new GUIStyle();

        /// <summary>
        /// There is no font: each character is half the font size wide and a line is 1.2 font
        /// sizes high.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            int length = content.text == null ? 0 : content.text.Length;
            return new Vector2(0.5f * fontSize * length + padding.left + padding.right, 1.2f * fontSize + padding.top + padding.bottom);
        }
    }

    /// <summary>
    /// One control as the last frame drew it: its rectangle is in screen pixels, origin at the top
    /// left, cut to what can be seen.
    /// </summary>
    public class GUIControl
    {
        public string kind;
        public string text;
        public string style;
        public bool hasImage;
        public Rect rect;
        public float alpha;
        public bool live;
    }

    public static class GUI
    {
        private struct Area
        {
            public float offsetX;
            public float offsetY;
            public Rect clip;
        }

        private static readonly Stack<Area> areas = new Stack<Area>();
        private static Area area;
        private static GUIContent pressedContent;

        internal static List<GUIControl> drawn = new List<GUIControl>();

        public static Color color { get; set; } = Color.white;

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            // A button drawn as a plain label loses the press it held.
            if (content == pressedContent)
                pressedContent = null;
            Record("label", position, content, style, false);
        }

        /// <summary>
        /// True on the frame of a release when the press landed in this button and the release
        /// lands inside it. The first button drawn under a press takes it.
        /// </summary>
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            Rect shown = Record("button", position, content, style, true);
            Vector3 mouse = new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0);
            if (Input.mouseDown && pressedContent == null && shown.Contains(mouse))
                pressedContent = content;
            if (Input.mouseUp && pressedContent == content)
            {
                pressedContent = null;
                return shown.Contains(mouse);
            }
            return false;
        }

        public static void BeginGroup(Rect position)
        {
            Enter(position, 0, 0);
        }

        public static void EndGroup()
        {
            area = areas.Pop();
        }

        /// <summary>
        /// Returns the scroll position it was given; the contents move up by it.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
        {
            Enter(position, scrollPosition.x, scrollPosition.y);
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            area = areas.Pop();
        }

        internal static void BeginFrame()
        {
            drawn = new List<GUIControl>();
            areas.Clear();
            area = new Area { clip = new Rect(0, 0, Screen.width, Screen.height) };
            color = Color.white;
        }

        internal static void EndFrame()
        {
            if (Input.mouseUp)
                pressedContent = null;
        }

        private static void Enter(Rect position, float scrollX, float scrollY)
        {
            areas.Push(area);
            Rect absolute = new Rect(position.x + area.offsetX, position.y + area.offsetY, position.width, position.height);
            area = new Area { offsetX = absolute.x - scrollX, offsetY = absolute.y - scrollY, clip = Intersect(area.clip, absolute) };
        }

        private static Rect Record(string kind, Rect position, GUIContent content, GUIStyle style, bool live)
        {
            Rect shown = Intersect(area.clip, new Rect(position.x + area.offsetX, position.y + area.offsetY, position.width, position.height));
            bool empty = string.IsNullOrEmpty(content.text) && content.image == null && string.IsNullOrEmpty(style.name);
            if (shown.width > 0 && shown.height > 0 && !empty)
                drawn.Add(new GUIControl { kind = kind, text = content.text, style = style.name, hasImage = content.image != null, rect = shown, alpha = color.a, live = live });
            return shown;
        }

        private static Rect Intersect(Rect a, Rect b)
        {
            float xMin = Math.Max(a.xMin, b.xMin);
            float yMin = Math.Max(a.yMin, b.yMin);
            return new Rect(xMin, yMin, Math.Max(0, Math.Min(a.xMax, b.xMax) - xMin), Math.Max(0, Math.Min(a.yMax, b.yMax) - yMin));
        }
    }
}
