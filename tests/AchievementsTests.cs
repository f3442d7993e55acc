/*
 * Drives a whole TestGame through menus and level solves to check achievements. It covers the
 * banner that pops up after a solve, which achievements a solve unlocks given the preferences the
 * game starts with, and how the Achievements screen marks them: full alpha when unlocked and 0.5
 * when locked. The first test calls Start again on the same game and checks the screen a second
 * time, so the unlock must be kept across that restart.
 */
using System.Linq;
using UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AchievementsTests
    {
        /// <summary>
        /// The order the Achievements screen must list them in. AssertOnlyFirstSolveUnlocked
        /// compares against it element by element, so a reordering on screen fails the test.
        /// </summary>
        private static readonly string[] NAMES = { "First Solve", "Beginner Master", "Easy Master", "Medium Master", "Advanced Master" };

        [Fact]
        public void AFirstSolvePopsUpItsBannerAndListsItUndimmedAlsoAfterARestart()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                game.PlayLevel("Beginner", 0);
                game.SolveLevel();
                game.Run("wait 0.5");
                Assert.True(game.Shows("Achievement Unlocked"));
                Assert.True(game.Shows("First Solve"));
                // the labels are as wide as their text, inside the banner's stripe
                Assert.True(game.Controls("Achievement Unlocked").Single().rect.xMax < game.Controls("backgroundStripeStyle").Last().rect.xMax);

                game.Run("wait 2");
                // Win screen, board, level list, difficulty list, main menu.
                for (int i = 0; i < 4; i++)
                    game.Key("Escape");
                Assert.IsType<MainScreen>(game.Find<UIManager>().CurrentScreen);
                game.Click("Achievements");
                AssertOnlyFirstSolveUnlocked(game);

                // Start brings the game up again. The same check then shows that First Solve was
                // kept, not just held in the running screens.
                game.Start();
                game.ToMainMenu();
                game.Click("Achievements");
                AssertOnlyFirstSolveUnlocked(game);
            }
        }

        [Fact]
        public void ASolveQueuesOnlyTheAchievementsNotUnlockedBefore()
        {
            // Every Beginner level solved but the eighth, and First Solve unlocked before.
            string[] prefs = TestGame.SolvedPrefs(Difficulty.Basic, 7).Concat(new[] { "Solved_Basic_9=1", "Solved_Basic_10=1", "Achievement_FirstLevel=1" }).ToArray();
            using (TestGame game = new TestGame(prefs: prefs))
            {
                game.ToMainMenu();
                game.PlayLevel("Beginner", 7);
                Assert.True(game.Shows("Slope"));
                game.SolveLevel();
                // Twenty steps of 0.25 s watch the 5 s after the solve. Beginner Master must be up
                // by the third step (0.75 s), and First Solve must never appear, because its
                // preference was already set before the solve.
                for (int i = 0; i < 20; i++)
                {
                    game.Run("wait 0.25");
                    Assert.False(game.Shows("First Solve"));
                    if (i == 2)
                        Assert.True(game.Shows("Beginner Master"));
                }
                // With nothing queued behind Beginner Master, the banner is gone again within
                // those 5 s.
                Assert.False(game.Shows("Achievement Unlocked"));
            }
        }

        private static void AssertOnlyFirstSolveUnlocked(TestGame game)
        {
            Assert.True(game.Shows("ACHIEVEMENTS"));
            // Every live control's text is filtered down to the known names, so all five must be
            // shown, each exactly once, in NAMES order.
            Assert.Equal(NAMES, EngineHost.Controls.Select(control => control.text).Where(NAMES.Contains).ToArray());
            Assert.Equal(1f, game.Controls("First Solve").Single().alpha);
            // The four others are still locked and drawn at half alpha.
            Assert.All(NAMES.Skip(1), name => Assert.Equal(0.5f, game.Controls(name).Single().alpha));
        }
    }
}
