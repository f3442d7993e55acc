/*
 * Walks the screens of the UI through UIManager: after each Click or Key it asserts the type of
 * CurrentScreen, the PreviousScreen type and which controls are drawn, and it reads
 * EngineHost.QuitRequested for the Escape on the main menu. WalkBack runs one route through the
 * menus with a given way of going back, so the back button and Escape are held to the same path.
 * The last menu test reaches each screen a second time, hides it through the manager and checks
 * that no other screen appears.
 */
using System;
using System.Linq;
using UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        [Fact]
        public void TheMainMenuLeadsToEachScreenAndBackAndEscapeQuits()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                UIManager uiManager = game.Find<UIManager>();
                Assert.False(game.Shows("backButtonStyle"));

                // Each main menu button paired with the screen type it must open.
                foreach ((string button, Type screen) in new[] { ("Play", typeof(DifficultySelectScreen)), ("Achievements", typeof(AchievementsScreen)), ("Options", typeof(OptionsScreen)) })
                {
                    game.Click(button);
                    Assert.IsType(screen, uiManager.CurrentScreen);
                    // CurrentScreen is a screen instance while PreviousScreen is a Type, hence
                    // IsType against typeof.
                    Assert.Equal(typeof(MainScreen), uiManager.PreviousScreen);
                    Assert.False(game.Shows("Play"));
                    Assert.True(game.Controls("backButtonStyle").Single().live);

                    game.Click("backButtonStyle");
                    Assert.IsType<MainScreen>(uiManager.CurrentScreen);
                    // Going back to the main menu records the splash screen as its previous screen
                    // again, not the screen that was just left.
                    Assert.Equal(typeof(SplashScreen), uiManager.PreviousScreen);
                    Assert.True(game.Shows("Play"));
                    Assert.False(game.Shows("backButtonStyle"));
                }

                Assert.False(EngineHost.QuitRequested);
                // Escape on the main menu, with no screen to go back to, asks the engine to quit.
                game.Key("Escape");
                Assert.True(EngineHost.QuitRequested);
            }
        }

        [Fact]
        public void TheBackButtonWalksBackThroughTheScreenStack()
        {
            WalkBack(game => game.Click("backButtonStyle"));
        }

        [Fact]
        public void EscapeWalksBackThroughTheScreenStack()
        {
            WalkBack(game => game.Key("Escape"));
        }

        [Fact]
        public void LockedDifficultiesShowALockAndIgnoreClicksAndAnOpenOneLeadsToItsLevels()
        {
            using (TestGame game = new TestGame(prefs: TestGame.SolvedPrefs(Difficulty.Basic, 3)))
            {
                game.ToMainMenu();
                game.Click("Play");
                // With three Basic levels solved only Easy is open, so the lock icons must sit on
                // the rows of Medium and Advanced, in that order.
                Assert.Equal(new[] { "Medium", "Advanced" }.Select(row => game.Controls(row).Single().rect.y), game.Controls("lockStyle").Select(control => control.rect.y));

                GUIControl medium = game.Controls("Medium").Single();
                Assert.False(medium.live);
                game.Click(medium.rect);
                // A click on a locked row does nothing, and after the wait the difficulty list is
                // still shown.
                game.Run("wait 1.2");
                Assert.IsType<DifficultySelectScreen>(game.Find<UIManager>().CurrentScreen);

                game.Click("Easy");
                Assert.IsType<LevelSelectScreen>(game.Find<UIManager>().CurrentScreen);
                Assert.True(game.Shows("EASY"));
            }
        }

        [Fact]
        public void TheDifficultyLocksFollowProgressMadeSinceTheScreenWasLastShown()
        {
            // Two Beginner levels are solved beforehand, so solving level 2 during the run is the
            // third, which opens Easy.
            using (TestGame game = new TestGame(prefs: TestGame.SolvedPrefs(Difficulty.Basic, 2)))
            {
                game.ToMainMenu();
                game.PlayLevel("Beginner", 2);
                game.SolveLevel();
                game.Run("wait 3");
                // The three Escapes go from the win screen to the HUD, then to the level list,
                // then to the difficulty list.
                game.Key("Escape");
                game.Key("Escape");
                game.Key("Escape");

                Assert.IsType<DifficultySelectScreen>(game.Find<UIManager>().CurrentScreen);
                Assert.True(game.Controls("Easy").Single().live);
                // Only Medium and Advanced are still locked, so the lock shown on Easy before is
                // gone.
                Assert.Equal(2, game.Controls("lockStyle").Length);
            }
        }

        [Fact]
        public void AScreenThatTheManagerHidesAfterItWasLeftOnceShowsNoOtherScreen()
        {
            (Type screen, Action<TestGame> leaveAndReturn)[] cases =
            {
                (typeof(MainScreen), game => { game.Click("Play"); game.Key("Escape"); }),
                (typeof(DifficultySelectScreen), game => { game.Click("Play"); game.Click("Beginner"); game.Key("Escape"); }),
                (typeof(LevelSelectScreen), game => { game.PlayLevel("Beginner", 0); game.Key("Escape"); }),
                (typeof(HUDScreen), game => { game.PlayLevel("Beginner", 0); game.Key("Escape"); game.Key("Escape"); game.Key("Escape"); game.PlayLevel("Beginner", 0); }),
                (typeof(OptionsScreen), game => { game.Click("Options"); game.Click("Credits"); game.Key("Escape"); }),
                (typeof(CreditsScreen), game => { game.Click("Options"); game.Click("Credits"); game.Key("Escape"); game.Click("Credits"); }),
                (typeof(AchievementsScreen), game => { game.Click("Achievements"); game.Key("Escape"); game.Click("Achievements"); }),
            };
            foreach ((Type screen, Action<TestGame> leaveAndReturn) in cases)
            {
                using (TestGame game = new TestGame())
                {
                    game.ToMainMenu();
                    leaveAndReturn(game);
                    Assert.Equal(screen, game.Find<UIManager>().CurrentScreen.GetType());

                    // Hiding the current screen without going to another must leave only
                    // back-button controls drawn; with nothing drawn at all, Assert.All also
                    // passes.
                    game.Find<UIManager>().HideScreen(screen, false);
                    game.Run("wait 1.5");
                    Assert.All(EngineHost.Controls, control => Assert.Equal("backButtonStyle", control.style));
                }
            }
        }

        /// <summary>
        /// From the main menu into a level, to the credits and to the achievements, going back
        /// from each with goBack and checking each screen on the way.
        /// </summary>
        private static void WalkBack(Action<TestGame> goBack)
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                UIManager uiManager = game.Find<UIManager>();
                game.PlayLevel("Beginner", 0);
                Assert.IsType<HUDScreen>(uiManager.CurrentScreen);
                Assert.True(game.Shows("Corner"));

                goBack(game);
                Assert.IsType<LevelSelectScreen>(uiManager.CurrentScreen);
                Assert.True(game.Shows("BEGINNER"));
                // Leaving the level removes its board, so no tile is found at (0, 0).
                Assert.Null(game.Tile(0, 0));
                goBack(game);
                Assert.IsType<DifficultySelectScreen>(uiManager.CurrentScreen);
                Assert.True(game.Shows("DIFFICULTY"));
                goBack(game);
                Assert.IsType<MainScreen>(uiManager.CurrentScreen);
                Assert.True(game.Shows("Play"));

                game.Click("Options");
                game.Click("Credits");
                Assert.IsType<CreditsScreen>(uiManager.CurrentScreen);
                goBack(game);
                Assert.IsType<OptionsScreen>(uiManager.CurrentScreen);
                Assert.True(game.Shows("OPTIONS"));
                goBack(game);
                Assert.IsType<MainScreen>(uiManager.CurrentScreen);

                game.Click("Achievements");
                goBack(game);
                Assert.IsType<MainScreen>(uiManager.CurrentScreen);
                Assert.True(game.Shows("Play"));
                Assert.False(game.Shows("backButtonStyle"));
                // At the end of the walk the main menu's previous screen is the splash again, and
                // no back step along the way asked to quit.
                Assert.Equal(typeof(SplashScreen), uiManager.PreviousScreen);
                Assert.False(EngineHost.QuitRequested);
            }
        }
    }
}
