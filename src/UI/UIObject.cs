using UnityEngine;

namespace UI
{
    /// <summary>
    /// Drawable UI object
    /// </summary>
    public class UIObject
    {
        // Screen percentages
        private float width;
        private float height;
        private float left;
        private float top;

        private Texture2D texture2D;
        private bool dirty = true;

        // Cached values
        private bool screenRectDirty = true;
        protected Rect screenRect = new Rect();
        protected Color screenColor = new Color();

        private float fontScale = 1.0f;
        private GUIStyle style = new GUIStyle();
        private string text = string.Empty;
        private float alpha = 1.0f;
        private bool truncateText;
        private bool enabled = true;
        private bool visible = true;
        private UIContainer parent;
        private float transitionOffsetX;
        private float transitionOffsetY;

        // Screen values
        private float screenWidth;
        private float screenHeight;
        private float screenLeft;
        private float screenTop;

        private GUIContent content = new GUIContent();

        /// <summary>
        /// Width as a screen percentage
        /// </summary>
        public float Width
        {
            get { return width; }
            set
            {
                // Layout setters mark the object dirty only when the value changes, and OnResize
                // recomputes pixels on the next Update while visible. Values are screen fractions:
                // Width and Left of Screen.width, Height and Top of Screen.height.
                dirty = dirty || width != value;
                width = value;
            }
        }

        /// <summary>
        /// Height as a screen percentage
        /// </summary>
        public float Height
        {
            get { return height; }
            set
            {
                dirty = dirty || height != value;
                height = value;
            }
        }

        /// <summary>
        /// Left position as a screen percentage
        /// </summary>
        public float Left
        {
            get { return left; }
            set
            {
                dirty = dirty || left != value;
                left = value;
            }
        }

        /// <summary>
        /// Top position as a screen percentage
        /// </summary>
        public float Top
        {
            get { return top; }
            set
            {
                dirty = dirty || top != value;
                top = value;
            }
        }

        /// <summary>
        /// The hook into GUIStyle.fontSize, except this is just a screen percentage
        /// </summary>
        public float FontScale
        {
            get { return fontScale; }
            set
            {
                dirty = dirty || fontScale != value;
                fontScale = value;
            }
        }

        /// <summary>
        /// GUIStyle
        /// </summary>
        public GUIStyle Style
        {
            get { return style; }
            set
            {
                // The style is copied so that font sizes written by OnResize do not change the
                // style passed in.
                dirty = true;
                style = new GUIStyle(value);
            }
        }

        /// <summary>
        /// Text
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                dirty = dirty || text != value;
                text = value;
                // Setting Text replaces any truncated text in the content until the next OnResize.
                content.text = text;
            }
        }

        /// <summary>
        /// Texture2D shown in the drawn content
        /// </summary>
        public Texture2D Texture2D
        {
            get { return texture2D; }
            set
            {
                // Changing the image does not mark the object dirty.
                texture2D = value;
                content.image = texture2D;
            }
        }

        /// <summary>
        /// Alpha multiplies down the parent chain: 0.5 inside a 0.5 parent draws at 0.25.
        /// </summary>
        public float Alpha
        {
            get { return parent != null ? (alpha * parent.Alpha) : alpha; }
            set { alpha = value; }
        }

        /// <summary>
        /// Whether or not to shorten text that is longer than its width
        /// </summary>
        public bool TruncateText
        {
            get { return truncateText; }
            set
            {
                dirty = dirty || truncateText != value;
                truncateText = value;
            }
        }

        public bool Enabled
        {
            // An object counts as disabled while its parent is busy, such as a list being dragged.
            get { return parent != null ? (enabled && !parent.Busy) : enabled; }
            set
            {
                enabled = value;
            }
        }

        public bool Visible
        {
            // When this object is visible and has a parent, the parent decides; otherwise the own
            // flag does.
            get { return visible && parent != null ? parent.Visible : visible; }
            set
            {
                visible = value;
            }
        }

        /// <summary>
        /// The parent UI object
        /// </summary>
        public UIContainer Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// An offset (in pixels) used during screen transitions
        /// </summary>
        public float TransitionOffsetX
        {
            get { return transitionOffsetX; }
            set
            {
                // Transition offsets only rebuild the pixel rectangle, not the full resize, so
                // animating them every frame stays cheap.
                screenRectDirty = screenRectDirty || transitionOffsetX != value;
                transitionOffsetX = value;
            }
        }

        /// <summary>
        /// An offset (in pixels) used during screen transitions
        /// </summary>
        public float TransitionOffsetY
        {
            get { return transitionOffsetY; }
            set
            {
                screenRectDirty = screenRectDirty || transitionOffsetY != value;
                transitionOffsetY = value;
            }
        }

        /// <summary>
        /// Screen width in pixels
        /// </summary>
        protected float ScreenWidth
        {
            get { return screenWidth; }
        }

        /// <summary>
        /// Screen height in pixels
        /// </summary>
        protected float ScreenHeight
        {
            get { return screenHeight; }
        }

        /// <summary>
        /// Screen left position in pixels
        /// </summary>
        protected float ScreenLeft
        {
            get { return screenLeft; }
        }

        /// <summary>
        /// Screen top position in pixels
        /// </summary>
        protected float ScreenTop
        {
            get { return screenTop; }
        }

        protected GUIContent Content
        {
            get { return content; }
        }

        public virtual void Update()
        {
            // Uses the own flag, not Visible, so a visible child of a hidden parent still keeps
            // its layout current.
            if (visible)
            {
                if (dirty)
                {
                    dirty = false;
                    // OnResize sets screenRectDirty, so the rectangle below is rebuilt in this
                    // same Update.
                    OnResize();
                }

                if (screenRectDirty)
                {
                    screenRectDirty = false;

                    screenRect.xMin = screenLeft + transitionOffsetX;
                    screenRect.yMin = screenTop + transitionOffsetY;
                    screenRect.xMax = screenRect.xMin + screenWidth;
                    screenRect.yMax = screenRect.yMin + screenHeight;
                }
            }
        }

        public virtual void OnGUI()
        {
            if (visible)
            {
                screenColor = GUI.color;
                float oldAlpha = screenColor.a;

                // Alpha goes through GUI.color and is restored afterwards so it does not tint
                // objects drawn later.
                if (Alpha != 1f)
                {
                    screenColor.a = Alpha;
                    GUI.color = screenColor;
                }

                OnDrawGUI();

                if (Alpha != 1f)
                {
                    screenColor.a = oldAlpha;
                    GUI.color = screenColor;
                }
            }
        }

        public virtual void OnDrawGUI()
        {
            GUI.Label(screenRect, content, style);
        }

        public virtual void OnResize()
        {
            screenRectDirty = true;
            screenWidth = width * Screen.width;
            screenHeight = height * Screen.height;
            screenLeft = Left * Screen.width;
            screenTop = Top * Screen.height;

            if (truncateText)
            {
                // Font size is a fraction of screen height: FontScale 0.05 on a 1080-pixel screen
                // gives 54.
                style.fontSize = Mathf.RoundToInt(fontScale * Screen.height);

                string newText = this.text;
                float stringWidth = UIManager.GetStringWidth(newText, style);
                float ellipsisWidth = UIManager.GetStringWidth("...", style);

                if (stringWidth > screenWidth)
                {
                    // Characters are kept in proportion to the space left after the ellipsis: 20
                    // characters 400 pixels wide, a 300-pixel box and a 30-pixel ellipsis keep
                    // floor(20 * 0.675) = 13 characters. The font may still shrink afterwards. A box
                    // narrower than the ellipsis, such as one not laid out yet, keeps none.
                    float truncateRatio = (screenWidth - ellipsisWidth) / stringWidth;

                    newText = newText.Substring(0, Mathf.Max(0, Mathf.FloorToInt(newText.Length * truncateRatio)));
                    newText += "...";
                }

                style.fontSize = UIManager.GetFontSizeForSpace(newText, style, Mathf.RoundToInt(fontScale * Screen.height), screenWidth);
                content.text = newText;
            }
            else
            {
                style.fontSize = UIManager.GetFontSizeForSpace(text, style, Mathf.RoundToInt(fontScale * Screen.height), screenWidth);
                content.text = text;
            }
        }

        /// <summary>
        /// Notify the object that it should resize its children when it has a chance
        /// </summary>
        public void RequestResize()
        {
            // Forces OnResize on the next Update even when no property changed.
            dirty = true;
        }

        /// <summary>
        /// Clones the properties of this UI object
        /// </summary>
        public UIObject Clone()
        {
            // The new object starts dirty, so it lays itself out on its first visible Update.
            UIObject uiObject = new UIObject();
            Copy(uiObject);
            return uiObject;
        }

        /// <summary>
        /// Copies the properties of this UI object to the given one
        /// </summary>
        protected void Copy(UIObject uiObject)
        {
            // Fields are written directly, bypassing the change checks; only the style, text and
            // image go through their setters, so the target gets its own style copy, is marked
            // dirty and draws the same content.
            uiObject.width = width;
            uiObject.height = height;
            uiObject.left = left;
            uiObject.top = top;
            uiObject.fontScale = fontScale;
            uiObject.Style = style;
            uiObject.Text = text;
            uiObject.Texture2D = texture2D;
            uiObject.truncateText = truncateText;
            uiObject.alpha = alpha;
            uiObject.enabled = enabled;
            uiObject.visible = visible;
            uiObject.parent = parent;
        }
    }
}
