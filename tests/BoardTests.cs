/*
 * Drives the first Beginner board through a TestGame harness: each test starts a fresh game, goes
 * to the main menu, opens level 0, feeds pointer moves onto tiles addressed as (row, col), and
 * then checks each tile's logical TileColor, its renderer's material name, the clips playing and
 * the GameManager's level state. TileColor is checked right after a move, while material names are
 * only checked after a wait, so the two are not expected to change in the same frame. The third
 * test turns Quick Erase off through the "Backtrace=0" preference and checks which steps are
 * refused.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BoardTests
    {
        [Fact]
        public void DrawingTheLineFromTheStartTileSolvesTheLevel()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                game.PlayLevel("Beginner", 0);
                Assert.True(game.Shows("Corner"));
                // The start tile (1,0) begins black, so the first step of a line is what flips it.
                Assert.Equal(TileColor.Black, game.Tile(1, 0).TileColor);

                game.SolveLevel();
                game.Run("wait 3");

                // These four tiles make up the solution path of this board; after solving, every
                // one of them reads white.
                Assert.All(new[] { (1, 0), (2, 0), (2, 1), (1, 1) }, tile => Assert.Equal(TileColor.White, game.Tile(tile.Item1, tile.Item2).TileColor));
                Assert.Equal("White", game.Tile(1, 0).renderer.sharedMaterials.Single().name);
                Assert.True(game.Shows("SOLVED!"));
                Assert.True(game.Find<GameManager>().CurrentLevel.GameWon);
            }
        }

        [Fact]
        public void QuickEraseTakesTheLastStepOffAndTheResetButtonRestoresTheLevel()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                game.PlayLevel("Beginner", 0);
                Assert.True(game.Shows("hintButtonUncheckedStyle"));
                Assert.False(game.Shows("resetButtonStyle"));

                // Back from (2,1) to the previous tile (2,0) takes that step off.
                game.Draw((1, 0), (2, 0), (2, 1), (2, 0));
                // Only the tile stepped off, (2,1), returns to black; the two earlier steps stay
                // white, and the erase is heard as the "tile_back" clip.
                Assert.Equal(TileColor.Black, game.Tile(2, 1).TileColor);
                Assert.Equal(TileColor.White, game.Tile(2, 0).TileColor);
                Assert.Equal(TileColor.White, game.Tile(1, 0).TileColor);
                Assert.Contains("tile_back", game.PlayingClips());
                game.Run("wait 1");
                // After the wait the material has caught up with the TileColor that was set at
                // once.
                Assert.Equal("Black", game.Tile(2, 1).renderer.sharedMaterials.Single().name);

                // Once a line is drawn the reset button stands where the hint box was.
                Assert.False(game.Shows("hintButtonUncheckedStyle"));
                game.Click("resetButtonStyle", 0.1);
                Assert.Contains("reset_line", game.PlayingClips());
                game.Run("wait 1");
                // Resetting puts every tile of the path back on the Black material and gives the
                // hint box its place again.
                Assert.All(new[] { (1, 0), (2, 0), (2, 1), (1, 1) }, tile => Assert.Equal("Black", game.Tile(tile.Item1, tile.Item2).renderer.sharedMaterials.Single().name));
                Assert.True(game.Shows("hintButtonUncheckedStyle"));
                Assert.False(game.Shows("resetButtonStyle"));

                // Erasing back over the first step leaves no line at all.
                game.Draw((1, 0), (2, 0), (1, 0));
                Assert.Equal(TileColor.Black, game.Tile(1, 0).TileColor);
                Assert.Equal(TileColor.Black, game.Tile(2, 0).TileColor);
                // With every step erased the manager reports no line, which is why the hint box
                // can come back.
                Assert.False(game.Find<GameManager>().CurrentLevelHasLine);
            }
        }

        [Fact]
        public void WithQuickEraseOffOnlyStepsTheRulesAllowFlipTiles()
        {
            // "Backtrace=0" is the stored preference behind the Quick Erase option, here turned
            // off.
            using (TestGame game = new TestGame(prefs: "Backtrace=0"))
            {
                game.ToMainMenu();
                game.PlayLevel("Beginner", 0);

                // (1,2) is not next to the line's end (1,0): ignored. Straight back over the
                // step to (2,0) is refused.
                game.Run("press " + game.TilePoint(1, 0), "move " + game.TilePoint(1, 2), "move " + game.TilePoint(2, 0), "move " + game.TilePoint(1, 0));
                // (1,2) was white before the drag and is still white, so the skipped move changed
                // nothing.
                Assert.Equal(TileColor.White, game.Tile(1, 2).TileColor);
                Assert.Equal(TileColor.White, game.Tile(2, 0).TileColor);
                Assert.Equal(TileColor.White, game.Tile(1, 0).TileColor);

                // The line goes on from (2,0) and comes back to (1,0), which it passed: it flips
                // again.
                game.Run("move " + game.TilePoint(2, 1), "move " + game.TilePoint(1, 0), "release");
                Assert.Equal(TileColor.White, game.Tile(2, 1).TileColor);
                // The revisit flips (1,0) from white to black, while (1,1) was never reached and
                // is still black.
                Assert.Equal(TileColor.Black, game.Tile(1, 0).TileColor);
                Assert.Equal(TileColor.Black, game.Tile(1, 1).TileColor);
                // Passing over (1,0) again counts as a new step and not an erase, so no
                // "tile_back" clip plays.
                Assert.DoesNotContain("tile_back", game.PlayingClips());
                // The path is not complete, with (1,0) and (1,1) black, so the level is not won.
                Assert.False(game.Find<GameManager>().CurrentLevel.GameWon);
            }
        }
    }
}
