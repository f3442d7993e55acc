/*
 * Shows the post-win screen as three stripe rows: a "SOLVED!" banner, an optional
 * newly-available-difficulty row and an optional next-level row. Show and
 * NotifyDifficultyAvailable only record requests; the next Update reads the current level from the
 * game manager, fills the texts, picks which rows appear and starts a staged slide-in whose length
 * TransitionTimeS sizes to match. When the slide-in reaches its waiting stage, the HUD screen is
 * told to finish its win transition. Buttons and Escape set a transition goal and start a
 * slide-out, and OnTransitionOutStart and OnTransitionOutEnd act on that goal. OnResize lays out
 * everything in screen fractions for landscape or portrait.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace UI
{
    public class WinScreen : UIScreen
    {
        /// <summary>
        /// Why the screen is leaving; set before each StartTransitionOut and read in
        /// OnTransitionOutStart and OnTransitionOutEnd to decide which screen comes next.
        /// </summary>
        enum TransitionGoal
        {
            None,
            Level,
            NewDifficulty,
            Back
        } //TransitionGoal

        const string DIFFICULTY_AVAILABLE_FORMAT = "{0} Difficulty";
        /// <summary>
        /// {1:00} pads the level order to two digits, so order 7 renders as "Next: &lt;difficulty
        /// text&gt;-07".
        /// </summary>
        const string NEXT_LEVEL_FORMAT = "Next: {0}-{1:00}";

        /// <summary>
        /// Each row keeps its children in a fixed order (left border, right border, stripe, then
        /// content), and OnResize reads them by index.
        /// </summary>
        UIContainer solvedLine;
        UIContainer difficultyUnlockedLine;
        UIContainer nextLevelLine;

        UIButton difficultyPlayButton;
        UIButton difficultyButton;
        UIButton nextPlayButton;
        UIButton nextButton;

        UIObject difficultyText;
        UIObject nextDetailsText;
        UIObject nextNameText;

        /// <summary>
        /// Set by Show and consumed once by the next Update, which does the real setup.
        /// </summary>
        bool requestStartTransitionIn;
        /// <summary>
        /// Set by NotifyDifficultyAvailable and cleared when a show request is processed, so the
        /// unlocked row appears for one showing only.
        /// </summary>
        bool displayDifficultyAvailable;
        Difficulty availableDifficulty;
        /// <summary>
        /// Snapshot of availableDifficulty taken at show time; OnTransitionOutStart uses it as the
        /// level-select target when the NewDifficulty goal runs.
        /// </summary>
        Difficulty inUseDifficulty;
        /// <summary>
        /// Ensures HUDScreen.FinishGameWonTransition runs once per slide-in; it is reset on each
        /// show.
        /// </summary>
        bool startHUDTransition;

        TransitionGoal transitionGoal;
        /// <summary>
        /// Destination used by the Back goal; it may be null, in which case OnTransitionOutEnd
        /// shows nothing.
        /// </summary>
        Type targetScreenType;

        public WinScreen(UIManager uiManager) : base(uiManager)
        {
            solvedLine = new UIContainer();
            AddUIObject(solvedLine);

            // Borders and stripe go first so they sit at indices 0, 1 and 2, which OnResize relies
            // on.
            UIObject leftBorder = new UIObject();
            leftBorder.Style = uiManager.backgroundStripeBorderLeftStyle;
            solvedLine.AddUIObject(leftBorder);

            UIObject rightBorder = new UIObject();
            rightBorder.Style = uiManager.backgroundStripeBorderRightStyle;
            solvedLine.AddUIObject(rightBorder);

            UIObject stripe = new UIObject();
            stripe.Style = uiManager.backgroundStripeStyle;
            solvedLine.AddUIObject(stripe);

            UIObject solvedText = new UIObject();
            solvedText.Style = uiManager.centerLabelStyle;
            solvedText.Text = "SOLVED!";
            solvedLine.AddUIObject(solvedText);

            // Hidden until Update decides from displayDifficultyAvailable whether it shows.
            difficultyUnlockedLine = new UIContainer();
            difficultyUnlockedLine.Visible = false;
            AddUIObject(difficultyUnlockedLine);

            // This row reuses the banner's child layout, so OnResize can address indices 0 to 2
            // the same way; its play button is index 3 and the "Now available:" label is index 4.
            difficultyUnlockedLine.AddUIObject(leftBorder.Clone());
            difficultyUnlockedLine.AddUIObject(rightBorder.Clone());
            difficultyUnlockedLine.AddUIObject(stripe.Clone());

            // The play icon and the label-styled hit area at difficultyButton both run
            // OnDifficulty.
            difficultyPlayButton = new UIButton();
            difficultyPlayButton.Style = uiManager.playButtonStyle;
            difficultyPlayButton.OnClick += OnDifficulty;
            difficultyUnlockedLine.AddUIObject(difficultyPlayButton);

            UIObject availableText = new UIObject();
            availableText.Style = uiManager.labelStyle;
            availableText.Text = "Now available:";
            difficultyUnlockedLine.AddUIObject(availableText);

            difficultyText = new UIObject();
            difficultyText.Style = uiManager.labelStyle;
            difficultyUnlockedLine.AddUIObject(difficultyText);

            difficultyButton = new UIButton();
            difficultyButton.Style = uiManager.labelStyle;
            difficultyButton.OnClick += OnDifficulty;
            difficultyUnlockedLine.AddUIObject(difficultyButton);

            // Mirrors the difficulty row: borders, stripe, play button, details text, name text
            // and a hit area, both buttons running OnNextLevel.
            nextLevelLine = new UIContainer();
            nextLevelLine.Visible = false;
            AddUIObject(nextLevelLine);

            nextLevelLine.AddUIObject(leftBorder.Clone());
            nextLevelLine.AddUIObject(rightBorder.Clone());
            nextLevelLine.AddUIObject(stripe.Clone());

            nextPlayButton = difficultyPlayButton.Clone();
            nextPlayButton.OnClick += OnNextLevel;
            nextLevelLine.AddUIObject(nextPlayButton);

            nextDetailsText = new UIObject();
            nextDetailsText.Style = uiManager.labelStyle;
            nextLevelLine.AddUIObject(nextDetailsText);

            nextNameText = new UIObject();
            nextNameText.Style = uiManager.labelStyle;
            nextLevelLine.AddUIObject(nextNameText);

            nextButton = new UIButton();
            nextButton.Style = uiManager.labelStyle;
            nextButton.OnClick += OnNextLevel;
            nextLevelLine.AddUIObject(nextButton);
        } //WinScreen()

        /// <summary>
        /// The slide-in has one stage per base transition time: three when only the banner and next
        /// row animate, four when the difficulty row also slides in, the last stage being a wait.
        /// For example, a base of 0.5 s gives 1.5 s or 2 s. This reads
        /// difficultyUnlockedLine.Visible, so Update sets that before starting the transition.
        /// </summary>
        public override float TransitionTimeS
        {
            get
            {
                if (TransitionState == TransitionState.TransitionInRight)
                    return (difficultyUnlockedLine.Visible ? 4 : 3) * base.TransitionTimeS;

                return base.TransitionTimeS;
            } //get
        } //TransitionTimeS

        /// <summary>
        /// Only records the difficulty; it takes effect at the next show request Update processes.
        /// </summary>
        public void NotifyDifficultyAvailable(Difficulty difficulty)
        {
            displayDifficultyAvailable = true;
            availableDifficulty = difficulty;
        } //NotifyDifficultyAvailable()

        public override void Show(bool left)
        {
            // A Show while already visible is ignored; left is unused, and setup waits for Update.
            if (!Visible)
                requestStartTransitionIn = true;
        } //Show()

        /// <summary>
        /// Does nothing; this class leaves the screen only through TransitionToScreen, OnDifficulty
        /// or OnNextLevel.
        /// </summary>
        public override void Hide(bool left)
        {
        } //Hide()

        public override void TransitionToScreen(Type screenType)
        {
            // Ignored when hidden; otherwise the Back goal makes OnTransitionOutEnd show
            // screenType.
            if (Visible)
            {
                transitionGoal = TransitionGoal.Back;
                targetScreenType = screenType;
                StartTransitionOut(false);
            } //if
        } //TransitionToScreen()

        public override void Update()
        {
            if (requestStartTransitionIn)
            {
                requestStartTransitionIn = false;

                // Re-checked because the screen may have become visible between the request and
                // this frame.
                if (!Visible)
                {
                    Difficulty currDifficulty = uiManager.GameManager.CurrentDifficulty;
                    int levelIndex = uiManager.GameManager.CurrentLevelIndex;
                    List<GameLevel> currGameLevels = uiManager.GameManager.GetGameLevels(currDifficulty);
                    
                    bool displayNextLevel = false;

                    // A next level exists unless the level list is null or this is the last Hard
                    // level. For example, on Hard with 20 levels, index 19 gives no next row,
                    // while index 19 on Easy does.
                    if (currGameLevels != null)
                        displayNextLevel = currDifficulty != Difficulty.Hard || levelIndex != currGameLevels.Count - 1;

                    if (displayNextLevel)
                    {
                        GameLevel gameLevel;

                        // Within the same difficulty, take the following level. After the last
                        // one, take level 0 of the next Difficulty value, e.g. the end of Easy
                        // leads to Medium's first level. Hard never reaches this branch at its
                        // end, because displayNextLevel is false there.
                        if (levelIndex < currGameLevels.Count - 1)
                        {
                            gameLevel = currGameLevels[levelIndex + 1];                            
                        } //if
                        else
                        {
                            currGameLevels = uiManager.GameManager.GetGameLevels(currDifficulty + 1);
                            gameLevel = currGameLevels[0];
                        } //else

                        nextDetailsText.Text = string.Format(NEXT_LEVEL_FORMAT, UIManager.GetLevelDifficultyText(gameLevel.Difficulty), gameLevel.Order);
                        nextNameText.Text = gameLevel.DisplayName;
                    } //if

                    // Visible is set before StartTransitionIn, and the HUD notification flag is
                    // rearmed for this slide-in.
                    Visible = true;
                    startHUDTransition = false;

                    // Must precede StartTransitionIn because TransitionTimeS and the stage split
                    // in Update both depend on this visibility.
                    difficultyUnlockedLine.Visible = displayDifficultyAvailable;

                    inUseDifficulty = availableDifficulty;
                    difficultyText.Text = string.Format(DIFFICULTY_AVAILABLE_FORMAT, UIManager.GetLevelDifficultyText(availableDifficulty));

                    nextLevelLine.Visible = displayNextLevel;
                    // The difficulty row sits at 0.45; when it is shown, the next row moves down
                    // to 0.6, otherwise it takes the 0.45 slot.
                    nextLevelLine.Top = displayDifficultyAvailable ? 0.6f : 0.45f;

                    displayDifficultyAvailable = false;

                    // Undoes the off-screen X offset that OnTransitionOutEnd left behind. The
                    // banner starts 40% of screen height above its place and the lower rows 55%
                    // below.
                    TransitionOffsetX = 0;
                    solvedLine.TransitionOffsetY = -0.4f * Screen.height;
                    difficultyUnlockedLine.TransitionOffsetY = 0.55f * Screen.height;
                    nextLevelLine.TransitionOffsetY = 0.55f * Screen.height;

                    StartTransitionIn(false);
                    // The texts just changed, so OnResize must refit font sizes and positions.
                    RequestResize();
                } //if
            } //if

            base.Update();

            // Escape works only while idle and visible, and only if the UI manager knows a
            // previous screen.
            if (Visible && TransitionState == TransitionState.None && Input.GetKeyDown(KeyCode.Escape))
            {
                Type previousScreenType = uiManager.PreviousScreen;

                if (previousScreenType != null)
                    TransitionToScreen(previousScreenType);
            } //if

            if (TransitionState == TransitionState.TransitionInRight)
            {
                bool wait = false;

                // Without the difficulty row the transition is split into thirds: banner, then
                // both lower rows together, then wait.
                if (!difficultyUnlockedLine.Visible)
                {
                    if (TransitionPercentageRaw < 0.333f)
                    {
                        // Maps this third to 0..1 and eases it with sin(x·π/2). At raw 0.1667 the
                        // eased value is sin(π/4) ≈ 0.707, so on a 1000 px tall screen the banner
                        // sits at -0.4·1000·0.293 ≈ -117 px.
                        float easedProgress = Mathf.Sin(3f * TransitionPercentageRaw * Mathf.PI * 0.5f);

                        solvedLine.TransitionOffsetY = -0.4f * Screen.height * (1f - easedProgress);
                    } //if
                    else if (TransitionPercentageRaw < 0.667f)
                    {
                        float easedProgress = Mathf.Sin(3f * (TransitionPercentageRaw - 0.333f) * Mathf.PI * 0.5f);

                        // Snaps the banner to its final place in case the last frame of its stage
                        // stopped short of 1.
                        solvedLine.TransitionOffsetY = 0f;
                        difficultyUnlockedLine.TransitionOffsetY = 0.55f * Screen.height * (1f - easedProgress);
                        nextLevelLine.TransitionOffsetY = 0.55f * Screen.height * (1f - easedProgress);
                    } //else if
                    else
                        wait = true;
                } //if
                else
                {
                    // With the difficulty row the transition is split into quarters: banner,
                    // difficulty row, next row, then wait. sin(2·p·π) over a quarter spans 0..π/2,
                    // so p = 0.125 gives about 0.707.
                    if (TransitionPercentageRaw < 0.25f)
                    {
                        float easedProgress = Mathf.Sin(2f * TransitionPercentageRaw * Mathf.PI);

                        solvedLine.TransitionOffsetY = -0.4f * Screen.height * (1f - easedProgress);
                    } //if
                    else if (TransitionPercentageRaw < 0.5f)
                    {
                        float easedProgress = Mathf.Sin(2f * (TransitionPercentageRaw - 0.25f) * Mathf.PI);

                        solvedLine.TransitionOffsetY = 0f;
                        difficultyUnlockedLine.TransitionOffsetY = 0.55f * Screen.height * (1f - easedProgress);
                    } //else if
                    else if (TransitionPercentageRaw < 0.75f)
                    {
                        float easedProgress = Mathf.Sin(2f * (TransitionPercentageRaw - 0.5f) * Mathf.PI);

                        solvedLine.TransitionOffsetY = 0f;
                        difficultyUnlockedLine.TransitionOffsetY = 0f;
                        nextLevelLine.TransitionOffsetY = 0.55f * Screen.height * (1f - easedProgress);
                    } //else if
                    else
                        wait = true;
                } //else

                // On first reaching the wait stage, the lower rows snap to their final place and
                // the HUD is told once to finish its win transition.
                if (wait && !startHUDTransition)
                {
                    startHUDTransition = true;
                    difficultyUnlockedLine.TransitionOffsetY = 0;
                    nextLevelLine.TransitionOffsetY = 0;

                    HUDScreen hudScreen = uiManager.GetScreen<HUDScreen>();
                    hudScreen.FinishGameWonTransition();
                } //if
            } //if
            else if (TransitionState == TransitionState.TransitionOutLeft)
            {
                // Slide-outs move the whole screen horizontally by TransitionPercentage, not the
                // raw value the slide-in stages use.
                TransitionOffsetX = -1f * Screen.width * TransitionPercentage;
            } //if
            else if (TransitionState == TransitionState.TransitionOutRight)
            {
                TransitionOffsetX = Screen.width * TransitionPercentage;
            } //if
        } //Update()

        public override void OnResize()
        {
            // Layout values are fractions of the screen; width equal to height counts as portrait.
            bool widescreen = Screen.width > Screen.height;

            float difficultyPercentage;
            float nextPercentage;
            float buttonPercentage;

            UIObject solvedLeft = solvedLine[0];
            UIObject solvedRight = solvedLine[1];
            UIObject solvedSpacer = solvedLine[2];
            UIObject solvedText = solvedLine[3];

            solvedLeft.Style =
                widescreen ? uiManager.backgroundStripeBorderLeftStyle : uiManager.backgroundStripeBorderLeftPortraitStyle;
            solvedRight.Style =
                widescreen ? uiManager.backgroundStripeBorderRightStyle : uiManager.backgroundStripeBorderRightPortraitStyle;

            solvedLine.Left = 0f;
            // Portrait places the banner at 0.3 − 0.0125 = 0.2875 of screen height.
            solvedLine.Top = widescreen ? 0.25f : 0.3f - 0.0125f;
            solvedLine.Width = 1f;
            solvedLine.Height = widescreen ? 0.15f : 0.075f;

            solvedLeft.Height = solvedLine.Height;
            solvedRight.Height = solvedLine.Height;
            solvedSpacer.Height = solvedLine.Height;

            // Converts the row height to pixels and then back to a width fraction; landscape
            // doubles it. For example, at 1920×1080 with height 0.15: 0.15·1080·2/1920 = 0.16875.
            solvedLeft.Width = solvedLeft.Height * Screen.height * (widescreen ? 2 : 1) / Screen.width;
            solvedRight.Width = solvedRight.Height * Screen.height * (widescreen ? 2 : 1) / Screen.width;
            
            solvedLeft.Top = 0f;
            solvedRight.Top = 0f;
            solvedSpacer.Top = 0f;

            solvedText.FontScale = widescreen ? 0.25f : 0.125f;
            solvedText.Top = -0.0075f;
            solvedText.Height = solvedLine.Height;

            // difficultyPercentage is the share of screen width the row's stripe and texts may
            // use; buttonPercentage is where the hit-area buttons end on the right.
            if (widescreen)
            {
                difficultyPercentage = 0.6f;
                buttonPercentage = 0.8f;

                solvedSpacer.Left = 0.225f;
                solvedSpacer.Width = 0.55f;

                // If the two borders would not fit beside the spacer, the leftover width is split
                // evenly between them. In the 1920×1080 case, 2·0.16875 = 0.3375 fits within 0.45,
                // so no clamp happens and the left border starts at 0.225 − 0.16875 = 0.05625.
                if (solvedLeft.Width + solvedRight.Width > 1f - solvedSpacer.Width)
                {
                    solvedLeft.Width = (1f - solvedSpacer.Width) * 0.5f;
                    solvedRight.Width = (1f - solvedSpacer.Width) * 0.5f;
                } //if

                solvedLeft.Left = 0.225f - solvedLeft.Width;
                solvedRight.Left = 0.775f;

                solvedText.Left = 0.2f;
                solvedText.Width = 0.6f;
            } //if
            else
            {
                difficultyPercentage = 0.75f;
                buttonPercentage = 0.875f;

                solvedSpacer.Left = 0.15f;
                solvedSpacer.Width = 0.7f;

                if (solvedLeft.Width + solvedRight.Width > 1f - solvedSpacer.Width)
                {
                    solvedLeft.Width = (1f - solvedSpacer.Width) * 0.5f;
                    solvedRight.Width = (1f - solvedSpacer.Width) * 0.5f;
                } //if

                solvedLeft.Left = 0.15f - solvedLeft.Width;
                solvedRight.Left = 0.85f;

                solvedText.Left = 0.1f;
                solvedText.Width = 0.8f;
            } //else

            UIObject difficultyLeft = difficultyUnlockedLine[0];
            UIObject difficultyRight = difficultyUnlockedLine[1];
            UIObject difficultyMain = difficultyUnlockedLine[2];

            difficultyLeft.Style =
                widescreen ? uiManager.backgroundStripeBorderLeftStyle : uiManager.backgroundStripeBorderLeftPortraitStyle;
            difficultyRight.Style =
                widescreen ? uiManager.backgroundStripeBorderRightStyle : uiManager.backgroundStripeBorderRightPortraitStyle;

            difficultyUnlockedLine.Left = 0f;
            // Fixed at 0.45, which is the slot Update uses to decide the next row's Top.
            difficultyUnlockedLine.Top = 0.45f;
            difficultyUnlockedLine.Width = 1f;
            difficultyUnlockedLine.Height = widescreen ? 0.1f : 0.075f;

            difficultyLeft.Height = difficultyUnlockedLine.Height;
            difficultyRight.Height = difficultyUnlockedLine.Height;
            difficultyMain.Height = difficultyUnlockedLine.Height;

            // The stripe is 0.05 narrower than the text area and is centered with the borders
            // hugging it; in landscape that gives width 0.55 at Left 0.225, aligned with the
            // banner.
            difficultyMain.Width = difficultyPercentage - 0.05f;
            difficultyLeft.Width = difficultyLeft.Height * Screen.height * (widescreen ? 2 : 1) / Screen.width;
            difficultyRight.Width = difficultyRight.Height * Screen.height * (widescreen ? 2 : 1) / Screen.width;

            if (difficultyLeft.Width + difficultyRight.Width > 1f - difficultyMain.Width)
            {
                difficultyLeft.Width = (1f - difficultyMain.Width) * 0.5f;
                difficultyRight.Width = (1f - difficultyMain.Width) * 0.5f;
            } //if

            difficultyLeft.Left = (1f - difficultyMain.Width) * 0.5f - difficultyLeft.Width;
            difficultyRight.Left = 1f - (1f - difficultyMain.Width) * 0.5f;
            difficultyMain.Left = (1f - difficultyMain.Width) * 0.5f;

            difficultyLeft.Top = 0f;
            difficultyRight.Top = 0f;
            difficultyMain.Top = 0f;

            UIObject nextLeft = nextLevelLine[0];
            UIObject nextRight = nextLevelLine[1];
            UIObject nextMain = nextLevelLine[2];

            nextLeft.Style =
                widescreen ? uiManager.backgroundStripeBorderLeftStyle : uiManager.backgroundStripeBorderLeftPortraitStyle;
            nextRight.Style =
                widescreen ? uiManager.backgroundStripeBorderRightStyle : uiManager.backgroundStripeBorderRightPortraitStyle;

            // Top is not set here; Update sets it to 0.45 or 0.6 depending on the difficulty row.
            nextLevelLine.Left = 0f;
            nextLevelLine.Width = 1f;
            nextLevelLine.Height = widescreen ? 0.1f : 0.075f;

            nextLeft.Height = nextLevelLine.Height;
            nextRight.Height = nextLevelLine.Height;
            nextMain.Height = nextLevelLine.Height;

            nextPercentage = widescreen ? 0.6f : 0.75f;
            nextMain.Width = nextPercentage - 0.05f;
            nextLeft.Width = nextLeft.Height * Screen.height * (widescreen ? 2 : 1) / Screen.width;
            nextRight.Width = nextRight.Height * Screen.height * (widescreen ? 2 : 1) / Screen.width;

            if (nextLeft.Width + nextRight.Width > 1f - nextMain.Width)
            {
                nextLeft.Width = (1f - nextMain.Width) * 0.5f;
                nextRight.Width = (1f - nextMain.Width) * 0.5f;
            } //if

            nextLeft.Left = (1f - nextMain.Width) * 0.5f - nextLeft.Width;
            nextRight.Left = 1f - (1f - nextMain.Width) * 0.5f;
            nextMain.Left = (1f - nextMain.Width) * 0.5f;

            nextLeft.Top = 0f;
            nextRight.Top = 0f;
            nextMain.Top = 0f;

            //PlayButton
            UIObject difficultyAvailableObject = difficultyUnlockedLine[4];
            
            // The play button is square in pixels: the row height minus a 0.02 margin, with its
            // width scaled by height/width. At 1920×1080 with row height 0.1, that is 0.08 high,
            // 86.4 px, and 0.045 wide.
            difficultyPlayButton.Width = (difficultyUnlockedLine.Height - 0.02f) * Screen.height / Screen.width;
            difficultyPlayButton.Height = difficultyUnlockedLine.Height - 0.02f;

            GUIStyle difficultyAvailableStyle = difficultyAvailableObject.Style;
            // The fitted size for the label is capped at 40% of the row height in pixels and at
            // the text width left after the button and a 1%-of-height gap. At 1920×1080 landscape
            // that is round(43.2) = 43 px and 1152 − 86.4 − 10.8 = 1054.8 px.
            difficultyAvailableStyle.fontSize = UIManager.GetFontSizeForSpace(difficultyAvailableObject.Text,
                                                                              difficultyAvailableStyle,
                                                                              Mathf.RoundToInt(difficultyUnlockedLine.Height * 0.4f * Screen.height),
                                                                              Screen.width * difficultyPercentage - difficultyPlayButton.Width * Screen.width - 0.01f * Screen.height);
            // Stores the fitted font size as a fraction of screen height.
            difficultyAvailableObject.FontScale = (float)difficultyAvailableStyle.fontSize / Screen.height;
            // Measured after fontSize is assigned, so the width reflects the fitted size.
            float difficultyAvailableWidth = UIManager.GetStringWidth(difficultyAvailableObject.Text, difficultyAvailableStyle);

            GUIStyle difficultyStyle = difficultyText.Style;
            difficultyStyle.fontSize = UIManager.GetFontSizeForSpace(difficultyText.Text,
                                                                     difficultyStyle,
                                                                     Mathf.RoundToInt(difficultyUnlockedLine.Height * 0.75f * Screen.height),
                                                                     Screen.width * difficultyPercentage - difficultyPlayButton.Width * Screen.width - 0.01f * Screen.height);
            difficultyText.FontScale = (float)difficultyStyle.fontSize / Screen.height;
            float difficultyWidth = UIManager.GetStringWidth(difficultyText.Text, difficultyStyle);

            // Centers the button, gap and wider text as one block in pixels. For example, 600 px
            // of text gives 86.4 + 10.8 + 600 = 697.2 and blockLeft = (1920 − 697.2)/2 = 611.4, so
            // the button's Left is about 0.318.
            float totalWidth = difficultyPlayButton.Width * Screen.width + 0.01f * Screen.height + Mathf.Max(difficultyAvailableWidth, difficultyWidth);
            float blockLeft = (Screen.width - totalWidth) * 0.5f;

            difficultyPlayButton.Left = blockLeft / Screen.width;
            difficultyPlayButton.Top = 0.01f;

            difficultyAvailableObject.Left = (blockLeft + difficultyPlayButton.Width * Screen.width + 0.01f * Screen.height) / Screen.width;
            // Within the row's inner height, the label band runs from 10% to 40% and the
            // difficulty text band from 30% to 90%.
            difficultyAvailableObject.Top = 0.01f + (difficultyUnlockedLine.Height - 0.02f) * 0.1f;
            difficultyAvailableObject.Width = difficultyAvailableWidth / Screen.width;
            difficultyAvailableObject.Height = (difficultyUnlockedLine.Height - 0.02f) * 0.3f;

            difficultyText.Left = (blockLeft + difficultyPlayButton.Width * Screen.width + 0.01f * Screen.height) / Screen.width;
            difficultyText.Top = 0.01f + (difficultyUnlockedLine.Height - 0.02f) * 0.3f;
            difficultyText.Width = difficultyWidth / Screen.width;
            difficultyText.Height = (difficultyUnlockedLine.Height - 0.02f) * 0.6f;

            // Invisible label-styled hit area over the text, reaching to buttonPercentage of the
            // screen width, so clicking the text also selects.
            difficultyButton.Left = (blockLeft + difficultyUnlockedLine.Height * Screen.height) / Screen.width;
            difficultyButton.Top = 0f;
            // The hit area runs from blockLeft plus one full row height in pixels up to
            // buttonPercentage of the width. In the example above, Left = (611.4 + 108)/1920 ≈
            // 0.375 and Width = (1536 − 611.4 − 108)/1920 ≈ 0.425, ending at 0.8.
            difficultyButton.Width = (buttonPercentage * Screen.width - blockLeft - difficultyUnlockedLine.Height * Screen.height) / Screen.width;
            difficultyButton.Height = difficultyUnlockedLine.Height;

            // The next-level row repeats the same fitting and centering with nextPercentage.
            nextPlayButton.Width = (nextLevelLine.Height - 0.02f) * Screen.height / Screen.width;
            nextPlayButton.Height = nextLevelLine.Height - 0.02f;

            GUIStyle nextDetailsStyle = nextDetailsText.Style;
            nextDetailsStyle.fontSize = UIManager.GetFontSizeForSpace(nextDetailsText.Text,
                                                                      nextDetailsStyle,
                                                                      Mathf.RoundToInt(nextLevelLine.Height * 0.4f * Screen.height),
                                                                      Screen.width * nextPercentage - nextPlayButton.Width * Screen.width - 0.01f * Screen.height);
            nextDetailsText.FontScale = (float)nextDetailsStyle.fontSize / Screen.height;
            float nextDetailsWidth = UIManager.GetStringWidth(nextDetailsText.Text, nextDetailsStyle);

            GUIStyle nextStyle = nextNameText.Style;
            nextStyle.fontSize = UIManager.GetFontSizeForSpace(nextNameText.Text,
                                                               nextStyle,
                                                               Mathf.RoundToInt(nextLevelLine.Height * 0.75f * Screen.height),
                                                               Screen.width * nextPercentage - nextPlayButton.Width * Screen.width - 0.01f * Screen.height);
            nextNameText.FontScale = (float)nextStyle.fontSize / Screen.height;
            float nextWidth = UIManager.GetStringWidth(nextNameText.Text, nextStyle);

            totalWidth = nextPlayButton.Width * Screen.width + 0.01f * Screen.height + Mathf.Max(nextDetailsWidth, nextWidth);
            blockLeft = (Screen.width - totalWidth) * 0.5f;

            nextPlayButton.Left = blockLeft / Screen.width;
            nextPlayButton.Top = 0.01f;

            nextDetailsText.Left = (blockLeft + nextPlayButton.Width * Screen.width + 0.01f * Screen.height) / Screen.width;
            nextDetailsText.Top = 0.01f + (nextLevelLine.Height - 0.02f) * 0.1f;
            nextDetailsText.Width = nextDetailsWidth / Screen.width;
            nextDetailsText.Height = (nextLevelLine.Height - 0.02f) * 0.3f;

            nextNameText.Left = (blockLeft + nextPlayButton.Width * Screen.width + 0.01f * Screen.height) / Screen.width;
            nextNameText.Top = 0.01f + (nextLevelLine.Height - 0.02f) * 0.3f;
            nextNameText.Width = nextWidth / Screen.width;
            nextNameText.Height = (nextLevelLine.Height - 0.02f) * 0.6f;

            nextButton.Left = (blockLeft + nextLevelLine.Height * Screen.height) / Screen.width;
            nextButton.Top = 0f;
            nextButton.Width = (buttonPercentage * Screen.width - blockLeft - nextLevelLine.Height * Screen.height) / Screen.width;
            nextButton.Height = nextLevelLine.Height;

            base.OnResize();
        } //OnResize()

        protected override void OnTransitionInStart()
        {
            Visible = true;

            // Buttons stay disabled until OnTransitionInEnd, so a click cannot start a slide-out
            // during the staged slide-in.
            difficultyPlayButton.Enabled = false;
            difficultyButton.Enabled = false;
            nextPlayButton.Enabled = false;
            nextButton.Enabled = false;
        } //OnTransitionInStart()

        protected override void OnTransitionInEnd()
        {
            // Clears any eased offset that stopped short of zero on the last frame before the
            // buttons are enabled.
            solvedLine.TransitionOffsetY = 0;
            difficultyUnlockedLine.TransitionOffsetY = 0;
            nextLevelLine.TransitionOffsetY = 0;

            difficultyPlayButton.Enabled = true;
            difficultyButton.Enabled = true;
            nextPlayButton.Enabled = true;
            nextButton.Enabled = true;
        } //OnTransitionInEnd()

        protected override void OnTransitionOutStart()
        {
            difficultyPlayButton.Enabled = false;
            difficultyButton.Enabled = false;
            nextPlayButton.Enabled = false;
            nextButton.Enabled = false;

            // For Back to the HUD, the BackScreen and HUD input are disabled during the slide-out;
            // OnTransitionOutEnd turns them back on.
            if (transitionGoal == TransitionGoal.Back)
            {
                if (targetScreenType == typeof(HUDScreen))
                {
                    BackScreen backScreen = uiManager.GetScreen<BackScreen>();
                    if (backScreen != null)
                        backScreen.Enabled = false;

                    HUDScreen hudScreen = uiManager.GetScreen<HUDScreen>();
                    if (hudScreen != null)
                        hudScreen.SetDisabledOverride(true);
                } //if
            } //if
            else if (transitionGoal == TransitionGoal.NewDifficulty)
            {
                // NewDifficulty acts at the start, not the end: the HUD is shown at once and sent
                // to level select at level 0 of the difficulty snapshotted at show time.
                uiManager.ShowScreen(typeof(HUDScreen), false);

                HUDScreen hudScreen = uiManager.GetScreen<HUDScreen>();

                if (hudScreen != null)
                {
                    hudScreen.SetLevelSelectTarget(inUseDifficulty, 0);
                    hudScreen.TransitionToScreen(typeof(LevelSelectScreen));
                } //if
            } //else if
        } //OnTransitionOutStart()

        protected override void OnTransitionOutEnd()
        {
            Visible = false;

            // Parks the screen a full screen width off the side it left by; the next show resets
            // the X offset to 0.
            TransitionOffsetX = TransitionState == TransitionState.TransitionOutLeft ? -1f * Screen.width : Screen.width;

            switch (transitionGoal)
            {
                // The Level goal only brings the HUD back; the next level was already requested in
                // OnNextLevel.
                case TransitionGoal.Level:
                    uiManager.ShowScreen(typeof(HUDScreen), false);
                    break;
                case TransitionGoal.Back:
                    if (targetScreenType != null)
                    {
                        // The Back target is shown with true, and if it is the HUD, the BackScreen
                        // and HUD input disabled at the start of the slide-out are restored.
                        uiManager.ShowScreen(targetScreenType, true);

                        if (targetScreenType == typeof(HUDScreen))
                        {
                            BackScreen backScreen = uiManager.GetScreen<BackScreen>();
                            if (backScreen != null)
                                backScreen.Enabled = true;

                            HUDScreen hudScreen = uiManager.GetScreen<HUDScreen>();
                            if (hudScreen != null)
                                hudScreen.SetDisabledOverride(false);
                        } //if
                    } //if
                    break;
            } //switch
        } //OnTransitionOutEnd()

        void OnDifficulty()
        {
            // Plays the click sound and then leaves with the NewDifficulty goal, whose work
            // happens in OnTransitionOutStart.
            uiManager.SoundManager.PlaySound(uiManager.buttonClickAudioClip);
            transitionGoal = TransitionGoal.NewDifficulty;
            StartTransitionOut(false);
        } //OnDifficulty()

        void OnNextLevel()
        {
            uiManager.SoundManager.PlaySound(uiManager.buttonClickAudioClip);

            // The HUD is asked for the next level before the slide-out; OnTransitionOutEnd shows
            // the HUD once the slide-out finishes, and the music manager's StopIfPlayedLong is
            // called first.
            HUDScreen hudScreen = uiManager.GetScreen<HUDScreen>();
            hudScreen.ShowNextLevel();

            transitionGoal = TransitionGoal.Level;
            uiManager.MusicManager.StopIfPlayedLong();
            StartTransitionOut(true);
        } //OnNextLevel()
    } //WinScreen
} //UI
