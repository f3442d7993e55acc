/*
 * Drives the game through TestGame's commands to check how solving levels changes the Beginner
 * level list and what it unlocks. The first test plays three Beginner levels from an empty prefs
 * file. After each step it reads the list labels, the "+N Locked" count and the win screen. The
 * second test starts from prefs that mark some Basic levels solved and asks GameManager directly.
 * The third changes settings, solves a level, restarts on the same prefs file and checks that both
 * survive.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ProgressTests
    {
        [Fact]
        public void SolvesMarkLevelsOpenTheNextOneAndTheThirdBeginnerSolveOpensEasy()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                game.Click("Play");
                game.Click("Beginner");
                // An empty prefs file shows three open entries and seven locked ones, ten in all.
                Assert.Equal(new[] { "Beginner-01", "Beginner-02", "Beginner-03" }, LevelDetails(game));
                Assert.True(game.Shows("+7 Locked"));
                // Nothing is solved yet, so no entry carries the solved mark.
                Assert.False(game.Shows("levelSolvedStyle"));

                // The first entry is selected, so one click starts it.
                game.Click(game.Controls("Corner")[0].rect);
                game.Run("wait 1.5");
                game.SolveLevel();
                game.Run("wait 3");
                Assert.True(game.Shows("SOLVED!"));
                // A single solve opens no new difficulty, so the win screen has no unlock notice.
                Assert.False(game.Shows("Now available:"));

                // From the win screen back to the board, then back to the list.
                game.Key("Escape");
                game.Key("Escape");
                // Solving one level opens one more: four entries show and the locked count drops
                // from seven to six, still ten in all.
                Assert.Equal(new[] { "Beginner-01", "Beginner-02", "Beginner-03", "Beginner-04" }, LevelDetails(game));
                Assert.True(game.Shows("+6 Locked"));
                AssertSolvedMarkOnlyOnFirstLevel(game);

                // This entry is not the selected one, so the first click selects it and the second
                // starts it.
                game.Click(game.Controls("Steps")[0].rect);
                game.Click(game.Controls("Steps")[0].rect);
                game.Run("wait 1.5");
                game.SolveLevel();
                game.Run("wait 3");
                Assert.False(game.Shows("Now available:"));

                // The win screen's play button goes on to the next level, the one showing "Hook".
                game.Click("playButtonStyle");
                game.Run("wait 1.5");
                Assert.True(game.Shows("Hook"));
                game.SolveLevel();
                game.Run("wait 3");
                // The third Beginner solve opens Easy, matching the (3, 0, 3, 6) case of the next
                // test.
                Assert.True(game.Shows("Now available:"));
                Assert.True(game.Shows("Easy Difficulty"));

                // Easy is told of once only.
                game.Click(game.Controls("playButtonStyle").Last(control => control.live).rect);
                game.Run("wait 2");
                Assert.True(game.Shows("Bend"));
                game.SolveLevel();
                game.Run("wait 3");
                Assert.True(game.Shows("SOLVED!"));
                Assert.False(game.Shows("Now available:"));
            }
        }

        [Fact]
        public void UnlockRulesHoldAtTheirEdges()
        {
            // Beginner levels solved before, Easy's levels still required, Easy's and Beginner's open levels.
            foreach ((int solved, int required, int easyOpen, int beginnerOpen) in new[] { (0, 3, 0, 3), (2, 1, 0, 5), (3, 0, 3, 6), (8, 0, 3, 10) })
            {
                // Each case gets its own run and prefs file, so earlier cases leave no solves
                // behind.
                using (TestGame game = new TestGame(prefs: TestGame.SolvedPrefs(Difficulty.Basic, solved)))
                {
                    game.ToMainMenu();
                    GameManager manager = game.Find<GameManager>();
                    Assert.Equal(0, manager.GetRequiredLevelsToUnlock(Difficulty.Basic));
                    Assert.Equal(required, manager.GetRequiredLevelsToUnlock(Difficulty.Easy));
                    Assert.Equal(easyOpen, manager.GetUnlockedGameLevels(Difficulty.Easy).Count);
                    // Comparing against the first levels in order checks that the open levels are
                    // a prefix of the list, not just their count.
                    Assert.Equal(manager.GetGameLevels(Difficulty.Basic).Take(beginnerOpen), manager.GetUnlockedGameLevels(Difficulty.Basic));
                    // Medium waits for three Easy solves.
                    Assert.Equal(3, manager.GetRequiredLevelsToUnlock(Difficulty.Medium));
                    Assert.Empty(manager.GetUnlockedGameLevels(Difficulty.Medium));
                }
            }
        }

        [Fact]
        public void SettingsAndSolvedMarksSurviveARestart()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                GameManager manager = game.Find<GameManager>();
                // Five toggles default to on and fullscreen to off.
                Assert.True(manager.Backtrace && manager.Hints && manager.Sound && manager.TileSound && manager.Music);
                Assert.False(manager.Fullscreen);
                manager.Backtrace = false;
                manager.Hints = false;
                manager.Sound = false;
                manager.TileSound = false;
                manager.Music = false;
                manager.Fullscreen = true;
                game.PlayLevel("Beginner", 0);
                game.SolveLevel();

                // Start runs the program again on the same prefs file, so the manager has to be
                // found anew.
                game.Start();
                game.ToMainMenu();
                manager = game.Find<GameManager>();
                Assert.False(manager.Backtrace || manager.Hints || manager.Sound || manager.TileSound || manager.Music);
                Assert.True(manager.Fullscreen);
                // The saved setting must also reach the engine's screen state, not only the
                // manager.
                Assert.True(Screen.fullScreen);
                game.Click("Play");
                game.Click("Beginner");
                AssertSolvedMarkOnlyOnFirstLevel(game);
                Assert.True(game.Shows("+6 Locked"));
            }
        }

        private static void AssertSolvedMarkOnlyOnFirstLevel(TestGame game)
        {
            // Single fails on zero or several marks; the one mark must sit within 10 pixels of
            // Beginner-01's row.
            float firstRowY = game.Controls("Beginner-01")[0].rect.y;
            Assert.InRange(game.Controls("levelSolvedStyle").Single().rect.y, firstRowY - 10, firstRowY + 10);
        }

        /// <summary>
        /// The level list's "Difficulty-NN" labels, top to bottom.
        /// </summary>
        private static string[] LevelDetails(TestGame game)
        {
            // The order is the order of the last frame's controls.
            return EngineHost.Controls.Where(control => control.text.StartsWith("Beginner-")).Select(control => control.text).ToArray();
        }
    }
}
