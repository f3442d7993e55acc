/*
 * Lays child objects out in one vertical column and lets the player drag it to scroll when the
 * column is taller than the list's own area. OnResize stacks the children, turns the totals into
 * pixels and passes the visible and content heights to a UIScroller. Each Update turns mouse
 * presses and drags into a scroll state, steps the scroller, applies any pending ScrollToEntry
 * request and copies the scroller's offset into scrollPosition. OnDrawGUI draws the children
 * inside a GUI scroll view at that offset and writes the view's position back to the scroller.
 * While a drag runs, Busy is true, and through UIObject.Enabled this disables the children.
 */
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Drawable UI list/layout
    /// </summary>
    public class UIList : UIContainer
    {
        /// <summary>
        /// A press becomes a scroll only after the pointer has moved vertically by this fraction of
        /// the screen height from where it was pressed; on a screen 1000 pixels tall that is 20
        /// pixels.
        /// </summary>
        private const float MOUSE_SCROLL_THRESHOLD_PCT = 0.02f; // screen percentage

        private bool scrollingEnabled;
        private bool scrolling;
        private bool potentialScroll; // for keeping track of whether a valid scroll mouse down has happened (in the list area)
        /// <summary>
        /// Content area in pixels with its origin at zero, sized to the laid-out children, and used
        /// as the inner rectangle of the scroll view.
        /// </summary>
        protected Rect screenListRect = new Rect();
        /// <summary>
        /// Set by OnResize and consumed in Update, but only while the list is visible.
        /// </summary>
        private bool screenListRectDirty = true;
        private UIScroller scroller = new UIScroller();
        private Vector2 scrollPosition = Vector2.zero;
        private Vector3 invertedMousePosition = new Vector3();
        private Vector3 startMousePosition = Vector3.zero;
        /// <summary>
        /// Pending request from ScrollToEntry; it is applied in the next Update, after the scroller
        /// has stepped.
        /// </summary>
        private bool requestScrollToEntry;
        private int scrollToEntryIndex;
        private float listWidth;
        private float listHeight;
        private float screenListWidth;
        private float screenListHeight;

        /// <summary>
        /// The maximum width of any child object
        /// </summary>
        public float ListWidth
        {
            get { return listWidth; }
        }

        /// <summary>
        /// The height of all contained child objects combined
        /// </summary>
        public float ListHeight
        {
            get { return listHeight; }
        }

        /// <summary>
        /// The maximum width of any child object in pixels
        /// </summary>
        protected float ScreenListWidth
        {
            get { return screenListWidth; }
        }

        /// <summary>
        /// The height of all contained child objects combined in pixels
        /// </summary>
        protected float ScreenListHeight
        {
            get { return screenListHeight; }
        }

        /// <summary>
        /// Children see this through their Enabled getter, so an active drag keeps them from
        /// reacting to the same pointer.
        /// </summary>
        public override bool Busy
        {
            get
            {
                return scrolling;
            }
        }

        /// <summary>
        /// Requests that the list be scrolled to show the entry with the given index
        /// </summary>
        public void ScrollToEntry(int index)
        {
            // Only stored here: Update checks the index and ignores it if it is out of range.
            requestScrollToEntry = true;
            scrollToEntryIndex = index;
        }

        public override void Update()
        {
            bool scrollingAnimation = false;
            bool scrollingReset = false;
            float mousePosition = 0f;

            // Enabled also goes false while a parent is busy, so any press or drag in progress is
            // dropped at that point.
            if (potentialScroll && !Enabled)
            {
                potentialScroll = false;
            }

            if (scrolling && !Enabled)
            {
                scrolling = false;
            }

            base.Update();

            if (Visible && screenListRectDirty)
            {
                screenListRectDirty = false;

                screenListRect.xMin = 0f;
                screenListRect.yMin = 0f;
                screenListRect.xMax = screenListRect.xMin + screenListWidth;
                screenListRect.yMax = screenListRect.yMin + screenListHeight;
            }

            if (Enabled)
            {
                if (Visible && Input.GetMouseButtonDown(0))
                {
                    // Input.mousePosition counts y from the bottom and GUI rectangles count it
                    // from the top, so y is flipped before the hit test.
                    invertedMousePosition.Set(Input.mousePosition.x, Screen.height - Input.mousePosition.y, Input.mousePosition.z);

                    if (screenRect.Contains(invertedMousePosition))
                    {
                        // A press during an active scroll does not start a new potential scroll,
                        // but the start position still moves to the new press.
                        if (!scrolling)
                        {
                            potentialScroll = true;
                        }

                        // Remember the press position; the scroll threshold is measured from it
                        startMousePosition.Set(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
                    }
                }

                if (Input.GetMouseButtonUp(0))
                {
                    scrolling = false;
                    potentialScroll = false;
                }

                if (Visible && Input.GetMouseButton(0))
                {
                    if (!scrolling)
                    {
                        // Example: pressed at y 500 and now at 520 on a screen 1000 pixels tall
                        // gives 0.02, which reaches the threshold. The reset flag makes the
                        // scroller take the current pointer as its reference, so the content does
                        // not jump.
                        float mouseDiffPct = Mathf.Abs(Input.mousePosition.y - startMousePosition.y) / Screen.height;

                        if (potentialScroll && mouseDiffPct >= MOUSE_SCROLL_THRESHOLD_PCT)
                        {
                            scrollingReset = true;
                            scrolling = true;
                        }
                    }
                }
                else
                {
                    potentialScroll = false;
                    scrolling = false;
                }
            }

            // While only pressed, the scroller is told a drag is under way, with a reset and a
            // position of zero. The movement is then zero and the speed drops to zero, so a press
            // stops any fling.
            if (scrolling)
            {
                scrollingAnimation = true;
                mousePosition = Screen.height - Input.mousePosition.y; // invert when using Input.mousePosition.y
            }
            else if (potentialScroll)
            {
                scrollingAnimation = true;
                scrollingReset = true;
            }

            // With neither flag set, the scroller coasts and bounces on its own.
            scroller.Update(mousePosition, scrollingAnimation, scrollingReset);

            // scroll to index
            if (requestScrollToEntry)
            {
                requestScrollToEntry = false;

                // The offset is the sum of the heights of the entries before the index, in pixels.
                // Example: entries 0.1 high on an 800-pixel screen and index 2 give 160. An offset
                // past the end becomes a percentage above 1, and the scroller then bounces it
                // back.
                if (scrollToEntryIndex >= 0 && scrollToEntryIndex < UIObjectsCount)
                {
                    float scrollAmount = 0f;

                    for (int i = 0; i < scrollToEntryIndex; i++)
                    {
                        UIObject entry = this[i];
                        scrollAmount += entry.Height * Screen.height;
                    }

                    scroller.ScrollAmount = scrollAmount;
                }
            }

            // When the content fits, scrollPosition stays at the zero that OnResize set.
            if (scrollingEnabled)
            {
                scrollPosition.y = scroller.ScrollAmount;
            }
        }

        public override void OnDrawGUI()
        {
            // The scroll bars use GUIStyle.none, so only the offset shows; the returned value is
            // whatever position the view reports.
            scrollPosition = GUI.BeginScrollView(screenRect, scrollPosition, screenListRect, GUIStyle.none, GUIStyle.none);

            if (scrollingEnabled)
            {
                scroller.ScrollAmount = scrollPosition.y; // for when things change (on orientation change) - temporary solution
            }

            // Children draw inside the scroll view group, so their rectangles are in content
            // coordinates.
            for (int i = 0; i < UIObjectsCount; i++)
            {
                this[i].OnGUI();
            }

            GUI.EndScrollView();
        }

        public override void OnResize()
        {
            base.OnResize();

            // Each child's Left and Top are set to the running total. Example: heights 0.2, 0.3
            // and 0.2 get tops of 0, 0.2 and 0.5, and listHeight becomes 0.7, which is 700 pixels
            // on a screen 1000 pixels tall. The UIObject setters mark a child dirty only when a
            // value changes.
            screenListRectDirty = true;

            listWidth = 0f;
            listHeight = 0f;

            for (int i = 0; i < UIObjectsCount; i++)
            {
                UIObject uiObject = this[i];
                uiObject.Left = 0f;
                uiObject.Top = listHeight;

                listHeight += uiObject.Height;

                if (uiObject.Width > listWidth)
                {
                    listWidth = uiObject.Width;
                }
            }

            screenListWidth = listWidth * Screen.width;
            screenListHeight = listHeight * Screen.height;

            scroller.DisplaySize = ScreenHeight;
            scroller.ContentSize = screenListHeight;

            // Scrolling is on only when the children are taller than the list's own pixel height;
            // otherwise the offset returns to the top.
            scrollingEnabled = ScreenHeight < screenListHeight;

            if (!scrollingEnabled)
            {
                scrollPosition.y = 0f;
            }
        }
    }
}
