/*
 * Builds a credits screen that slides horizontally in and out. It shows a column of square
 * decorative tiles on the left, a title on the tile column's second visible row, a block of
 * centred credit lines, a logo button and, except on PC, a store rating button. The constructor
 * creates every object once, and OnResize lays them out as fractions of the screen, based on a
 * tile height of 1/16 of the screen height in portrait or 1/12 in landscape. Update turns the
 * transition state and percentage into a horizontal offset. The transition hooks toggle
 * visibility, park the screen off-screen and keep BackScreen disabled while the screen moves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class CreditsScreen : UIScreen
    {
        private UIObject title;
        private UIButton logo;
        private UIButton rateApp;

        /// <summary>
        /// Decorative tiles in top-to-bottom order. OnResize addresses them by index 0 to 3, so the
        /// order of the adds below is part of the layout.
        /// </summary>
        private List<UIObject> tiles = new List<UIObject>();
        /// <summary>
        /// Credit rows in display order. OnResize gives every row the same height and stacks them
        /// downward.
        /// </summary>
        private List<UIObject> credits = new List<UIObject>();

        /// <summary>
        /// Screen to show when the slide-out finishes. TransitionToScreen sets it, and
        /// OnTransitionOutEnd clears it after use, so a plain Hide shows no other screen
        /// afterwards.
        /// </summary>
        private Type targetScreenType;

        public CreditsScreen(UIManager uiManager) : base(uiManager)
        {
            UIObject fadedTile = new UIObject();
            fadedTile.Alpha = uiManager.tileFadedAlpha;
            fadedTile.Style = uiManager.tileFadedStyle;

            UIObject borderCutTile = new UIObject();
            borderCutTile.Style = uiManager.tileBorderCutStyle;

            // Index 2 is the border-cut tile, which OnResize places on the same row as the title.
            tiles.Add(fadedTile);
            tiles.Add(fadedTile.Clone());
            tiles.Add(borderCutTile);
            tiles.Add(fadedTile.Clone());

            foreach (UIObject tile in tiles)
            {
                AddUIObject(tile);
            }

            title = new UIObject();
            title.Style = uiManager.labelStyle;
            title.Text = "CREDITS";
            AddUIObject(title);

            // Each credit line is cloned from the previous one, so all of them keep the centred
            // label style. Each is added both to credits, for layout in OnResize, and to the
            // screen.
            UIObject creditGroup = new UIObject();
            creditGroup.Style = uiManager.centerLabelStyle;
            creditGroup.Text = "Unium is created by";
            credits.Add(creditGroup);
            AddUIObject(creditGroup);

            creditGroup = creditGroup.Clone();
            creditGroup.Text = "Ralleno Software";
            credits.Add(creditGroup);
            AddUIObject(creditGroup);

            creditGroup = creditGroup.Clone();
            // Empty text gives a blank spacer row that still takes a full row height in OnResize.
            creditGroup.Text = string.Empty;
            credits.Add(creditGroup);
            AddUIObject(creditGroup);

            creditGroup = creditGroup.Clone();
            creditGroup.Text = "Developed by Alex Morgan,";
            credits.Add(creditGroup);
            AddUIObject(creditGroup);

            creditGroup = creditGroup.Clone();
            creditGroup.Text = "Sam Rivera, Dana Holt";
            credits.Add(creditGroup);
            AddUIObject(creditGroup);

            creditGroup = creditGroup.Clone();
            creditGroup.Text = "Sound & Music by Robin Hale";
            credits.Add(creditGroup);
            AddUIObject(creditGroup);

            creditGroup = creditGroup.Clone();
            creditGroup.Text = string.Empty;
            credits.Add(creditGroup);
            AddUIObject(creditGroup);

            creditGroup = creditGroup.Clone();
            creditGroup.Text = "Thanks to Pat, Kim,";
            credits.Add(creditGroup);
            AddUIObject(creditGroup);

            creditGroup = creditGroup.Clone();
            creditGroup.Text = "Quinn, Casey, and Drew";
            credits.Add(creditGroup);
            AddUIObject(creditGroup);

            logo = new UIButton();
            logo.Style = uiManager.logoStyle;
            logo.OnClick += delegate
            {
                Application.OpenURL("http://www.ralleno.com");
            };
            AddUIObject(logo);

            rateApp = new UIButton();
            rateApp.Style = uiManager.ratingStyle;
            // The rating button is hidden on PC, and OnResize only positions it when the platform
            // is not PC.
            rateApp.Visible = !GameManager.isPlatformPC();
            rateApp.OnClick += delegate
            {
                // Opens a store page on Android or iPhone. On any other platform the click does
                // nothing.
                if (Application.platform == RuntimePlatform.Android)
                {
                    Application.OpenURL("market://details?id=YOUR_PACKAGE_NAME");
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Application.OpenURL("http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=YOUR_APP_ID&pageNumber=0&sortOrdering=2&type=Purple+Software&mt=8");
                }
            };
            AddUIObject(rateApp);
        }

        #region Public Methods

        public override void Show(bool left)
        {
            // The Visible check makes a repeated Show while already on screen do nothing, rather
            // than restarting the slide-in.
            if (!Visible)
            {
                StartTransitionIn(left);
            }
        }

        public override void Hide(bool left)
        {
            if (Visible)
            {
                StartTransitionOut(left);
            }
        }

        public override void TransitionToScreen(Type screenType)
        {
            // Only a visible screen can hand off. The target is stored and then shown by
            // OnTransitionOutEnd once the slide-out completes.
            if (Visible)
            {
                targetScreenType = screenType;
                StartTransitionOut(false);
            }
        }

        public override void Update()
        {
            // Escape is only honoured while the screen is visible and idle, so a key press
            // mid-slide cannot start a second transition. A null PreviousScreen makes Escape do
            // nothing.
            base.Update();

            if (Visible && TransitionState == TransitionState.None)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Type previousScreenType = uiManager.PreviousScreen;

                    if (previousScreenType != null)
                    {
                        TransitionToScreen(previousScreenType);
                    }
                }
            }

            float offsetX = 0;

            // When sliding in, the offset moves from a full screen width to zero; when sliding
            // out, it moves from zero to a full width. Example at 1280 pixels wide,
            // TransitionInLeft at 25%: -1280 * 0.75 = -960 pixels.
            switch (TransitionState)
            {
                case TransitionState.TransitionInLeft:
                    offsetX = Screen.width * -1 * (1 - TransitionPercentage);
                    break;
                case TransitionState.TransitionInRight:
                    offsetX = Screen.width * (1 - TransitionPercentage);
                    break;
                case TransitionState.TransitionOutLeft:
                    offsetX = Screen.width * -1 * TransitionPercentage;
                    break;
                case TransitionState.TransitionOutRight:
                    offsetX = Screen.width * TransitionPercentage;
                    break;
            }

            // The offset is only written while a transition runs. At rest, the value set by the
            // transition end hooks stays in place.
            if (TransitionState != TransitionState.None)
            {
                TransitionOffsetX = offsetX;
            }
        }

        public override void OnResize()
        {
            // Everything is laid out as fractions of the screen. tileHeight is a fraction of the
            // screen height.
            bool isWide = Screen.width > Screen.height;
            float tileHeight = 0.0625f;

            if (isWide)
            {
                tileHeight = 1.0f / 12;
            }

            // tilesLeft starts in pixels: 20% of the width minus a quarter tile, but never less
            // than the HUD height. It is then converted to a fraction of the width. Example at
            // 1280x720 landscape: 256 - 0.25 * 60 = 241 pixels, about 0.188.
            float tilesLeft = 0.2f * Screen.width - 0.25f * tileHeight * Screen.height;

            if (tilesLeft < UIManager.GetHUDHeightPercentage(Screen.width, Screen.height) * Screen.height)
            {
                tilesLeft = UIManager.GetHUDHeightPercentage(Screen.width, Screen.height) * Screen.height;
            }

            tilesLeft = tilesLeft / Screen.width;

            for (int i = 0; i < tiles.Count; i++)
            {
                tiles[i].Left = tilesLeft;
                // Converting the tile height into a width fraction keeps every tile square in
                // pixels: 60/1280 in the example.
                tiles[i].Width = tileHeight * Screen.height / Screen.width;
                tiles[i].Height = tileHeight;
            }

            // Landscape hides the top tile and places tile 1 half off the top edge. Portrait shows
            // all four tiles with tile 0 half off the top. Either way the border-cut tile lands at
            // 0.5 or 1.5 tile heights, which is the title's row.
            if (isWide)
            {
                tiles[0].Visible = false;
                tiles[1].Top = -0.5f * tileHeight;
            }
            else
            {
                tiles[0].Visible = true;
                tiles[0].Top = -0.5f * tileHeight;
                tiles[1].Top = tiles[0].Top + tileHeight;
            }

            tiles[2].Top = tiles[1].Top + tileHeight;
            tiles[3].Top = tiles[2].Top + tileHeight;

            GUIStyle style = title.Style;
            // The title font is fitted to the width from one tile right of the column to 90% of
            // the screen, capped at 1.4 tile heights in pixels.
            float width = Screen.width * 0.9f - tilesLeft * Screen.width - tileHeight * Screen.height;
            style.fontSize = UIManager.GetFontSizeForSpace(title.Text, style, Mathf.RoundToInt(1.4f * tileHeight * Screen.height), width);
            float firstCharWidth = UIManager.GetFirstCharacterWidth(title.Text, style);
            title.FontScale = (float)style.fontSize / Screen.height;
            // Centres the title's first character over the tile column, plus a small shift
            // proportional to the font size. The top is also raised slightly by the font scale.
            title.Left = (tilesLeft * Screen.width + 0.5f * (tileHeight * Screen.height - firstCharWidth) + style.fontSize * 0.035f) / Screen.width;
            title.Width = UIManager.GetStringWidth(title.Text, style) / Screen.width;
            title.Height = tileHeight;

            if (isWide)
            {
                title.Top = 0.5f * tileHeight - title.FontScale * 0.05f;
            }
            else
            {
                title.Top = 1.5f * tileHeight - title.FontScale * 0.05f;
            }

            float lineTop;
            float desiredHeight;
            float startTop;

            // Credits start one row below the title and may use 7 tile heights in landscape or 10
            // in portrait. startTop is where that block ends and the logo row begins: 2.5 + 7 =
            // 9.5, or 3.5 + 10 = 13.5.
            if (isWide)
            {
                lineTop = 2.5f * tileHeight;
                desiredHeight = 7 * tileHeight;
                startTop = 9.5f * tileHeight;
            }
            else
            {
                lineTop = 3.5f * tileHeight;
                desiredHeight = 10 * tileHeight;
                startTop = 13.5f * tileHeight;
            }

            // The block is split evenly between the nine lines but a row never exceeds one tile.
            // Landscape gets 7/9 of a tile; portrait gets 10/9, clamped to 1.
            float height = desiredHeight / credits.Count;

            if (height > tileHeight)
            {
                height = tileHeight;
            }

            // Leaves a margin of 1% of the screen height on each side.
            float lineWidth = 1 - 0.02f * Screen.height / Screen.width;
            int size = Mathf.RoundToInt(height * Screen.height);

            // Starts at the row height in pixels and shrinks to each line's fitted size, so every
            // line shares the smallest size at which all of them fit.
            for (int i = 0; i < credits.Count; i++)
            {
                int fittedSize = UIManager.GetFontSizeForSpace(credits[i].Text, credits[i].Style, size, lineWidth * Screen.width);
                size = Mathf.Min(fittedSize, size);
            }

            // Rows are stacked by advancing lineTop by the row height after each line.
            for (int i = 0; i < credits.Count; i++)
            {
                UIObject creditGroup = credits[i];
                creditGroup.FontScale = (float)size / Screen.height;
                creditGroup.Left = (1 - lineWidth) * 0.5f;
                creditGroup.Top = lineTop;
                creditGroup.Width = lineWidth;
                creditGroup.Height = height;
                lineTop += height;
            }

            // The logo is 1.9 tiles square in pixels, placed just below the credit block.
            logo.Width = tileHeight * 1.9f * Screen.height / Screen.width;
            logo.Height = tileHeight * 1.9f;
            logo.Top = startTop + tileHeight * 0.05f;

            if (GameManager.isPlatformPC())
            {
                logo.Left = (1 - logo.Width) * 0.5f;
            }
            else
            {
                // Off PC, the logo and the rating button split the leftover width into three equal
                // gaps. Example with a logo width of 0.1: leftOver is 0.8, the logo sits at 0.267,
                // the rating button at 0.633, leaving 0.267 on its right.
                float leftOver = 1 - logo.Width * 2;

                logo.Left = leftOver / 3;

                rateApp.Width = logo.Width;
                rateApp.Height = logo.Height;
                rateApp.Top = logo.Top;
                rateApp.Left = (leftOver * 2 / 3) + logo.Width;
            }

            base.OnResize();
        }

        #endregion

        #region Protected Methods

        protected override void OnTransitionInStart()
        {
            // Visible is set at the start of the slide-in so the screen is drawn while it moves.
            // BackScreen stays disabled until the slide ends.
            Visible = true;

            BackScreen backScreen = uiManager.GetScreen<BackScreen>();

            if (backScreen != null)
            {
                backScreen.Enabled = false;
            }

            // Starts a full width off-screen on the side it comes from, matching Update's offset
            // at 0%.
            TransitionOffsetX = (TransitionState == TransitionState.TransitionInLeft) ? -1 * Screen.width : Screen.width;
        }

        protected override void OnTransitionInEnd()
        {
            BackScreen backScreen = uiManager.GetScreen<BackScreen>();

            if (backScreen != null)
            {
                backScreen.Enabled = true;
            }

            // Zero is the resting position; once the state is None, Update stops writing the
            // offset.
            TransitionOffsetX = 0;
        }

        protected override void OnTransitionOutStart()
        {
            BackScreen backScreen = uiManager.GetScreen<BackScreen>();

            if (backScreen != null)
            {
                backScreen.Enabled = false;
            }
        }

        protected override void OnTransitionOutEnd()
        {
            // Hides the screen and parks it a full width off-screen on the side it left by. Any
            // queued target is shown with left set to true and then cleared, so it is used only
            // once.
            Visible = false;
            TransitionOffsetX = (TransitionState == TransitionState.TransitionOutLeft) ? -1 * Screen.width : Screen.width;

            if (targetScreenType != null)
            {
                uiManager.ShowScreen(targetScreenType, true);
                targetScreenType = null;
            }
        }

        #endregion
    }
}
