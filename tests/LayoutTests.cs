/*
 * Checks layout: how cloned UIObjects draw, how screens are laid out again after a resize, how HUD
 * buttons move under the iOS 7 status bar, whether a turned board stays on screen, and how the
 * background tiles ring the board. The drawn controls are read back from EngineHost.Controls and
 * compared by text, rect or style, and whole screens are compared as the string the "screen"
 * command returns. AssertBackgroundRings maps each background renderer to a board cell relative to
 * tile (0,0) and checks every cell's ring and alpha.
 */
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LayoutTests
    {
        [Fact]
        public void ACloneDrawsTheTextImageAndTruncationOfItsOriginal()
        {
            using (TestGame game = new TestGame())
            {
                // A 0.1-by-0.1 box with TruncateText set and a texture, next to a box wide enough
                // for "Play" without one, so a clone that lost its truncation or image would show
                // it.
                UIObject truncated = new UIObject { Width = 0.1f, Height = 0.1f, FontScale = 0.05f, TruncateText = true, Text = "A text longer than its box", Texture2D = new Texture2D(8, 8) };
                UIObject plain = new UIObject { Width = 1, Height = 0.1f, FontScale = 0.05f, Text = "Play" };
                foreach (UIObject clone in new[] { truncated.Clone(), plain.Clone() })
                {
                    // Only the clones are updated and drawn, so the controls recorded come from
                    // them and in this order.
                    clone.Update();
                    clone.OnGUI();
                }

                Assert.Equal(new[] { "A te...", "Play" }, EngineHost.Controls.Select(control => control.text));
                Assert.Equal(new[] { true, false }, EngineHost.Controls.Select(control => control.hasImage));
            }
        }

        [Fact]
        public void ResizingLaysTheScreensOutAgainAsIfStartedAtTheNewSize()
        {
            string portraitMenu, portraitOptions;
            // Started in portrait at 720 by 1280, as a reference for what a resized game must
            // match.
            using (TestGame game = new TestGame(720, 1280))
            {
                game.ToMainMenu();
                // as many frames as the resized run below, so the music is as far on
                portraitMenu = game.Run("frames 1", "screen");
                game.Click("Options");
                portraitOptions = game.Run("screen");
            }
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                // Taken at the default size to show below that the resize really moved Play.
                Rect landscapePlay = game.Controls("Play").Single().rect;
                game.Run("resize 720 1280", "frames 1");
                Assert.NotEqual(landscapePlay, game.Controls("Play").Single().rect);
                // The resized game must produce the very same screen dump as the game started in
                // portrait.
                Assert.Equal(portraitMenu, game.Run("screen"));

                game.Click("Options");
                // In portrait the HUD height is 10% of 1280, or 128 px; taking a 1% margin of 12.8
                // px off each side gives a 102.4 px square at (12.8, 12.8).
                Assert.Equal(portraitOptions, game.Run("screen"));
                // a square of the HUD height (10% in portrait) less 1% margins
                AssertRect(12.8f, 12.8f, 102.4f, game.Controls("backButtonStyle").Single().rect);

                // Back in landscape, 15% of 720 is 108 px, and taking 7.2 px margins off each side
                // leaves 108 − 14.4 = 93.6.
                game.Run("resize 1280 720", "frames 1");
                // 15% in landscape
                AssertRect(7.2f, 7.2f, 93.6f, game.Controls("backButtonStyle").Single().rect);
            }
        }

        [Fact]
        public void BackAndHudButtonsClearTheStatusBarFromIOS7On()
        {
            // From iOS 7 the buttons sit 20 px down, under the status bar; on iOS 6.1 they keep
            // the 7.2 px margin, which is 1% of a 720 px height.
            foreach ((string os, float top) in new[] { ("iPhone OS 7.0", 20f), ("iPhone OS 6.1", 7.2f) })
            {
                using (TestGame game = new TestGame(platform: RuntimePlatform.IPhonePlayer, os: os))
                {
                    game.ToMainMenu();
                    game.PlayLevel("Beginner", 0);
                    Assert.Equal(top, game.Controls("backButtonStyle").Single().rect.y, 3);
                    Assert.Equal(top, game.Controls("hintButtonUncheckedStyle").Single().rect.y, 3);
                }
            }
        }

        [Fact]
        public void TurningTheScreenDuringALevelKeepsTheBoardOnScreen()
        {
            // Three solved Basic levels and three solved Easy ones, so that Medium can be opened.
            using (TestGame game = new TestGame(prefs: TestGame.SolvedPrefs(Difficulty.Basic, 3).Concat(TestGame.SolvedPrefs(Difficulty.Easy, 3)).ToArray()))
            {
                game.ToMainMenu();
                game.PlayLevel("Medium", 0);
                game.Run("resize 720 1280", "frames 1");
                int lastCol = game.Find<GameManager>().CurrentLevel.Cols - 1;
                float left = Camera.main.WorldToScreenPoint(game.Tile(0, 0).transform.position).x;
                // Half the distance between the centres of columns 0 and 1, so left − halfTile and
                // right + halfTile are the outer edges of the outermost tiles.
                float halfTile = 0.5f * (Camera.main.WorldToScreenPoint(game.Tile(0, 1).transform.position).x - left);
                float right = Camera.main.WorldToScreenPoint(game.Tile(0, lastCol).transform.position).x;
                // Both edges of the board must lie within the 720 px width of the portrait screen.
                Assert.InRange(left - halfTile, 0, 720);
                Assert.InRange(right + halfTile, 0, 720);
            }
        }

        [Fact]
        public void BackgroundTilesRingTheBoardFadingOutwardUntilTheLevelIsLeft()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                game.PlayLevel("Beginner", 0);
                AssertBackgroundRings(game);

                game.Click("backButtonStyle");
                // Leaving the level removes every background tile from view.
                Assert.Empty(BackgroundRenderers());
            }
        }

        [Fact]
        public void BackgroundFollowsANonSquareBoardAndDropsTheTilesOfABiggerOneBefore()
        {
            using (TestGame game = new TestGame(prefs: TestGame.SolvedPrefs(Difficulty.Basic, 3).Concat(TestGame.SolvedPrefs(Difficulty.Easy, 3)).ToArray()))
            {
                game.ToMainMenu();
                game.PlayLevel("Easy", 5);
                // Easy level 5 is a 4-by-5 board, so the rings are checked on a board that is not
                // square.
                Assert.Equal((4, 5), (game.Find<GameManager>().CurrentLevel.Rows, game.Find<GameManager>().CurrentLevel.Cols));
                AssertBackgroundRings(game);

                game.Click("backButtonStyle");
                // Three backs lead out of the level, the level list and the difficulty list before
                // the smaller Beginner board is opened.
                game.Click("backButtonStyle");
                game.Click("backButtonStyle");
                game.PlayLevel("Beginner", 0);
                // The smaller board must get rings of its own; a tile left over from the 4-by-5
                // board would be found inside the board or collide with another in the same cell.
                AssertBackgroundRings(game);
            }
        }

        private static IEnumerable<Renderer> BackgroundRenderers()
        {
            // Background tiles are told apart from the board by their material being named
            // "Background"; only visible renderers count.
            return EngineHost.VisibleRenderers().Where(renderer => renderer.sharedMaterials.Any(material => material.name == "Background"));
        }

        /// <summary>
        /// Every background tile lies outside the board, not collidable, with alpha 1 / (2 ring + 2)
        /// for its ring around the board, and the first five rings are full.
        /// </summary>
        private static void AssertBackgroundRings(TestGame game)
        {
            GameLevel level = game.Find<GameManager>().CurrentLevel;
            GameTile corner = game.Tile(0, 0);
            Dictionary<(int, int), float> cells = new Dictionary<(int, int), float>();
            foreach (Renderer renderer in BackgroundRenderers())
            {
                Assert.False(renderer.GetComponent<Collider>().enabled);
                Vector3 offset = renderer.transform.position - corner.transform.position;
                // Rows grow downward, so the row is the negated y offset in tile heights and the
                // column is the x offset in tile widths, both rounded; Add throws on a second tile
                // in the same cell, which fails the test.
                cells.Add((Mathf.RoundToInt(-offset.y / corner.Height), Mathf.RoundToInt(offset.x / corner.Width)), renderer.sharedMaterials.Single().color.a);
            }

            // The ring is how far a cell lies outside the board, counted as the larger of its row
            // and column overhang. On a 4-by-5 board, (-1, 2) gives max(1, −4) and max(−2, −2), so
            // ring 1; (5, 7) gives max(−5, 2) and max(−7, 3), so ring 3; any cell on the board
            // gives 0 or less.
            int Ring((int row, int col) cell) => Mathf.Max(Mathf.Max(-cell.row, cell.row - level.Rows + 1), Mathf.Max(-cell.col, cell.col - level.Cols + 1));
            foreach (KeyValuePair<(int, int), float> cell in cells)
            {
                Assert.True(Ring(cell.Key) > 0);
                // Ring 1 needs alpha 1/4 = 0.25 and ring 2 needs 1/6, to three decimals.
                Assert.Equal(1f / (2 * Ring(cell.Key) + 2), cell.Value, 3);
            }
            // The window from −5 to five past the last row and column covers rings 1 to 5 in full:
            // each cell in it outside the board must have a tile, and no cell on the board may
            // have one.
            for (int row = -5; row < level.Rows + 5; row++)
                for (int col = -5; col < level.Cols + 5; col++)
                    Assert.Equal(Ring((row, col)) > 0, cells.ContainsKey((row, col)));
        }

        /// <summary>
        /// Each value is compared to one decimal place.
        /// </summary>
        private static void AssertRect(float x, float y, float size, Rect rect)
        {
            Assert.Equal(x, rect.x, 1);
            Assert.Equal(y, rect.y, 1);
            Assert.Equal(size, rect.width, 1);
            Assert.Equal(size, rect.height, 1);
        }
    }
}
