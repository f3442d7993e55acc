/*
 * Tests the level list, the HUD and the win screen: selecting and starting levels by click or by
 * the play button, scrolling the list by dragging, the hint box and reset button, and where the
 * win screen leads. Positions come from the drawn controls' rects, and pointer input is given as
 * press, move and release commands in pixels. AssertPlayButtonOn finds the list entry on a name's
 * row and checks the play button sits on it, and EntryTops collects the tops of numbered entries
 * to measure a scroll.
 */
using System.Linq;
using UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayTests
    {
        [Fact]
        public void LevelListSelectsWithOneClickAndStartsWithASecondOrThePlayButton()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                game.Click("Play");
                game.Click("Beginner");
                Assert.True(game.Shows("BEGINNER"));
                Assert.True(game.Shows("Solve 3 to unlock Easy"));
                // Beginner has ten levels: three are open and the other seven are summed up in one
                // "+7 Locked" row.
                Assert.True(game.Shows("+7 Locked"));
                // Of the first four names only the three open ones are shown.
                Assert.Equal(new[] { "Corner", "Steps", "Hook" }, new[] { "Corner", "Steps", "Hook", "Bend" }.Where(game.Shows));
                // With nothing chosen yet, the first level, Corner, is selected.
                AssertPlayButtonOn(game, "Corner");

                game.Click(game.Controls("Steps")[0].rect);
                game.Run("wait 1.2");
                // A single click only selects Steps; the game stays on the level list.
                Assert.IsType<LevelSelectScreen>(game.Find<UIManager>().CurrentScreen);
                AssertPlayButtonOn(game, "Steps");
                game.Click(game.Controls("Steps")[0].rect);
                game.Run("wait 1.5");
                // A second click on the selected entry starts its level.
                Assert.IsType<HUDScreen>(game.Find<UIManager>().CurrentScreen);
                Assert.True(game.Shows("Steps"));

                // Back in the list the level played stays selected.
                game.Key("Escape");
                AssertPlayButtonOn(game, "Steps");
                game.Click(game.Controls("Hook")[0].rect);
                game.Run("wait 1.2");
                // The play button starts the newly selected Hook just as a second click would.
                game.Click("playButtonStyle", 1.5);
                Assert.IsType<HUDScreen>(game.Find<UIManager>().CurrentScreen);
                Assert.True(game.Shows("Hook"));
            }
        }

        [Fact]
        public void DraggingTheLongListScrollsItAndItComesToRest()
        {
            // With eight levels solved the list is taller than the screen, so Beginner-10 starts
            // out of view.
            using (TestGame game = new TestGame(prefs: TestGame.SolvedPrefs(Difficulty.Basic, 8)))
            {
                game.ToMainMenu();
                game.Click("Play");
                game.Click("Beginner");
                Assert.False(game.Shows("Beginner-10"));
                float[] before = EntryTops(game, 3, 8);

                // The drag becomes a scroll once 2 % of the screen's height (14.4 px) from the
                // press, and counts from there. Ten rows under an eight-row list are less than
                // twice its height, so the rows move 2 * 8 / 10 = 1.6 times the pointer's 50 px.
                // The release is beside the list, so no entry's button can take it.
                game.Run("press 600 416", "move 600 396", "move 600 346", "move 600 346", "move 1200 346", "release");
                float[] after = EntryTops(game, 3, 8);
                // The press at 416 and the move to 396 cross the 14.4 px threshold; the scroll
                // counts from 396, so the move to 346 is 50 px and the rows rise 50 × 1.6 = 80 px.
                Assert.All(before.Zip(after), pair => Assert.Equal(pair.First - 80, pair.Second, 0.5));

                game.Run("wait 1");
                // After a second the rows are exactly where the drag left them, with no bounce
                // back.
                Assert.Equal(after, EntryTops(game, 3, 8));
                // The scroll brings Beginner-09 into view and does not leave the level list.
                Assert.True(game.Shows("Beginner-09"));
                Assert.IsType<LevelSelectScreen>(game.Find<UIManager>().CurrentScreen);
            }
        }

        [Fact]
        public void ADragDoesNotSelectOrStartALevel()
        {
            using (TestGame game = new TestGame(prefs: TestGame.SolvedPrefs(Difficulty.Basic, 8)))
            {
                game.ToMainMenu();
                game.Click("Play");
                game.Click("Beginner");

                // Pressed and released on Bend, which moved up with the list under the pointer;
                // Corner, still selected, scrolls out of sight.
                game.Run("press 600 416", "move 600 396", "move 600 356", "move 600 356", "release", "wait 1.2");
                Assert.InRange(game.Controls("Bend")[0].rect.y, 300, 356);
                // The selected Corner has scrolled out of sight, so its play button is not drawn.
                Assert.False(game.Shows("playButtonStyle"));

                // The selected level is still Corner, so a click on Bend only selects it.
                game.Click(game.Controls("Bend")[0].rect);
                game.Run("wait 1.5");
                Assert.IsType<LevelSelectScreen>(game.Find<UIManager>().CurrentScreen);
                AssertPlayButtonOn(game, "Bend");
            }
        }

        [Fact]
        public void HudShowsTheLevelAndTheHintBoxUntilTheFirstLineAndBackLeavesTheBoard()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                game.PlayLevel("Beginner", 0);
                // The HUD shows both the level's number label and its name.
                Assert.True(game.Shows("Beginner-01"));
                Assert.True(game.Shows("Corner"));
                Assert.False(game.Shows("resetButtonStyle"));
                // Before the hint, the start tile (1,0) uses the plain Black material.
                Assert.Equal("Black", game.Tile(1, 0).renderer.sharedMaterials.Single().name);

                game.Click("hintButtonUncheckedStyle");
                Assert.True(game.Shows("hintButtonCheckedStyle"));
                // The hint marks only the start tile, with the StartBlack material; its neighbour
                // (1,1) keeps plain Black.
                Assert.Equal("StartBlack", game.Tile(1, 0).renderer.sharedMaterials.Single().name);
                Assert.Equal("Black", game.Tile(1, 1).renderer.sharedMaterials.Single().name);

                game.Draw((1, 0), (2, 0));
                game.Run("wait 1");
                Assert.False(game.Shows("hintButtonCheckedStyle"));
                // Once a line exists the hint box is gone and, after the wait, the reset button is
                // fully opaque.
                Assert.Equal(1f, game.Controls("resetButtonStyle").Single().alpha);

                game.Click("backButtonStyle");
                Assert.IsType<LevelSelectScreen>(game.Find<UIManager>().CurrentScreen);
                // Leaving the level removes every visible renderer, the board included.
                Assert.Empty(EngineHost.VisibleRenderers());
            }
        }

        [Fact]
        public void WithHintsOffTheHudShowsNoHintBox()
        {
            using (TestGame game = new TestGame(prefs: "Hints=0"))
            {
                game.ToMainMenu();
                game.PlayLevel("Beginner", 0);
                // With hints off the reset button is shown from the start instead of the hint box.
                Assert.True(game.Shows("resetButtonStyle"));
                Assert.False(game.Shows("hintButtonUncheckedStyle"));
            }
        }

        [Fact]
        public void WinScreenLeadsToTheNextLevelAndEscapeReturnsToTheSolvedBoard()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                game.PlayLevel("Beginner", 0);
                game.SolveLevel();
                // The wait lets the win screen fade in before its texts are read.
                game.Run("wait 2.5");
                Assert.True(game.Shows("SOLVED!"));
                // The win screen names the next level by its number and its name.
                Assert.True(game.Shows("Next: Beginner-02"));
                Assert.True(game.Shows("Steps"));
                // the lines are as wide as their text, inside the stripe
                Assert.True(game.Controls("Next: Beginner-02").Single().rect.xMax < game.Controls("backgroundStripeStyle").Last().rect.xMax);

                // Its play button opens Beginner-02, whose tile (0,2) starts black.
                game.Click("playButtonStyle", 2);
                Assert.False(game.Shows("SOLVED!"));
                Assert.True(game.Shows("Beginner-02"));
                Assert.Equal(TileColor.Black, game.Tile(0, 2).TileColor);

                game.SolveLevel();
                game.Run("wait 2.5");
                Assert.True(game.Shows("Next: Beginner-03"));
                game.Key("Escape");
                Assert.False(game.Shows("SOLVED!"));
                Assert.IsType<HUDScreen>(game.Find<UIManager>().CurrentScreen);
                Assert.True(game.Shows("Steps"));
                // Escape from the win screen keeps the solved board, so (0,2) still shows White.
                Assert.Equal("White", game.Tile(0, 2).renderer.sharedMaterials.Single().name);
            }
        }

        [Fact]
        public void WinScreenNowAvailableLeadsToTheNewDifficultysLevels()
        {
            // Two levels are solved beforehand, so solving level 2 opens Easy and the win screen
            // points there instead of to a next level.
            using (TestGame game = new TestGame(prefs: TestGame.SolvedPrefs(Difficulty.Basic, 2)))
            {
                game.ToMainMenu();
                game.PlayLevel("Beginner", 2);
                game.SolveLevel();
                game.Run("wait 2.5");
                Assert.True(game.Shows("Now available:"));
                Assert.True(game.Shows("Easy Difficulty"));
                Assert.True(game.Controls("Now available:").Single().rect.xMax < game.Controls("backgroundStripeStyle").Last().rect.xMax);

                game.Click("playButtonStyle", 2);
                Assert.IsType<LevelSelectScreen>(game.Find<UIManager>().CurrentScreen);
                Assert.True(game.Shows("EASY"));
                Assert.True(game.Shows("Easy-01"));
                Assert.True(game.Shows("Solve 3 to unlock Medium"));
                // Playing from this win screen goes to the Easy level list, and the board is
                // removed.
                Assert.Empty(EngineHost.VisibleRenderers());
            }
        }

        /// <summary>
        /// The play button shows on the row of the entry with this level name and nowhere else.
        /// </summary>
        private static void AssertPlayButtonOn(TestGame game, string name)
        {
            float nameY = game.Controls(name)[0].rect.y;
            // The entry is the live labelStyle control whose vertical span holds the top of the
            // name; Single fails the test if none or several do.
            Rect entry = game.Controls("labelStyle").Single(control => control.live && control.rect.y <= nameY && nameY < control.rect.yMax).rect;
            Rect play = game.Controls("playButtonStyle").Single().rect;
            // The play button's vertical middle must fall within that entry, and Single above
            // fails if there is more than one play button.
            Assert.InRange(play.y + play.height / 2, entry.y, entry.y + entry.height);
        }

        /// <summary>
        /// The tops of the "Beginner-NN" labels from first to last.
        /// </summary>
        private static float[] EntryTops(TestGame game, int first, int last)
        {
            // Labels use two-digit numbers, so first 3 and last 8 read Beginner-03 to Beginner-08,
            // six tops in all.
            return Enumerable.Range(first, last - first + 1).Select(order => game.Controls($"Beginner-{order:00}").Single().rect.y).ToArray();
        }
    }
}
