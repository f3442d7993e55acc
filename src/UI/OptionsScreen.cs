/*
 * Builds and runs the options page: a vertical column of square tiles, some of them checkboxes,
 * with a text label beside each checkbox that toggles the same setting. Every toggle flips a flag
 * on uiManager.GameManager and plays the click sound. A checkbox click flips its own tick, while a
 * label click copies the new flag back into the tick. OnResize places everything in
 * screen-relative units derived from one cell size. The transition hooks disable all controls
 * while the page slides, then show the screen stored in targetScreenType once it has left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI {

    public class OptionsScreen : UIScreen
    {
        private UIObject title;

        private UICheckBox backtraceCheckBox;
        private UICheckBox hintsCheckBox;
        private UICheckBox soundCheckBox;
        private UICheckBox tileSoundCheckBox;
        private UICheckBox musicCheckBox;
        private UICheckBox fullscreenCheckBox;

        private UIButton backtraceButton;
        private UIButton hintsButton;
        private UIButton soundButton;
        private UIButton tileSoundButton;
        private UIButton musicButton;
        private UIButton fullscreenButton;
        private UIButton creditsButton;
        private UIButton creditsExtraButton;

        /// <summary>
        /// Tile column in top-to-bottom order; OnResize positions the tiles by index 0 to 16, so
        /// adding, removing or reordering entries here must be matched there.
        /// </summary>
        private List<UIObject> tiles = new List<UIObject>();
        /// <summary>
        /// Screen to show when the slide-out finishes; set by TransitionToScreen and OnCredits,
        /// cleared in OnTransitionOutEnd after use.
        /// </summary>
        private Type targetScreenType;

        /// <summary>
        /// Sound flag seen at the last tile-sound refresh, so the per-frame check re-applies
        /// enabled state and alpha only when Sound changes.
        /// </summary>
        private bool lastSoundState;

        public OptionsScreen(UIManager uiManager)
            : base(uiManager)
        {
            // Template for the plain, dimmed tiles; every other filler tile is a clone of it.
            UIObject fadedTile = new UIObject();
            fadedTile.Alpha = uiManager.tileFadedAlpha;
            fadedTile.Style = uiManager.tileFadedStyle;

            UIObject borderCut = new UIObject();
            borderCut.Style = uiManager.tileBorderCutStyle;

            UIObject neutralCut = new UIObject();
            neutralCut.Style = uiManager.tileNeutralCutStyle;

            backtraceCheckBox = new UICheckBox();
            backtraceCheckBox.UncheckedStyle = uiManager.tileNeutralStyle;
            backtraceCheckBox.CheckedStyle = uiManager.tileCheckedStyle;
            // The clones are taken before Checked or any click handler is set below, so they share
            // only the two styles.
            hintsCheckBox = backtraceCheckBox.Clone();
            soundCheckBox = backtraceCheckBox.Clone();
            musicCheckBox = backtraceCheckBox.Clone();

            backtraceCheckBox.Checked = uiManager.GameManager.Backtrace;
            // Passes false because the checkbox's own handler has already flipped its tick; the
            // label buttons pass true instead.
            backtraceCheckBox.OnClick += delegate
            {
                OnBacktrace(false);
            };
            // Inverted: the box is ticked when hints are off, matching the "Hide Hints" label;
            // OnHints keeps the same inversion.
            hintsCheckBox.Checked = !uiManager.GameManager.Hints;
            hintsCheckBox.OnClick += delegate
            {
                OnHints(false);
            };
            soundCheckBox.Checked = uiManager.GameManager.Sound;
            soundCheckBox.OnClick += delegate
            {
                OnSound(false);
            };

            musicCheckBox.Checked = uiManager.GameManager.Music;
            musicCheckBox.OnClick += delegate
            {
                OnMusic(false);
            };

            // Rows 0 and 14 to 16 show only in portrait. Row 8 is a plain tile; the tile-sound
            // checkbox is placed one cell to its right in the same row.
            tiles.Add(fadedTile);
            tiles.Add(fadedTile.Clone());
            tiles.Add(borderCut);
            tiles.Add(fadedTile.Clone());
            tiles.Add(fadedTile.Clone());
            tiles.Add(backtraceCheckBox);
            tiles.Add(hintsCheckBox);
            tiles.Add(soundCheckBox);
            tiles.Add(fadedTile.Clone());
            tiles.Add(musicCheckBox);

            // Stays null off PC, as does fullscreenButton; every later use sits behind
            // isPlatformPC, and row 10 falls back to a plain tile so the count stays 17.
            fullscreenCheckBox = null;
            if (GameManager.isPlatformPC())
            {
                fullscreenCheckBox = backtraceCheckBox.Clone();
                fullscreenCheckBox.Checked = uiManager.GameManager.Fullscreen;
                fullscreenCheckBox.OnClick += delegate
                {
                    OnFullscreen(false);
                };
                tiles.Add(fullscreenCheckBox);
            }
            else
            {
                tiles.Add(fadedTile.Clone());
            }

            tiles.Add(neutralCut);
            tiles.Add(fadedTile.Clone());
            tiles.Add(fadedTile.Clone());
            tiles.Add(fadedTile.Clone());
            tiles.Add(fadedTile.Clone());
            tiles.Add(fadedTile.Clone());

            foreach (UIObject tile in tiles)
            {
                this.AddUIObject(tile);
            }

            title = new UIObject();
            title.Style = uiManager.labelStyle;
            title.Text = "OPTIONS";
            this.AddUIObject(title);

            backtraceButton = new UIButton();
            backtraceButton.Style = uiManager.labelStyle;
            backtraceButton.Text = "Quick Erase";
            backtraceButton.OnClick += delegate
            {
                OnBacktrace(true);
            };
            this.AddUIObject(backtraceButton);

            hintsButton = new UIButton();
            hintsButton.Style = uiManager.labelStyle;
            hintsButton.Text = "Hide Hints";
            hintsButton.OnClick += delegate
            {
                OnHints(true);
            };
            this.AddUIObject(hintsButton);

            soundButton = new UIButton();
            soundButton.Style = uiManager.labelStyle;
            soundButton.Text = "Sound";
            soundButton.OnClick += delegate
            {
                OnSound(true);
            };
            this.AddUIObject(soundButton);

            // Built on its own instead of cloned, and kept out of tiles so OnResize can indent it
            // beside row 8.
            tileSoundCheckBox = new UICheckBox();
            tileSoundCheckBox.UncheckedStyle = uiManager.tileNeutralStyle;
            tileSoundCheckBox.CheckedStyle = uiManager.tileCheckedStyle;
            tileSoundCheckBox.Checked = uiManager.GameManager.TileSound;
            tileSoundCheckBox.OnClick += delegate
            {
                OnTileSound(false);
            };
            this.AddUIObject(tileSoundCheckBox);

            tileSoundButton = new UIButton();
            tileSoundButton.Style = uiManager.labelStyle;
            tileSoundButton.Text = "Tile Sound";
            tileSoundButton.OnClick += delegate
            {
                OnTileSound(true);
            };
            this.AddUIObject(tileSoundButton);
            // Forced so enabled state and alpha match the Sound setting from the start, whatever
            // lastSoundState holds by default.
            UpdateTileSoundButtonState(true);

            musicButton = new UIButton();
            musicButton.Style = uiManager.labelStyle;
            musicButton.Text = "Music";
            musicButton.OnClick += delegate
            {
                OnMusic(true);
            };
            this.AddUIObject(musicButton);

            if (GameManager.isPlatformPC())
            {
                fullscreenButton = new UIButton();
                fullscreenButton.Style = uiManager.labelStyle;
                fullscreenButton.Text = "Fullscreen";
                fullscreenButton.OnClick += delegate
                {
                    OnFullscreen(true);
                };
                this.AddUIObject(fullscreenButton);
            }

            creditsButton = new UIButton();
            creditsButton.Style = uiManager.labelStyle;
            creditsButton.Text = "Credits";
            creditsButton.OnClick += OnCredits;
            this.AddUIObject(creditsButton);

            // Has no text; OnResize stretches it across the credits row so a click anywhere on
            // that row opens credits.
            creditsExtraButton = new UIButton();
            creditsExtraButton.Style = uiManager.labelStyle;
            creditsExtraButton.OnClick += OnCredits;
            this.AddUIObject(creditsExtraButton);
        }

        /// <summary>
        /// Guarded by Visible, which turns true at the start of the slide-in, so a repeated request
        /// does not restart it.
        /// </summary>
        public override void Show(bool left)
        {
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

        /// <summary>
        /// Remembers the target and hides the back screen before sliding out with left set to
        /// false; OnTransitionOutEnd then shows the target. Ignored while the page is not visible.
        /// </summary>
        public override void TransitionToScreen(Type screenType)
        {
            if (Visible)
            {
                targetScreenType = screenType;
                this.uiManager.HideScreen(typeof(BackScreen), false);
                StartTransitionOut(false);
            }
        }

        public override void Update()
        {
            base.Update();

            // Input and the tile-sound refresh run only when fully shown and idle, so Escape
            // cannot start a second slide mid-transition.
            if (Visible && TransitionState == TransitionState.None)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // Escape goes back to whatever screen uiManager reports as previous; with
                    // none, the key is ignored.
                    Type previousScreenType = uiManager.PreviousScreen;
                    if (previousScreenType != null)
                    {
                        TransitionToScreen(previousScreenType);
                    }
                }

                // Catches Sound changes made elsewhere; without force this does nothing while the
                // flag is unchanged.
                UpdateTileSoundButtonState(false);
            }

            // Slides the whole page sideways. Entering, the offset shrinks toward zero from a full
            // screen width on the chosen side; leaving, it grows from zero. On an 800-pixel-wide
            // screen at a percentage of 0.25, TransitionInLeft gives -600 and TransitionOutRight
            // gives 200.
            switch (TransitionState)
            {
                case TransitionState.TransitionInLeft:
                    this.TransitionOffsetX = -1 * UnityEngine.Screen.width * (1 - this.TransitionPercentage);
                    break;
                case TransitionState.TransitionInRight:
                    this.TransitionOffsetX = UnityEngine.Screen.width * (1 - this.TransitionPercentage);
                    break;
                case TransitionState.TransitionOutLeft:
                    this.TransitionOffsetX = -1 * UnityEngine.Screen.width * this.TransitionPercentage;
                    break;
                case TransitionState.TransitionOutRight:
                    this.TransitionOffsetX = UnityEngine.Screen.width * this.TransitionPercentage;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Every position and size is a fraction of the screen: vertical values of its height,
        /// horizontal ones of its width. Pixel lengths are computed first and divided down, which
        /// is why many lines multiply by height and divide by width.
        /// </summary>
        public override void OnResize()
        {
            bool isLandscape = UnityEngine.Screen.width > UnityEngine.Screen.height;
            float cellWidthRelH = 1.0f / 16; // Ratio of cell width to screen height in portrait mode
            if (isLandscape)
            {
                // Landscape uses bigger cells: 1/12 of the height instead of 1/16.
                cellWidthRelH = 1.0f / 12;
            }
            float tilesLeft = 0.2f * UnityEngine.Screen.width - 0.25f * cellWidthRelH * UnityEngine.Screen.height; // Left of tiles prior to clamping
            // Keeps the column clear of the HUD margin, taken in pixels as a fraction of height.
            // For 1280x720 landscape the cell is 60 px and the unclamped left is 256 - 15 = 241
            // px.
            if (tilesLeft < UIManager.GetHUDHeightPercentage(UnityEngine.Screen.width, UnityEngine.Screen.height) * UnityEngine.Screen.height)
            {
                tilesLeft = UIManager.GetHUDHeightPercentage(UnityEngine.Screen.width, UnityEngine.Screen.height) * UnityEngine.Screen.height; // Smallest allowed left
            }
            tilesLeft /= UnityEngine.Screen.width; // Relative left
            // Converts the cell's pixel size to a width fraction so tiles stay square: a 60-pixel
            // cell on a 1280-wide screen is 60 / 1280 = 0.046875 of the width.
            float tilesOnScreenWidth = cellWidthRelH * UnityEngine.Screen.height / UnityEngine.Screen.width;
            for (int tileIndex = 0; tileIndex < tiles.Count; ++tileIndex)
            {
                tiles[tileIndex].Left = tilesLeft;
                tiles[tileIndex].Width = tilesOnScreenWidth;
                tiles[tileIndex].Height = cellWidthRelH;
            }

            // First and last tiles are only visible in portrait mode
            if (isLandscape)
            {
                // In landscape row 0 is hidden and row 1 starts half a cell above the top, so the
                // 13 visible rows span -0.5 to 12.5 cells of 1/12 each, overflowing by half a cell
                // at top and bottom. Portrait does the same with 17 rows of 1/16.
                tiles[0].Visible = false;
                tiles[1].Top = -0.5f * cellWidthRelH;
            }
            else
            {
                tiles[0].Visible = true;
                tiles[0].Top = -0.5f * cellWidthRelH;
                tiles[1].Top = tiles[0].Top + cellWidthRelH;
            }
            // Each following row sits exactly one cell below the previous one; the title lines up
            // with row 2.
            tiles[2].Top = tiles[1].Top + cellWidthRelH;
            tiles[3].Top = tiles[2].Top + cellWidthRelH;
            tiles[4].Top = tiles[3].Top + cellWidthRelH;
            tiles[5].Top = tiles[4].Top + cellWidthRelH;
            tiles[6].Top = tiles[5].Top + cellWidthRelH;
            tiles[7].Top = tiles[6].Top + cellWidthRelH;
            tiles[8].Top = tiles[7].Top + cellWidthRelH;
            tiles[9].Top = tiles[8].Top + cellWidthRelH;
            tiles[10].Top = tiles[9].Top + cellWidthRelH;
            tiles[11].Top = tiles[10].Top + cellWidthRelH;
            tiles[12].Top = tiles[11].Top + cellWidthRelH;
            tiles[13].Top = tiles[12].Top + cellWidthRelH;
            if (isLandscape)
            {
                tiles[14].Visible = false;
                tiles[15].Visible = false;
                tiles[16].Visible = false;
            }
            else
            {
                tiles[14].Visible = true;
                tiles[14].Top = tiles[13].Top + cellWidthRelH;
                tiles[15].Visible = true;
                tiles[15].Top = tiles[14].Top + cellWidthRelH;
                tiles[16].Visible = true;
                tiles[16].Top = tiles[15].Top + cellWidthRelH;
            }

            // The title's font size is bounded by 1.4 cells in pixels and by the width from the
            // column's left to 90% of the screen, less one cell.
            GUIStyle titleStyle = title.Style;
            float maximumWidth = UnityEngine.Screen.width * 0.9f - (tilesLeft * UnityEngine.Screen.width) - (cellWidthRelH * UnityEngine.Screen.height);
            titleStyle.fontSize = UIManager.GetFontSizeForSpace(title.Text, titleStyle, Mathf.RoundToInt(1.4f * cellWidthRelH * UnityEngine.Screen.height), maximumWidth);
            float firstCharWidth = UIManager.GetFirstCharacterWidth(title.Text, titleStyle);
            title.FontScale = titleStyle.fontSize / (float)UnityEngine.Screen.height;
            // Centers the title's first letter over the tile column: half of the cell width minus
            // that letter's width, plus a nudge of 3.5% of the font size.
            title.Left = (tilesLeft * UnityEngine.Screen.width + 0.5f * (cellWidthRelH * UnityEngine.Screen.height - firstCharWidth) + titleStyle.fontSize * 0.035f) / UnityEngine.Screen.width;
            title.Width = UIManager.GetStringWidth(title.Text, titleStyle) / UnityEngine.Screen.width;
            title.Height = cellWidthRelH;
            // Either way the title lands on the row of tile 2, at 0.5 cells in landscape and 1.5
            // in portrait, raised slightly by 5% of its font scale.
            if (isLandscape)
            {
                title.Top = 0.5f * cellWidthRelH - title.FontScale * 0.05f;
            }
            else
            {
                title.Top = 1.5f * cellWidthRelH - title.FontScale * 0.05f;
            }

            // Labels start 1.25 cells right of the column's left, one cell of checkbox plus a
            // quarter-cell gap, and may reach 90% of the screen width. For 1280x720 landscape:
            // start 241 + 75 = 316 px, width 1152 - 316 = 836 px.
            float desiredButtonWidth = UnityEngine.Screen.width * 0.9f - (tilesLeft * UnityEngine.Screen.width) - (1.25f * cellWidthRelH * UnityEngine.Screen.height);
            // A full cell height in pixels is the upper limit for every label.
            int labelFontSize = Mathf.RoundToInt(cellWidthRelH * UnityEngine.Screen.height);
            int desiredFontSize = UIManager.GetFontSizeForSpace(backtraceButton.Text, backtraceButton.Style, labelFontSize, desiredButtonWidth);
            labelFontSize = Mathf.Min(desiredFontSize, labelFontSize);
            desiredFontSize = UIManager.GetFontSizeForSpace(hintsButton.Text, hintsButton.Style, labelFontSize, desiredButtonWidth);
            // Each step shrinks the shared font size to the largest one that fits every label
            // checked so far, so all option labels end up the same size.
            labelFontSize = Mathf.Min(desiredFontSize, labelFontSize);
            desiredFontSize = UIManager.GetFontSizeForSpace(soundButton.Text, soundButton.Style, labelFontSize, desiredButtonWidth);
            labelFontSize = Mathf.Min(desiredFontSize, labelFontSize);
            desiredFontSize = UIManager.GetFontSizeForSpace(musicButton.Text, musicButton.Style, labelFontSize, desiredButtonWidth);
            labelFontSize = Mathf.Min(desiredFontSize, labelFontSize);
            if (GameManager.isPlatformPC())
            {
                desiredFontSize = UIManager.GetFontSizeForSpace(fullscreenButton.Text, fullscreenButton.Style, labelFontSize, desiredButtonWidth);
                labelFontSize = Mathf.Min(desiredFontSize, labelFontSize);
            }
            // Credits is measured against a one-cell indent, like the title, since it sits over
            // the tile column rather than beside it.
            desiredFontSize = UIManager.GetFontSizeForSpace(creditsButton.Text, creditsButton.Style, labelFontSize, UnityEngine.Screen.width * 0.9f - (tilesLeft * UnityEngine.Screen.width) - (cellWidthRelH * UnityEngine.Screen.height));
            labelFontSize = Mathf.Min(desiredFontSize, labelFontSize);

            // All labels share one scale, the final minimum, expressed as a fraction of screen
            // height.
            backtraceButton.FontScale = labelFontSize / (float)UnityEngine.Screen.height;
            hintsButton.FontScale = backtraceButton.FontScale;
            soundButton.FontScale = backtraceButton.FontScale;
            musicButton.FontScale = backtraceButton.FontScale;
            creditsButton.FontScale = backtraceButton.FontScale;
            if (GameManager.isPlatformPC())
            {
                fullscreenButton.FontScale = backtraceButton.FontScale;
            }

            desiredButtonWidth /= UnityEngine.Screen.width; // Desired width to relative width
            backtraceButton.Left = (tilesLeft * UnityEngine.Screen.width + 1.25f * cellWidthRelH * UnityEngine.Screen.height) / UnityEngine.Screen.width;
            // Three cells below the title puts the first label on the backtrace checkbox row (tile
            // 5); each following label drops one cell.
            backtraceButton.Top = title.Top + 3 * cellWidthRelH;
            backtraceButton.Width = desiredButtonWidth;
            backtraceButton.Height = cellWidthRelH;
            hintsButton.Left = (tilesLeft * UnityEngine.Screen.width + 1.25f * cellWidthRelH * UnityEngine.Screen.height) / UnityEngine.Screen.width;
            hintsButton.Top = backtraceButton.Top + cellWidthRelH;
            hintsButton.Width = desiredButtonWidth;
            hintsButton.Height = cellWidthRelH;
            soundButton.Left = (tilesLeft * UnityEngine.Screen.width + 1.25f * cellWidthRelH * UnityEngine.Screen.height) / UnityEngine.Screen.width;
            soundButton.Top = hintsButton.Top + cellWidthRelH;
            soundButton.Width = desiredButtonWidth;
            soundButton.Height = cellWidthRelH;

            // Indented one cell right of the column, on the row of tile 8: 6.5 cells in landscape,
            // 7.5 in portrait, the same values tile 8 gets above.
            tileSoundCheckBox.Left = tilesLeft + cellWidthRelH * UnityEngine.Screen.height / UnityEngine.Screen.width;
            tileSoundCheckBox.Top = isLandscape ? 6.5f * cellWidthRelH : 7.5f * cellWidthRelH;
            tileSoundCheckBox.Width = cellWidthRelH * UnityEngine.Screen.height / UnityEngine.Screen.width;
            tileSoundCheckBox.Height = cellWidthRelH;
            tileSoundButton.FontScale = soundButton.FontScale;
            // Its label starts 1.25 cells past the indented box and is one cell narrower, so it
            // ends at the same right edge as the other labels.
            tileSoundButton.Left = tileSoundCheckBox.Left + 1.25f * cellWidthRelH * UnityEngine.Screen.height / UnityEngine.Screen.width;
            tileSoundButton.Top = soundButton.Top + cellWidthRelH;
            tileSoundButton.Width = desiredButtonWidth - cellWidthRelH * UnityEngine.Screen.height / UnityEngine.Screen.width;
            tileSoundButton.Height = cellWidthRelH;

            musicButton.Left = (tilesLeft * UnityEngine.Screen.width + 1.25f * cellWidthRelH * UnityEngine.Screen.height) / UnityEngine.Screen.width;
            // Two cells below Sound, skipping the tile-sound row, lands on the music checkbox
            // (tile 9); fullscreen follows on tile 10.
            musicButton.Top = soundButton.Top + 2 * cellWidthRelH;
            musicButton.Width = desiredButtonWidth;
            musicButton.Height = cellWidthRelH;
            if (GameManager.isPlatformPC())
            {
                fullscreenButton.Left = (tilesLeft * UnityEngine.Screen.width + 1.25f * cellWidthRelH * UnityEngine.Screen.height) / UnityEngine.Screen.width;
                fullscreenButton.Top = musicButton.Top + cellWidthRelH;
                fullscreenButton.Width = desiredButtonWidth;
                fullscreenButton.Height = cellWidthRelH;
            }

            // Six cells below the first label is the neutral-cut row (tile 11); this button spans
            // from the column to the right screen edge.
            creditsExtraButton.Left = tilesLeft;
            creditsExtraButton.Top = backtraceButton.Top + 6 * cellWidthRelH;
            creditsExtraButton.Width = 1.0f - tilesLeft;
            creditsExtraButton.Height = cellWidthRelH;

            // Reuses the local for the credits style; its font size is set to the shared label
            // size before the text is measured.
            titleStyle = creditsButton.Style;
            titleStyle.fontSize = labelFontSize;
            firstCharWidth = UIManager.GetFirstCharacterWidth(creditsButton.Text, titleStyle);
            // Same first-letter centering as the title, with a nudge of 2.5% of the font size.
            creditsButton.Left = (tilesLeft * UnityEngine.Screen.width + 0.5f * (cellWidthRelH * UnityEngine.Screen.height - firstCharWidth) + titleStyle.fontSize * 0.025f) / UnityEngine.Screen.width;
            creditsButton.Top = backtraceButton.Top + 6 * cellWidthRelH;
            creditsButton.Width = UIManager.GetStringWidth(creditsButton.Text, titleStyle) / UnityEngine.Screen.width;
            creditsButton.Height = cellWidthRelH;

            base.OnResize();
        }

        protected override void OnTransitionInStart()
        {
            // Must turn visible before sliding in, since Show starts a transition only while the
            // page is not visible.
            this.Visible = true;

            // Every control, plus the back screen if one is registered, is disabled for the slide
            // so no click lands mid-transition.
            this.backtraceCheckBox.Enabled = false;
            this.backtraceButton.Enabled = false;
            this.hintsCheckBox.Enabled = false;
            this.hintsButton.Enabled = false;
            this.soundCheckBox.Enabled = false;
            this.soundButton.Enabled = false;
            this.tileSoundCheckBox.Enabled = false;
            this.tileSoundButton.Enabled = false;
            this.musicCheckBox.Enabled = false;
            this.musicButton.Enabled = false;
            this.creditsButton.Enabled = false;
            this.creditsExtraButton.Enabled = false;
            if (GameManager.isPlatformPC())
            {
                this.fullscreenCheckBox.Enabled = false;
                this.fullscreenButton.Enabled = false;
            }
            BackScreen backScreen = this.uiManager.GetScreen<BackScreen>();
            if (backScreen != null)
            {
                backScreen.Enabled = false;
            }

            // Places the page a full width off-screen on the entry side, so nothing is drawn in
            // its final spot before Update sets the first offset.
            this.TransitionOffsetX = this.TransitionState == TransitionState.TransitionInLeft ? -1 * UnityEngine.Screen.width : UnityEngine.Screen.width;
        }

        protected override void OnTransitionInEnd()
        {
            this.backtraceCheckBox.Enabled = true;
            this.backtraceButton.Enabled = true;
            this.hintsCheckBox.Enabled = true;
            this.hintsButton.Enabled = true;
            this.soundCheckBox.Enabled = true;
            this.soundButton.Enabled = true;
            this.musicCheckBox.Enabled = true;
            this.musicButton.Enabled = true;
            this.creditsButton.Enabled = true;
            this.creditsExtraButton.Enabled = true;
            // Tile-sound controls are left to this forced refresh instead of being enabled
            // outright, so they stay disabled and dimmed while Sound is off.
            UpdateTileSoundButtonState(true);
            if (GameManager.isPlatformPC())
            {
                this.fullscreenCheckBox.Enabled = true;
                this.fullscreenButton.Enabled = true;
            }
            BackScreen backScreen = this.uiManager.GetScreen<BackScreen>();
            if (backScreen != null)
            {
                backScreen.Enabled = true;
            }

            this.TransitionOffsetX = 0;
        }

        /// <summary>
        /// No offset is set here; Update grows it from zero. Tile-sound controls stay disabled
        /// because Update skips its refresh while a transition runs.
        /// </summary>
        protected override void OnTransitionOutStart()
        {
            this.backtraceCheckBox.Enabled = false;
            this.backtraceButton.Enabled = false;
            this.hintsCheckBox.Enabled = false;
            this.hintsButton.Enabled = false;
            this.soundCheckBox.Enabled = false;
            this.soundButton.Enabled = false;
            this.tileSoundCheckBox.Enabled = false;
            this.tileSoundButton.Enabled = false;
            this.musicCheckBox.Enabled = false;
            this.musicButton.Enabled = false;
            this.creditsButton.Enabled = false;
            this.creditsExtraButton.Enabled = false;
            BackScreen backScreen = this.uiManager.GetScreen<BackScreen>();
            if (backScreen != null)
            {
                backScreen.Enabled = false;
            }
            if (GameManager.isPlatformPC())
            {
                this.fullscreenCheckBox.Enabled = false;
                this.fullscreenButton.Enabled = false;
            }
        }

        protected override void OnTransitionOutEnd()
        {
            // Parks the page a full width off-screen on the side it left by, then shows the stored
            // target once and clears it.
            this.Visible = false;

            this.TransitionOffsetX = this.TransitionState == TransitionState.TransitionOutLeft ? -1 * UnityEngine.Screen.width : UnityEngine.Screen.width;

            if (targetScreenType != null)
            {
                // The second argument is false only for CreditsScreen; OnCredits also leaves with
                // left set to true, while TransitionToScreen leaves with false.
                this.uiManager.ShowScreen(targetScreenType, targetScreenType != typeof(CreditsScreen));
                targetScreenType = null;
            }
        }

        /// <summary>
        /// Shared by the checkbox (updateCheck false, its tick already flipped itself) and the
        /// label (true, tick copied from the new flag).
        /// </summary>
        private void OnBacktrace(bool updateCheck)
        {
            this.uiManager.GameManager.Backtrace = !this.uiManager.GameManager.Backtrace;
            this.uiManager.SoundManager.PlaySound(this.uiManager.buttonClickAudioClip);
            if (updateCheck)
            {
                this.backtraceCheckBox.Checked = this.uiManager.GameManager.Backtrace;
            }
        }

        /// <summary>
        /// The tick is the inverse of Hints, as in the constructor.
        /// </summary>
        private void OnHints(bool updateCheck)
        {
            this.uiManager.GameManager.Hints = !this.uiManager.GameManager.Hints;
            this.uiManager.SoundManager.PlaySound(this.uiManager.buttonClickAudioClip);
            if (updateCheck)
            {
                this.hintsCheckBox.Checked = !this.uiManager.GameManager.Hints;
            }
        }

        private void OnSound(bool updateCheck)
        {
            this.uiManager.GameManager.Sound = !this.uiManager.GameManager.Sound;
            this.uiManager.SoundManager.PlaySound(this.uiManager.buttonClickAudioClip);
            if (updateCheck)
            {
                this.soundCheckBox.Checked = this.uiManager.GameManager.Sound;
            }
            // Sound gates the tile-sound controls, so they are refreshed right after it changes.
            UpdateTileSoundButtonState(false);
        }

        private void OnTileSound(bool updateCheck)
        {
            this.uiManager.GameManager.TileSound = !this.uiManager.GameManager.TileSound;
            this.uiManager.SoundManager.PlaySound(this.uiManager.buttonClickAudioClip);
            if (updateCheck)
            {
                this.tileSoundCheckBox.Checked = this.uiManager.GameManager.TileSound;
            }
        }

        private void OnMusic(bool updateCheck)
        {
            this.uiManager.GameManager.Music = !this.uiManager.GameManager.Music;
            this.uiManager.SoundManager.PlaySound(this.uiManager.buttonClickAudioClip);
            if (updateCheck)
            {
                this.musicCheckBox.Checked = this.uiManager.GameManager.Music;
            }
        }

        private void OnFullscreen(bool updateCheck)
        {
            this.uiManager.GameManager.Fullscreen = !this.uiManager.GameManager.Fullscreen;
            this.uiManager.SoundManager.PlaySound(this.uiManager.buttonClickAudioClip);
            if (updateCheck)
            {
                this.fullscreenCheckBox.Checked = this.uiManager.GameManager.Fullscreen;
            }
        }

        /// <summary>
        /// Unlike TransitionToScreen, this does not hide the back screen, and it slides out with
        /// left set to true.
        /// </summary>
        private void OnCredits()
        {
            this.uiManager.SoundManager.PlaySound(this.uiManager.buttonClickAudioClip);
            this.targetScreenType = typeof(CreditsScreen);
            StartTransitionOut(true);
        }

        /// <summary>
        /// With Sound on, enables the tile-sound box and label at full alpha; with it off, disables
        /// them and dims them to 0.6. Without force it acts only when Sound differs from
        /// lastSoundState.
        /// </summary>
        private void UpdateTileSoundButtonState(bool force)
        {
            if (lastSoundState != uiManager.GameManager.Sound || force)
            {
                lastSoundState = uiManager.GameManager.Sound;
                if (lastSoundState)
                {
                    tileSoundCheckBox.Enabled = true;
                    tileSoundButton.Enabled = true;
                    tileSoundCheckBox.Alpha = 1.0f;
                    tileSoundButton.Alpha = 1.0f;
                }
                else
                {
                    tileSoundCheckBox.Enabled = false;
                    tileSoundButton.Enabled = false;
                    tileSoundCheckBox.Alpha = 0.6f;
                    tileSoundButton.Alpha = 0.6f;
                }
            }
        }
    }

}
