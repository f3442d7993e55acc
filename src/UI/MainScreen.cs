/*
 * Builds the main menu once from UIManager's styles: a column of 17 tiles, the title, and three
 * labelled buttons, each with a text-less twin that opens the same screen. OnResize derives every
 * size from one tile height. Left and Width are fractions of screen width; Top and Height are
 * fractions of screen height. A click plays the click sound, records the target screen and slides
 * the menu out. When the slide ends, the target screen and the back screen are shown. Buttons are
 * disabled for the whole of any slide and, after a slide-in, come back only if SetDisabledOverride
 * has not disabled them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Main menu: the game's title, a label button each for play, achievements and options, and
    /// a decorative tile column.
    /// </summary>
    public class MainScreen : UIScreen
    {
        private UIObject title;

        private UIButton playButton;
        private UIButton achievementsButton;
        private UIButton optionsButton;

        /// <summary>
        /// Each twin opens the same screen as its labelled button, and SetButtonsEnabled switches
        /// the two together.
        /// </summary>
        private UIButton playExtraButton;
        private UIButton achievementsExtraButton;
        private UIButton optionsExtraButton;

        /// <summary>
        /// OnResize positions these 17 tiles by index; the cut tiles at 2, 5, 7 and 9 line up with
        /// the title and button rows.
        /// </summary>
        private List<UIObject> tiles = new List<UIObject>();

        /// <summary>
        /// Set by SetDisabledOverride and read at the end of a slide-in, so buttons stay off after
        /// the slide while it is set.
        /// </summary>
        private bool disabledOverride;

        /// <summary>
        /// Set by Open and cleared in OnTransitionOutEnd. While it is null, a slide-out, such as
        /// one started by Hide, shows no other screen afterwards.
        /// </summary>
        private Type targetScreenType;

        public MainScreen(UIManager uiManager) : base(uiManager)
        {
            // The alpha comes from UIManager.tileFadedAlpha, which the scene sets to 0.3.
            UIObject fadedTile = new UIObject();
            fadedTile.Alpha = uiManager.tileFadedAlpha;
            fadedTile.Style = uiManager.tileFadedStyle;

            UIObject borderCutTile = new UIObject();
            borderCutTile.Style = uiManager.tileBorderCutStyle;

            UIObject neutralCutTile = new UIObject();
            neutralCutTile.Style = uiManager.tileNeutralCutStyle;

            // The order of these seventeen adds fixes the indices that OnResize places.
            tiles.Add(fadedTile);
            tiles.Add(fadedTile.Clone());
            tiles.Add(borderCutTile);
            tiles.Add(fadedTile.Clone());
            tiles.Add(fadedTile.Clone());
            tiles.Add(neutralCutTile);
            tiles.Add(fadedTile.Clone());
            tiles.Add(neutralCutTile.Clone());
            tiles.Add(fadedTile.Clone());
            tiles.Add(neutralCutTile.Clone());
            tiles.Add(fadedTile.Clone());
            tiles.Add(fadedTile.Clone());
            tiles.Add(fadedTile.Clone());
            tiles.Add(fadedTile.Clone());
            tiles.Add(fadedTile.Clone());
            tiles.Add(fadedTile.Clone());
            tiles.Add(fadedTile.Clone());

            foreach (UIObject tile in tiles)
            {
                AddUIObject(tile);
            }

            title = new UIObject();
            title.Style = uiManager.labelStyle;
            title.Text = "UNIUM";
            AddUIObject(title);

            playButton = new UIButton();
            playButton.Style = uiManager.labelStyle;
            playButton.Text = "Play";
            // Every button goes through Open, so each click plays the sound and slides the menu
            // out before the next screen appears.
            playButton.OnClick += delegate { Open(typeof(DifficultySelectScreen)); };
            AddUIObject(playButton);

            // Text-less twin of the label button. OnResize stretches it across the full row, so a
            // click anywhere in the row counts.
            playExtraButton = new UIButton();
            playExtraButton.Style = uiManager.labelStyle;
            playExtraButton.OnClick += delegate { Open(typeof(DifficultySelectScreen)); };
            AddUIObject(playExtraButton);

            achievementsButton = new UIButton();
            achievementsButton.Style = uiManager.labelStyle;
            achievementsButton.Text = "Achievements";
            achievementsButton.OnClick += delegate { Open(typeof(AchievementsScreen)); };
            AddUIObject(achievementsButton);

            achievementsExtraButton = new UIButton();
            achievementsExtraButton.Style = uiManager.labelStyle;
            achievementsExtraButton.OnClick += delegate { Open(typeof(AchievementsScreen)); };
            AddUIObject(achievementsExtraButton);

            optionsButton = new UIButton();
            optionsButton.Style = uiManager.labelStyle;
            optionsButton.Text = "Options";
            optionsButton.OnClick += delegate { Open(typeof(OptionsScreen)); };
            AddUIObject(optionsButton);

            optionsExtraButton = new UIButton();
            optionsExtraButton.Style = uiManager.labelStyle;
            optionsExtraButton.OnClick += delegate { Open(typeof(OptionsScreen)); };
            AddUIObject(optionsExtraButton);
        }

        #region Public Methods

        /// <summary>
        /// A slide-in starts only while the menu is hidden, so a repeated Show does nothing.
        /// </summary>
        public override void Show(bool left)
        {
            if (!Visible)
            {
                StartTransitionIn(left);
            }
        }

        /// <summary>
        /// Without a target set by Open, this slide-out ends with the menu hidden and no screen
        /// shown after it.
        /// </summary>
        public override void Hide(bool left)
        {
            if (Visible)
            {
                StartTransitionOut(left);
            }
        }

        /// <summary>
        /// Left empty: the main menu has no previous screen, and the back button is hidden on it.
        /// </summary>
        public override void TransitionToScreen(Type screenType)
        {
        }

        /// <summary>
        /// Stores the override so that OnTransitionInEnd can apply it later.
        /// </summary>
        public void SetDisabledOverride(bool disabled)
        {
            disabledOverride = disabled;
            // Buttons stay disabled during a slide regardless of the override; the transition end
            // re-applies it.
            SetButtonsEnabled(!disabled && TransitionState == TransitionState.None);
        }

        public override void Update()
        {
            base.Update();

            // Escape is ignored while hidden or mid-slide, so the quit request can only come from
            // the settled menu.
            if (Visible && TransitionState == TransitionState.None && Input.GetKeyDown(KeyCode.Escape))
            {
                uiManager.RequestQuit();
            }

            // The offset moves linearly with TransitionPercentage. For example, sliding in from
            // the left on a 1280 pixel screen, 25% through gives -960 and 100% gives 0. Sliding
            // out to the left goes from 0 to -1280.
            float offsetX = 0;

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

            // While idle the offset is left as the transition end set it: 0 after a slide-in, a
            // full screen width to one side after a slide-out.
            if (TransitionState != TransitionState.None)
            {
                TransitionOffsetX = offsetX;
            }
        }

        public override void OnResize()
        {
            bool isWide = Screen.width > Screen.height;
            // Portrait rows are 1/16 of the screen height, and wide rows are 1/12 of it.
            float tileHeight = 0.0625f;

            if (isWide)
            {
                tileHeight = 1.0f / 12;
            }

            // In pixels: 20% of the width less a quarter tile. For example, at 1280x720 the tile
            // is 60 px, so this gives 256 - 15 = 241 px. It is never less than the HUD's height in
            // pixels.
            float tilesLeft = 0.2f * Screen.width - 0.25f * tileHeight * Screen.height;

            if (tilesLeft < UIManager.GetHUDHeightPercentage(Screen.width, Screen.height) * Screen.height)
            {
                tilesLeft = UIManager.GetHUDHeightPercentage(Screen.width, Screen.height) * Screen.height;
            }

            tilesLeft = tilesLeft / Screen.width;

            for (int i = 0; i < tiles.Count; i++)
            {
                tiles[i].Left = tilesLeft;
                // The tile's pixel height is turned into a fraction of the width so tiles are
                // square: 60 / 1280 is about 0.047.
                tiles[i].Width = tileHeight * Screen.height / Screen.width;
                tiles[i].Height = tileHeight;
            }

            if (isWide)
            {
                // In wide layout tile 0 is hidden and tile 1 starts half a tile above the top
                // edge. Tiles 1 to 13 then reach 12.5/12 of the height, so half a tile hangs off
                // each end.
                tiles[0].Visible = false;
                tiles[1].Top = -0.5f * tileHeight;
            }
            else
            {
                tiles[0].Visible = true;
                // In portrait tile 0 takes that half-off top place, and the 17 tiles reach 16.5/16
                // of the height.
                tiles[0].Top = -0.5f * tileHeight;
                tiles[1].Top = tiles[0].Top + tileHeight;
            }

            // Each tile sits one row below the one before it. Tile 2 therefore lands at 0.5 tile
            // in wide layout and 1.5 tiles in portrait, the same rows the title's Top uses below.
            tiles[2].Top = tiles[1].Top + tileHeight;
            tiles[3].Top = tiles[2].Top + tileHeight;
            tiles[4].Top = tiles[3].Top + tileHeight;
            tiles[5].Top = tiles[4].Top + tileHeight;
            tiles[6].Top = tiles[5].Top + tileHeight;
            tiles[7].Top = tiles[6].Top + tileHeight;
            tiles[8].Top = tiles[7].Top + tileHeight;
            tiles[9].Top = tiles[8].Top + tileHeight;
            tiles[10].Top = tiles[9].Top + tileHeight;
            tiles[11].Top = tiles[10].Top + tileHeight;
            tiles[12].Top = tiles[11].Top + tileHeight;
            tiles[13].Top = tiles[12].Top + tileHeight;

            if (isWide)
            {
                tiles[14].Visible = false;
                tiles[15].Visible = false;
                tiles[16].Visible = false;
            }
            else
            {
                tiles[14].Visible = true;
                tiles[14].Top = tiles[13].Top + tileHeight;
                tiles[15].Visible = true;
                tiles[15].Top = tiles[14].Top + tileHeight;
                tiles[16].Visible = true;
                tiles[16].Top = tiles[15].Top + tileHeight;
            }

            GUIStyle style = title.Style;
            // The text space runs from the tile column's left edge to 90% of the width, less one
            // tile. At 1280x720 that is 1152 - 241 - 60 = 851 px.
            float width = Screen.width * 0.9f - tilesLeft * Screen.width - tileHeight * Screen.height;
            // The title's font size starts from 1.4 tile heights (84 px for a 60 px tile) and is
            // fitted to that width.
            style.fontSize = UIManager.GetFontSizeForSpace(title.Text, style, Mathf.RoundToInt(1.4f * tileHeight * Screen.height), width);
            float firstCharWidth = UIManager.GetFirstCharacterWidth(title.Text, style);
            // FontScale keeps the font size as a fraction of the screen height.
            title.FontScale = (float)style.fontSize / Screen.height;
            // The first character is centred over the tile column, then nudged right by 3.5% of
            // the font size. The buttons below use 2.5%.
            title.Left = (tilesLeft * Screen.width + 0.5f * (tileHeight * Screen.height - firstCharWidth) + style.fontSize * 0.035f) / Screen.width;
            title.Width = UIManager.GetStringWidth(title.Text, style) / Screen.width;
            title.Height = tileHeight;

            if (isWide)
            {
                // The title is lifted by 5% of its FontScale in both layouts.
                title.Top = 0.5f * tileHeight - title.FontScale * 0.05f;
            }
            else
            {
                title.Top = 1.5f * tileHeight - title.FontScale * 0.05f;
            }

            // All three labels share the smallest size that fits, starting from one row height,
            // so the longest label sets the size for all of them.
            int buttonFontSize = Mathf.RoundToInt(tileHeight * Screen.height);

            int newSize = UIManager.GetFontSizeForSpace(playButton.Text, playButton.Style, buttonFontSize, width);
            buttonFontSize = Mathf.Min(newSize, buttonFontSize);
            newSize = UIManager.GetFontSizeForSpace(achievementsButton.Text, achievementsButton.Style, buttonFontSize, width);
            buttonFontSize = Mathf.Min(newSize, buttonFontSize);
            newSize = UIManager.GetFontSizeForSpace(optionsButton.Text, optionsButton.Style, buttonFontSize, width);
            buttonFontSize = Mathf.Min(newSize, buttonFontSize);

            playButton.FontScale = (float)buttonFontSize / Screen.height;
            achievementsButton.FontScale = playButton.FontScale;
            optionsButton.FontScale = playButton.FontScale;

            // The twin covers the whole row from the tile column's left edge to the right edge of
            // the screen, at the same Top as its labelled button.
            playExtraButton.Left = tilesLeft;
            playExtraButton.Top = title.Top + 3 * tileHeight;
            playExtraButton.Width = 1 - tilesLeft;
            playExtraButton.Height = tileHeight;

            // The shared size is put on the style before measuring, so the first-character and
            // string widths are taken at the size the label will use.
            style = playButton.Style;
            style.fontSize = buttonFontSize;
            firstCharWidth = UIManager.GetFirstCharacterWidth(playButton.Text, style);
            playButton.Left = (tilesLeft * Screen.width + 0.5f * (tileHeight * Screen.height - firstCharWidth) + style.fontSize * 0.025f) / Screen.width;
            // The buttons sit 3, 5 and 7 rows below the title, the rows of the neutral cut tiles
            // 5, 7 and 9.
            playButton.Top = title.Top + 3 * tileHeight;
            playButton.Width = UIManager.GetStringWidth(playButton.Text, style) / Screen.width;
            playButton.Height = tileHeight;

            achievementsExtraButton.Left = tilesLeft;
            achievementsExtraButton.Top = playExtraButton.Top + 2 * tileHeight;
            achievementsExtraButton.Width = 1 - tilesLeft;
            achievementsExtraButton.Height = tileHeight;

            style = achievementsButton.Style;
            style.fontSize = buttonFontSize;
            firstCharWidth = UIManager.GetFirstCharacterWidth(achievementsButton.Text, style);
            achievementsButton.Left = (tilesLeft * Screen.width + 0.5f * (tileHeight * Screen.height - firstCharWidth) + style.fontSize * 0.025f) / Screen.width;
            achievementsButton.Top = playButton.Top + 2 * tileHeight;
            achievementsButton.Width = UIManager.GetStringWidth(achievementsButton.Text, style) / Screen.width;
            achievementsButton.Height = tileHeight;

            optionsExtraButton.Left = tilesLeft;
            optionsExtraButton.Top = achievementsExtraButton.Top + 2 * tileHeight;
            optionsExtraButton.Width = 1 - tilesLeft;
            optionsExtraButton.Height = tileHeight;

            style = optionsButton.Style;
            style.fontSize = buttonFontSize;
            firstCharWidth = UIManager.GetFirstCharacterWidth(optionsButton.Text, style);
            optionsButton.Left = (tilesLeft * Screen.width + 0.5f * (tileHeight * Screen.height - firstCharWidth) + style.fontSize * 0.025f) / Screen.width;
            optionsButton.Top = achievementsButton.Top + 2 * tileHeight;
            optionsButton.Width = UIManager.GetStringWidth(optionsButton.Text, style) / Screen.width;
            optionsButton.Height = tileHeight;

            base.OnResize();
        }

        #endregion

        #region Protected Methods

        protected override void OnTransitionInStart()
        {
            // The menu is made visible before it starts moving so the slide is drawn. The back
            // screen is disabled for as long as the menu is coming in.
            Visible = true;

            SetButtonsEnabled(false);

            BackScreen backScreen = uiManager.GetScreen<BackScreen>();

            if (backScreen != null)
            {
                backScreen.Enabled = false;
            }

            // The menu starts a full screen width off on the side it slides in from, so its first
            // frame does not appear at rest.
            TransitionOffsetX = (TransitionState == TransitionState.TransitionInLeft) ? -1 * Screen.width : Screen.width;
        }

        protected override void OnTransitionInEnd()
        {
            // Only here does the override take effect, once the slide-in has settled.
            SetButtonsEnabled(!disabledOverride);

            BackScreen backScreen = uiManager.GetScreen<BackScreen>();

            if (backScreen != null)
            {
                backScreen.Enabled = true;
            }

            TransitionOffsetX = 0;
        }

        protected override void OnTransitionOutStart()
        {
            // Turning the buttons off at once stops a second click during the slide from changing
            // the target.
            SetButtonsEnabled(false);
        }

        protected override void OnTransitionOutEnd()
        {
            Visible = false;
            // The menu is parked a full width off on the side it left towards.
            TransitionOffsetX = (TransitionState == TransitionState.TransitionOutLeft) ? -1 * Screen.width : Screen.width;

            if (targetScreenType != null)
            {
                // The target is shown before the back screen, and the target is then cleared so
                // that a later Hide does not reopen it.
                uiManager.ShowScreen(targetScreenType, false);
                uiManager.ShowScreen(typeof(BackScreen), false);
                targetScreenType = null;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// All six buttons switch together, so a twin is never clickable while its labelled button
        /// is not.
        /// </summary>
        private void SetButtonsEnabled(bool enabled)
        {
            playButton.Enabled = enabled;
            achievementsButton.Enabled = enabled;
            optionsButton.Enabled = enabled;

            playExtraButton.Enabled = enabled;
            achievementsExtraButton.Enabled = enabled;
            optionsExtraButton.Enabled = enabled;
        }

        private void Open(Type screenType)
        {
            uiManager.SoundManager.PlaySound(uiManager.buttonClickAudioClip);
            // The target must be set before the slide starts because OnTransitionOutEnd reads it.
            // The menu always leaves to the left.
            targetScreenType = screenType;
            StartTransitionOut(true);
        }

        #endregion
    }
}
