/*
 * Owns every UI screen, drives them each frame and keeps the navigation history. Start looks up
 * the game, sound and music managers, builds all screens with itself as owner, hides them and
 * shows the splash screen. The UIScreen constructor reads uiManager.GameManager, so the lookups
 * have to come first. Update sends a resolution change to every screen's OnResize, carries out a
 * pending quit and then updates each screen; OnGUI draws them in the same list order. ShowScreen
 * keeps a stack of screen types so that PreviousScreen can name the screen a back step returns to.
 * The static measuring helpers all reuse one GUIContent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Manages the show/hide requests from all UI-related parts of the game
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        /// <summary>
        /// Padding as a fraction of the screen size.
        /// </summary>
        public const float HUD_PADDING_SCREEN_PERCENTAGE = 0.01f;

        /// <summary>
        /// GetHUDHeightPercentage chooses between these two by orientation.
        /// </summary>
        private const float HUD_HEIGHT_SCREEN_PERCENTAGE_PORTRAIT = 0.1f;
        private const float HUD_HEIGHT_SCREEN_PERCENTAGE_LANDSCAPE = 0.15f;

        public GUIStyle labelStyle;
        public GUIStyle centerLabelStyle;
        public GUIStyle backButtonStyle;
        public GUIStyle resetButtonStyle;
        public GUIStyle playButtonStyle;
        public GUIStyle hintButtonCheckedStyle;
        public GUIStyle hintButtonUncheckedStyle;
        public GUIStyle tileWhiteStyle;
        public GUIStyle tileBlackStyle;
        public GUIStyle tileNeutralStyle;
        public GUIStyle tileFadedStyle;
        public GUIStyle tileCheckedStyle;
        public GUIStyle tileBorderCutStyle;
        public GUIStyle tileNeutralCutStyle;
        public GUIStyle googlePlayGamesAchievementsStyle;
        public GUIStyle ruleStyle;
        public GUIStyle unlockMessageRuleStyle;
        public GUIStyle unlockMessageRuleLeftStyle;
        public GUIStyle thumbnailStyle;
        public GUIStyle lockStyle;
        public GUIStyle levelUnsolvedStyle;
        public GUIStyle levelSolvedStyle;
        public GUIStyle backgroundStripeStyle;
        public GUIStyle backgroundStripeBorderLeftStyle;
        public GUIStyle backgroundStripeBorderRightStyle;
        public GUIStyle backgroundStripeBorderLeftPortraitStyle;
        public GUIStyle backgroundStripeBorderRightPortraitStyle;
        public GUIStyle winBackgroundStyle;
        public GUIStyle logoStyle;
        public GUIStyle ratingStyle;
        public float tileFadedAlpha;
        public float unselectedLevelAlpha;
        public AudioClip buttonClickAudioClip;
        public AudioClip resetLineClip;

        /// <summary>
        /// List order is both update order and draw order; with immediate-mode GUI, later entries
        /// draw over earlier ones.
        /// </summary>
        private List<UIScreen> uiScreens = new List<UIScreen>();
        /// <summary>
        /// Holds types, not instances; the last element is the screen a back step returns to.
        /// </summary>
        private List<Type> screenStack = new List<Type>();
        /// <summary>
        /// Changes only for screens whose AllowedOnStack is true.
        /// </summary>
        private UIScreen currentScreen;
        private SplashScreen splashScreen;
        private MainScreen mainScreen;
        private HUDScreen hudScreen;
        private WinScreen winScreen;
        private AchievementPopup achievementPopup;
        /// <summary>
        /// The resolution seen last; Update compares it against the current one each frame.
        /// </summary>
        private int lastScreenWidth;
        private int lastScreenHeight;
        /// <summary>
        /// Set by RequestQuit and acted on in the next Update.
        /// </summary>
        private bool requestQuit;
        private GameManager gameManager;
        private SoundManager soundManager;
        private MusicManager musicManager;

        /// <summary>
        /// Shared by the measuring helpers; each one overwrites its text before measuring.
        /// </summary>
        private static GUIContent sizeTestContent = new GUIContent();

        public GameManager GameManager
        {
            get { return gameManager; }
        }

        public SoundManager SoundManager
        {
            get { return soundManager; }
        }

        public MusicManager MusicManager
        {
            get { return musicManager; }
        }

        public UIScreen CurrentScreen
        {
            get { return currentScreen; }
        }

        public Type PreviousScreen
        {
            get
            {
                // Gives null when there is no history.
                if (screenStack.Count > 0)
                {
                    return screenStack[screenStack.Count - 1];
                }
                else
                {
                    return null;
                }
            }
        }

        public static string GetLevelDifficultyText(Difficulty difficulty)
        {
            switch (difficulty)
            {
                case Difficulty.Basic:
                    return "Beginner";
                case Difficulty.Easy:
                    return "Easy";
                case Difficulty.Medium:
                    return "Medium";
                case Difficulty.Hard:
                    return "Advanced";
                // Any other value gives an empty string.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Get the height of the HUD in percetange, given the screen size
        /// </summary>
        public static float GetHUDHeightPercentage(int screenWidth, int screenHeight)
        {
            // Only a width strictly greater than the height counts as landscape: 1920x1080 gives
            // 0.15, and a square screen gives 0.1.
            return (screenWidth > screenHeight) ? HUD_HEIGHT_SCREEN_PERCENTAGE_LANDSCAPE : HUD_HEIGHT_SCREEN_PERCENTAGE_PORTRAIT;
        }

        /// <summary>
        /// Finds the largest font size, up to desiredFontSize, at which the text fits maxWidth. It
        /// writes each trial size into the given style's fontSize, so the style keeps the final
        /// size. Empty text returns the desired size without touching the style, and a zero width
        /// returns 0.
        /// </summary>
        public static int GetFontSizeForSpace(string text, GUIStyle style, int desiredFontSize, float maxWidth)
        {
            if (string.IsNullOrEmpty(text))
            {
                return desiredFontSize;
            }

            if (maxWidth == 0f)
            {
                return 0;
            }

            sizeTestContent.text = text;
            style.fontSize = desiredFontSize;

            Vector2 size = style.CalcSize(sizeTestContent);

            // Example: desired size 40, measured width 500 and maximum 400 give a ratio of 1.25
            // and a new size of round(40 / 1.25) = 32. The text is measured again, and this
            // repeats until it fits or the size reaches 0.
            while (size.x > maxWidth && style.fontSize > 0)
            {
                float scalePercentage = size.x / maxWidth;
                int newSize = Mathf.RoundToInt(style.fontSize / scalePercentage);

                // If rounding gives back the same size, the size drops by one so the loop keeps
                // moving; reaching zero returns 0.
                if (newSize == style.fontSize)
                {
                    newSize--;

                    if (newSize <= 0)
                    {
                        return 0;
                    }
                }

                style.fontSize = newSize;

                size = style.CalcSize(sizeTestContent);
            }

            return style.fontSize;
        }

        public static float GetFirstCharacterWidth(string text, GUIStyle style)
        {
            // Measures only the first character; null or empty text gives 0.
            if (!string.IsNullOrEmpty(text))
            {
                sizeTestContent.text = text.Substring(0, 1);
                return style.CalcSize(sizeTestContent).x;
            }

            return 0f;
        }

        public static float GetStringWidth(string text, GUIStyle style)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0f;
            }

            sizeTestContent.text = text;
            return style.CalcSize(sizeTestContent).x;
        }

        /// <summary>
        /// Looks up the screen instance whose exact type matches; an unknown type does nothing. A
        /// screen that is not allowed on the stack is shown without changing currentScreen or the
        /// history.
        /// </summary>
        public void ShowScreen(Type screenType, bool left)
        {
            for (int i = 0; i < uiScreens.Count; i++)
            {
                UIScreen uiScreen = uiScreens[i];

                if (uiScreen.GetType() == screenType)
                {
                    if (uiScreen.AllowedOnStack)
                    {
                        if (screenStack.Count > 0)
                        {
                            // Showing the screen at the top of the stack counts as going back, so
                            // it is popped instead of pushing. Example: Main to Difficulty pushes
                            // Main, then Difficulty to Main pops it and leaves the stack empty.
                            if (screenStack[screenStack.Count - 1] == screenType)
                            {
                                screenStack.RemoveAt(screenStack.Count - 1);
                            }
                            else
                            {
                                if (currentScreen != null)
                                {
                                    screenStack.Add(currentScreen.GetType());
                                }
                            }
                        }
                        else
                        {
                            if (currentScreen != null)
                            {
                                screenStack.Add(currentScreen.GetType());
                            }
                        }

                        currentScreen = uiScreen;
                    }

                    uiScreen.Show(left);

                    break;
                }
            }
        }

        /// <summary>
        /// Hides only the matching screen and leaves currentScreen and the stack unchanged.
        /// </summary>
        public void HideScreen(Type screenType, bool left)
        {
            for (int i = 0; i < uiScreens.Count; i++)
            {
                UIScreen uiScreen = uiScreens[i];

                if (uiScreen.GetType() == screenType)
                {
                    uiScreen.Hide(left);

                    break;
                }
            }
        }

        /// <summary>
        /// Types are matched exactly, and Hide is called on every other screen whether it is
        /// visible or not.
        /// </summary>
        public void HideAllScreensExcept(List<Type> exceptionScreenTypes, bool left)
        {
            for (int i = 0; i < uiScreens.Count; i++)
            {
                UIScreen uiScreen = uiScreens[i];

                if (!exceptionScreenTypes.Contains(uiScreen.GetType()))
                {
                    uiScreen.Hide(left);
                }
            }
        }

        /// <summary>
        /// Matches the exact type only, so a subclass of T is not returned; gives null when there
        /// is no match.
        /// </summary>
        public T GetScreen<T>() where T : UIScreen
        {
            for (int i = 0; i < uiScreens.Count; i++)
            {
                UIScreen uiScreen = uiScreens[i];

                if (uiScreen.GetType() == typeof(T))
                {
                    return uiScreen as T;
                }
            }

            return null;
        }

        /// <summary>
        /// These forwarders use screen instances created in Start, so they need Start to have run.
        /// </summary>
        public void NotifyGameManagerLoaded()
        {
            splashScreen.NotifyGameManagerLoaded();
        }

        public void NotifyDifficultyAvailable(Difficulty difficulty)
        {
            winScreen.NotifyDifficultyAvailable(difficulty);
        }

        public void NotifyGameWon()
        {
            hudScreen.NotifyGameWon();
        }

        public void AddAchievementToPopupQueue(AchievementsManager.Achievement achievement)
        {
            achievementPopup.AddAchievementToQueue(achievement);
        }

        public void SetMainScreenDisabled(bool disabled)
        {
            mainScreen.SetDisabledOverride(disabled);
        }

        public void RequestQuit()
        {
            requestQuit = true;
        }

        void Start()
        {
            // Get the manager references
            gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;
            // Objects are found by type in the loaded scene.
            soundManager = FindObjectOfType(typeof(SoundManager)) as SoundManager;
            musicManager = FindObjectOfType(typeof(MusicManager)) as MusicManager;

            // Recording the resolution now keeps the first Update from treating it as a change.
            lastScreenWidth = Screen.width;
            lastScreenHeight = Screen.height;

            splashScreen = new SplashScreen(this);
            mainScreen = new MainScreen(this);

            // These screens are kept only as locals and are reached later through uiScreens.
            UIScreen backScreen = new BackScreen(this);
            UIScreen difficultyScreen = new DifficultySelectScreen(this);
            UIScreen levelScreen = new LevelSelectScreen(this);
            UIScreen achievementsScreen = new AchievementsScreen(this);
            UIScreen optionsScreen = new OptionsScreen(this);
            UIScreen creditsScreen = new CreditsScreen(this);
            hudScreen = new HUDScreen(this);
            winScreen = new WinScreen(this);

            achievementPopup = new AchievementPopup(this);

            // currentScreen is set directly rather than through ShowScreen, so the stack starts
            // empty and the first ShowScreen pushes the splash type.
            currentScreen = splashScreen;
            splashScreen.Visible = false;
            mainScreen.Visible = false;
            backScreen.Visible = false;
            difficultyScreen.Visible = false;
            levelScreen.Visible = false;
            achievementsScreen.Visible = false;
            optionsScreen.Visible = false;
            creditsScreen.Visible = false;
            hudScreen.Visible = false;
            winScreen.Visible = false;
            achievementPopup.Visible = false;

            uiScreens.Add(splashScreen);
            uiScreens.Add(mainScreen);
            uiScreens.Add(difficultyScreen);
            uiScreens.Add(levelScreen);
            uiScreens.Add(achievementsScreen);
            uiScreens.Add(optionsScreen);
            uiScreens.Add(creditsScreen);
            uiScreens.Add(hudScreen);
            // The back screen is placed after the HUD, so it is updated and drawn after it.
            uiScreens.Add(backScreen);
            uiScreens.Add(winScreen);
            uiScreens.Add(achievementPopup);

            // Every screen starts hidden, and only the splash screen is then shown.
            splashScreen.Show(false);
        }

        void Update()
        {
            // Check for screen resolution changes
            if (lastScreenWidth != Screen.width || lastScreenHeight != Screen.height)
            {
                lastScreenWidth = Screen.width;
                lastScreenHeight = Screen.height;

                // Each screen gets one OnResize per resolution change.
                for (int i = 0; i < uiScreens.Count; i++)
                {
                    uiScreens[i].OnResize();
                }
            }

            if (requestQuit)
            {
                requestQuit = false;
                // The rest of this Update still runs after the quit request.
                Application.Quit();
            }

            // Update each UI screen
            for (int i = 0; i < uiScreens.Count; i++)
            {
                uiScreens[i].Update();
            }
        }

        /// <summary>
        /// Unity can call OnGUI more than once per frame, once for each GUI event, and each call
        /// goes to every screen.
        /// </summary>
        void OnGUI()
        {
            for (int i = 0; i < uiScreens.Count; i++)
            {
                uiScreens[i].OnGUI();
            }
        }
    }
}
