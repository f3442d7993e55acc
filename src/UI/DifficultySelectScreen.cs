/*
 * Presents four difficulty rows beside a column of decorative tiles and slides to level selection
 * for the chosen one. Each row has a text button and a text-less wide button with the same click
 * handler. Easy, Medium and Hard also have lock icons, shown while no levels of that difficulty
 * are unlocked. Show marks the unlock state dirty; the next Update asks GameManager for unlocked
 * levels and refreshes the locks and, when idle, which buttons are enabled. A click records a
 * TransitionGoal and slides out, after which OnTransitionOutEnd configures and shows
 * LevelSelectScreen, or the stored target screen for the Back goal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class DifficultySelectScreen : UIScreen
    {
        private UIObject title;
        private UIObject lockEasy;
        private UIObject lockMedium;
        private UIObject lockHard;

        private UIButton basicButton;
        private UIButton easyButton;
        private UIButton mediumButton;
        private UIButton hardButton;

        private UIButton basicExtraButton;
        private UIButton easyExtraButton;
        private UIButton mediumExtraButton;
        private UIButton hardExtraButton;

        /// <summary>
        /// Seventeen tiles in top-to-bottom order. OnResize addresses them by index, so the order
        /// of the adds matters.
        /// </summary>
        private List<UIObject> tiles = new List<UIObject>();

        /// <summary>
        /// Unlock flags cached by Update. OnTransitionInEnd reads them to enable the Easy, Medium
        /// and Hard buttons.
        /// </summary>
        private bool easyUnlocked;
        private bool mediumUnlocked;
        private bool hardUnlocked;
        /// <summary>
        /// Starts true so the first Update computes the unlock state. Show sets it again each time
        /// the screen appears.
        /// </summary>
        private bool difficultiesDirty = true;

        /// <summary>
        /// Decides what OnTransitionOutEnd shows after the slide-out. It is reset to None there.
        /// </summary>
        private TransitionGoal transitionGoal;
        private Type targetScreenType;

        public DifficultySelectScreen(UIManager uiManager) : base(uiManager)
        {
            UIObject fadedTile = new UIObject();
            fadedTile.Alpha = uiManager.tileFadedAlpha;
            fadedTile.Style = uiManager.tileFadedStyle;

            UIObject borderCutTile = new UIObject();
            borderCutTile.Style = uiManager.tileBorderCutStyle;

            UIObject neutralCutTile = new UIObject();
            neutralCutTile.Style = uiManager.tileNeutralCutStyle;

            // The border-cut tile at index 2 sits on the title row. The neutral-cut tiles at 5, 7,
            // 9 and 11 sit on the Basic, Easy, Medium and Hard rows. The rest are faded filler.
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
            tiles.Add(neutralCutTile.Clone());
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
            title.Text = "DIFFICULTY";
            AddUIObject(title);

            // Labels come from UIManager.GetLevelDifficultyText; OnResize fits them to a shared
            // font size.
            basicButton = new UIButton();
            basicButton.Style = uiManager.labelStyle;
            basicButton.Text = UIManager.GetLevelDifficultyText(Difficulty.Basic);
            basicButton.OnClick += OnBasicDifficulty;
            AddUIObject(basicButton);

            // Has no text: OnResize stretches it from the tile column to the right edge of the
            // screen. It is wired to the same handler as basicButton, so the whole row selects
            // Basic. The other Extra buttons follow the same pattern.
            basicExtraButton = new UIButton();
            basicExtraButton.Style = uiManager.labelStyle;
            basicExtraButton.OnClick += OnBasicDifficulty;
            AddUIObject(basicExtraButton);

            // Lock icons start hidden, and Update shows them for difficulties with no unlocked
            // levels. Basic has no lock.
            lockEasy = new UIObject();
            lockEasy.Style = uiManager.lockStyle;
            lockEasy.Visible = false;
            AddUIObject(lockEasy);

            easyButton = new UIButton();
            easyButton.Style = uiManager.labelStyle;
            easyButton.Text = UIManager.GetLevelDifficultyText(Difficulty.Easy);
            easyButton.OnClick += OnEasyDifficulty;
            AddUIObject(easyButton);

            easyExtraButton = new UIButton();
            easyExtraButton.Style = uiManager.labelStyle;
            easyExtraButton.OnClick += OnEasyDifficulty;
            AddUIObject(easyExtraButton);

            lockMedium = new UIObject();
            lockMedium.Style = uiManager.lockStyle;
            lockMedium.Visible = false;
            AddUIObject(lockMedium);

            mediumButton = new UIButton();
            mediumButton.Style = uiManager.labelStyle;
            mediumButton.Text = UIManager.GetLevelDifficultyText(Difficulty.Medium);
            mediumButton.OnClick += OnMediumDifficulty;
            AddUIObject(mediumButton);

            mediumExtraButton = new UIButton();
            mediumExtraButton.Style = uiManager.labelStyle;
            mediumExtraButton.OnClick += OnMediumDifficulty;
            AddUIObject(mediumExtraButton);

            lockHard = new UIObject();
            lockHard.Style = uiManager.lockStyle;
            lockHard.Visible = false;
            AddUIObject(lockHard);

            hardButton = new UIButton();
            hardButton.Style = uiManager.labelStyle;
            hardButton.Text = UIManager.GetLevelDifficultyText(Difficulty.Hard);
            hardButton.OnClick += OnHardDifficulty;
            AddUIObject(hardButton);

            hardExtraButton = new UIButton();
            hardExtraButton.Style = uiManager.labelStyle;
            hardExtraButton.OnClick += OnHardDifficulty;
            AddUIObject(hardExtraButton);
        }

        #region Public Methods

        public override void Show(bool left)
        {
            if (!Visible)
            {
                // Marking dirty here makes the next Update re-read the unlock state each time the
                // screen is shown, not only the first time.
                difficultiesDirty = true;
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
            if (Visible)
            {
                // The Back goal makes OnTransitionOutEnd show the stored screen instead of level
                // selection. BackScreen is hidden before this screen starts sliding out.
                transitionGoal = TransitionGoal.Back;
                targetScreenType = screenType;
                uiManager.HideScreen(typeof(BackScreen), false);
                StartTransitionOut(false);
            }
        }

        public override void Update()
        {
            // The refresh runs before base.Update. Locks update at once, but Enabled is only set
            // when idle, because during a slide the transition hooks control it:
            // OnTransitionInStart disables every button and OnTransitionInEnd applies these flags.
            if (difficultiesDirty)
            {
                difficultiesDirty = false;

                List<GameLevel> easyLevels = uiManager.GameManager.GetUnlockedGameLevels(Difficulty.Easy);
                List<GameLevel> mediumLevels = uiManager.GameManager.GetUnlockedGameLevels(Difficulty.Medium);
                List<GameLevel> hardLevels = uiManager.GameManager.GetUnlockedGameLevels(Difficulty.Hard);

                // A null or empty list counts as locked.
                easyUnlocked = easyLevels != null && easyLevels.Count > 0;
                mediumUnlocked = mediumLevels != null && mediumLevels.Count > 0;
                hardUnlocked = hardLevels != null && hardLevels.Count > 0;

                lockEasy.Visible = !easyUnlocked;
                lockMedium.Visible = !mediumUnlocked;
                lockHard.Visible = !hardUnlocked;

                if (TransitionState == TransitionState.None)
                {
                    easyButton.Enabled = easyUnlocked;
                    mediumButton.Enabled = mediumUnlocked;
                    hardButton.Enabled = hardUnlocked;

                    easyExtraButton.Enabled = easyUnlocked;
                    mediumExtraButton.Enabled = mediumUnlocked;
                    hardExtraButton.Enabled = hardUnlocked;
                }
            }

            base.Update();

            // Escape goes back to PreviousScreen only while the screen is visible and idle. A null
            // PreviousScreen leaves the key ignored.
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

            // Same offset rule as CreditsScreen: a full width down to zero while sliding in, zero
            // up to a full width while sliding out. It is written only during a transition.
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

            if (TransitionState != TransitionState.None)
            {
                TransitionOffsetX = offsetX;
            }
        }

        public override void OnResize()
        {
            // Tile height is 1/16 of the screen height in portrait and 1/12 in landscape, and all
            // positions are fractions of the screen.
            bool isWide = Screen.width > Screen.height;
            float tileHeight = 0.0625f;

            if (isWide)
            {
                tileHeight = 1.0f / 12;
            }

            // Column position in pixels: 20% of the width minus a quarter tile, raised to the HUD
            // height if smaller, then divided by the width. At 1280x720 this is 256 - 15 = 241
            // pixels, about 0.188.
            float tilesLeft = 0.2f * Screen.width - 0.25f * tileHeight * Screen.height;

            if (tilesLeft < UIManager.GetHUDHeightPercentage(Screen.width, Screen.height) * Screen.height)
            {
                tilesLeft = UIManager.GetHUDHeightPercentage(Screen.width, Screen.height) * Screen.height;
            }

            tilesLeft = tilesLeft / Screen.width;

            for (int i = 0; i < tiles.Count; i++)
            {
                tiles[i].Left = tilesLeft;
                // Makes the tiles square in pixels by converting the tile height into a width
                // fraction.
                tiles[i].Width = tileHeight * Screen.height / Screen.width;
                tiles[i].Height = tileHeight;
            }

            // Landscape hides tiles 0, 14, 15 and 16 and starts tile 1 half above the top edge.
            // Portrait shows all 17, starting tile 0 half above the top. Either way tiles 2 to 13
            // are chained one tile height apart.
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
            // The title is fitted between the right of the tile column and 90% of the width,
            // capped at 1.4 tile heights in pixels. This width is reused for the buttons.
            float width = Screen.width * 0.9f - tilesLeft * Screen.width - tileHeight * Screen.height;
            style.fontSize = UIManager.GetFontSizeForSpace(title.Text, style, Mathf.RoundToInt(1.4f * tileHeight * Screen.height), width);
            float firstCharWidth = UIManager.GetFirstCharacterWidth(title.Text, style);
            title.FontScale = (float)style.fontSize / Screen.height;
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

            // Starts at one tile height in pixels and lowers to each label's fitted size in turn,
            // so all four share the largest size at which every label fits. Example: if Medium
            // fits at 40 and the others at 60 or more, all four use 40.
            int buttonFontSize = Mathf.RoundToInt(tileHeight * Screen.height);

            int newSize = UIManager.GetFontSizeForSpace(basicButton.Text, basicButton.Style, buttonFontSize, width);
            buttonFontSize = Mathf.Min(newSize, buttonFontSize);
            newSize = UIManager.GetFontSizeForSpace(easyButton.Text, easyButton.Style, buttonFontSize, width);
            buttonFontSize = Mathf.Min(newSize, buttonFontSize);
            newSize = UIManager.GetFontSizeForSpace(mediumButton.Text, mediumButton.Style, buttonFontSize, width);
            buttonFontSize = Mathf.Min(newSize, buttonFontSize);
            newSize = UIManager.GetFontSizeForSpace(hardButton.Text, hardButton.Style, buttonFontSize, width);
            buttonFontSize = Mathf.Min(newSize, buttonFontSize);
            
            // FontScale stores the shared size as a fraction of the screen height, and the other
            // three buttons copy it.
            basicButton.FontScale = (float)buttonFontSize / Screen.height;
            easyButton.FontScale = basicButton.FontScale;
            mediumButton.FontScale = basicButton.FontScale;
            hardButton.FontScale = basicButton.FontScale;

            // Rows are 2 tile heights apart, starting 3 below the title. In landscape, ignoring
            // the title's small font-based lift, that is 3.5, 5.5, 7.5 and 9.5 tiles: the rows of
            // neutral-cut tiles 5, 7, 9 and 11.
            basicExtraButton.Left = tilesLeft;
            basicExtraButton.Top = title.Top + 3 * tileHeight;
            basicExtraButton.Width = 1 - tilesLeft;
            basicExtraButton.Height = tileHeight;

            // Each label is measured at the shared size so its first character can be centred over
            // the tile column, like the title but with a smaller font-based shift.
            style = basicButton.Style;
            style.fontSize = buttonFontSize;
            firstCharWidth = UIManager.GetFirstCharacterWidth(basicButton.Text, style);
            basicButton.Left = (tilesLeft * Screen.width + 0.5f * (tileHeight * Screen.height - firstCharWidth) + style.fontSize * 0.025f) / Screen.width;
            basicButton.Top = title.Top + 3 * tileHeight;
            basicButton.Width = UIManager.GetStringWidth(basicButton.Text, style) / Screen.width;
            basicButton.Height = tileHeight;

            // Locks sit one tile width left of the tile column, on the Easy, Medium and Hard rows.
            lockEasy.Left = (tilesLeft * Screen.width - tileHeight * Screen.height) / Screen.width;
            lockEasy.Top = basicButton.Top + 2 * tileHeight;
            lockEasy.Width = tileHeight * Screen.height / Screen.width;
            lockEasy.Height = tileHeight;

            easyExtraButton.Left = tilesLeft;
            easyExtraButton.Top = basicExtraButton.Top + 2 * tileHeight;
            easyExtraButton.Width = 1 - tilesLeft;
            easyExtraButton.Height = tileHeight;

            style = easyButton.Style;
            style.fontSize = buttonFontSize;
            firstCharWidth = UIManager.GetFirstCharacterWidth(easyButton.Text, style);
            easyButton.Left = (tilesLeft * Screen.width + 0.5f * (tileHeight * Screen.height - firstCharWidth) + style.fontSize * 0.025f) / Screen.width;
            easyButton.Top = basicButton.Top + 2 * tileHeight;
            easyButton.Width = UIManager.GetStringWidth(easyButton.Text, style) / Screen.width;
            easyButton.Height = tileHeight;

            lockMedium.Left = (tilesLeft * Screen.width - tileHeight * Screen.height) / Screen.width;
            lockMedium.Top = easyButton.Top + 2 * tileHeight;
            lockMedium.Width = tileHeight * Screen.height / Screen.width;
            lockMedium.Height = tileHeight;

            mediumExtraButton.Left = tilesLeft;
            mediumExtraButton.Top = easyExtraButton.Top + 2 * tileHeight;
            mediumExtraButton.Width = 1 - tilesLeft;
            mediumExtraButton.Height = tileHeight;

            style = mediumButton.Style;
            style.fontSize = buttonFontSize;
            firstCharWidth = UIManager.GetFirstCharacterWidth(mediumButton.Text, style);
            mediumButton.Left = (tilesLeft * Screen.width + 0.5f * (tileHeight * Screen.height - firstCharWidth) + style.fontSize * 0.025f) / Screen.width;
            mediumButton.Top = easyButton.Top + 2 * tileHeight;
            mediumButton.Width = UIManager.GetStringWidth(mediumButton.Text, style) / Screen.width;
            mediumButton.Height = tileHeight;

            lockHard.Left = (tilesLeft * Screen.width - tileHeight * Screen.height) / Screen.width;
            lockHard.Top = mediumButton.Top + 2 * tileHeight;
            lockHard.Width = tileHeight * Screen.height / Screen.width;
            lockHard.Height = tileHeight;

            hardExtraButton.Left = tilesLeft;
            hardExtraButton.Top = mediumExtraButton.Top + 2 * tileHeight;
            hardExtraButton.Width = 1 - tilesLeft;
            hardExtraButton.Height = tileHeight;

            style = hardButton.Style;
            style.fontSize = buttonFontSize;
            firstCharWidth = UIManager.GetFirstCharacterWidth(hardButton.Text, style);
            hardButton.Left = (tilesLeft * Screen.width + 0.5f * (tileHeight * Screen.height - firstCharWidth) + style.fontSize * 0.025f) / Screen.width;
            hardButton.Top = mediumButton.Top + 2 * tileHeight;
            hardButton.Width = UIManager.GetStringWidth(hardButton.Text, style) / Screen.width;
            hardButton.Height = tileHeight;

            // base.OnResize runs only after every position above has been set.
            base.OnResize();
        }

        #endregion

        #region Protected Methods

        protected override void OnTransitionInStart()
        {
            Visible = true;

            // Every button is disabled while sliding in, so a click cannot start a second
            // transition. OnTransitionInEnd re-enables them.
            basicButton.Enabled = false;
            easyButton.Enabled = false;
            mediumButton.Enabled = false;
            hardButton.Enabled = false;

            basicExtraButton.Enabled = false;
            easyExtraButton.Enabled = false;
            mediumExtraButton.Enabled = false;
            hardExtraButton.Enabled = false;

            BackScreen backScreen = uiManager.GetScreen<BackScreen>();

            if (backScreen != null)
            {
                backScreen.Enabled = false;
            }

            // Starts a full width off-screen on the side it enters from, matching Update's offset
            // at 0%.
            TransitionOffsetX = (TransitionState == TransitionState.TransitionInLeft) ? -1 * Screen.width : Screen.width;
        }

        protected override void OnTransitionInEnd()
        {
            // Basic is always enabled; the other buttons follow the flags Update computed after
            // Show.
            basicButton.Enabled = true;
            easyButton.Enabled = easyUnlocked;
            mediumButton.Enabled = mediumUnlocked;
            hardButton.Enabled = hardUnlocked;

            basicExtraButton.Enabled = true;
            easyExtraButton.Enabled = easyUnlocked;
            mediumExtraButton.Enabled = mediumUnlocked;
            hardExtraButton.Enabled = hardUnlocked;

            BackScreen backScreen = uiManager.GetScreen<BackScreen>();

            if (backScreen != null)
            {
                backScreen.Enabled = true;
            }

            TransitionOffsetX = 0;
        }

        protected override void OnTransitionOutStart()
        {
            // Buttons stay disabled for the whole slide-out, so a second click cannot overwrite
            // transitionGoal before OnTransitionOutEnd reads it.
            basicButton.Enabled = false;
            easyButton.Enabled = false;
            mediumButton.Enabled = false;
            hardButton.Enabled = false;

            basicExtraButton.Enabled = false;
            easyExtraButton.Enabled = false;
            mediumExtraButton.Enabled = false;
            hardExtraButton.Enabled = false;

            BackScreen backScreen = uiManager.GetScreen<BackScreen>();

            if (backScreen != null)
            {
                backScreen.Enabled = false;
            }
        }

        protected override void OnTransitionOutEnd()
        {
            // Hides the screen and parks it off-screen on the side it left by; the goal then
            // decides what appears next.
            Visible = false;
            TransitionOffsetX = (TransitionState == TransitionState.TransitionOutLeft) ? -1 * Screen.width : Screen.width;

            // A difficulty goal sets LevelSelectScreen's difficulty, resets its selection to the
            // first level and shows it with left false. If no LevelSelectScreen exists, nothing is
            // shown. Back shows the stored target with left true.
            LevelSelectScreen levelSelectScreen = uiManager.GetScreen<LevelSelectScreen>();

            switch (transitionGoal)
            {
                case TransitionGoal.Basic:
                    if (levelSelectScreen != null)
                    {
                        levelSelectScreen.Difficulty = Difficulty.Basic;
                        levelSelectScreen.SelectedLevel = 0;
                        uiManager.ShowScreen(levelSelectScreen.GetType(), false);
                    }
                    break;
                case TransitionGoal.Easy:
                    if (levelSelectScreen != null)
                    {
                        levelSelectScreen.Difficulty = Difficulty.Easy;
                        levelSelectScreen.SelectedLevel = 0;
                        uiManager.ShowScreen(levelSelectScreen.GetType(), false);
                    }
                    break;
                case TransitionGoal.Medium:
                    if (levelSelectScreen != null)
                    {
                        levelSelectScreen.Difficulty = Difficulty.Medium;
                        levelSelectScreen.SelectedLevel = 0;
                        uiManager.ShowScreen(levelSelectScreen.GetType(), false);
                    }
                    break;
                case TransitionGoal.Hard:
                    if (levelSelectScreen != null)
                    {
                        levelSelectScreen.Difficulty = Difficulty.Hard;
                        levelSelectScreen.SelectedLevel = 0;
                        uiManager.ShowScreen(levelSelectScreen.GetType(), false);
                    }
                    break;
                case TransitionGoal.Back:
                    if (targetScreenType != null)
                    {
                        uiManager.ShowScreen(targetScreenType, true);
                    }
                    break;
            }
            // Reset so that a later slide-out without a goal, such as one started by Hide, shows
            // no other screen.
            transitionGoal = TransitionGoal.None;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Each difficulty handler plays the click sound, records its goal and slides out with left
        /// true. The switch in OnTransitionOutEnd acts on that goal once the slide finishes.
        /// </summary>
        private void OnBasicDifficulty()
        {
            uiManager.SoundManager.PlaySound(uiManager.buttonClickAudioClip);
            transitionGoal = TransitionGoal.Basic;
            StartTransitionOut(true);
        }

        private void OnEasyDifficulty()
        {
            uiManager.SoundManager.PlaySound(uiManager.buttonClickAudioClip);
            transitionGoal = TransitionGoal.Easy;
            StartTransitionOut(true);
        }

        private void OnMediumDifficulty()
        {
            uiManager.SoundManager.PlaySound(uiManager.buttonClickAudioClip);
            transitionGoal = TransitionGoal.Medium;
            StartTransitionOut(true);
        }

        private void OnHardDifficulty()
        {
            uiManager.SoundManager.PlaySound(uiManager.buttonClickAudioClip);
            transitionGoal = TransitionGoal.Hard;
            StartTransitionOut(true);
        }

        #endregion

        #region TransitionGoal Enum

        /// <summary>
        /// None is the zero default, so a slide-out with no recorded goal leads to no other screen.
        /// </summary>
        private enum TransitionGoal
        {
            None = 0,
            Basic,
            Easy,
            Medium,
            Hard,
            Back
        }

        #endregion
    }
}
