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
                Assert.Equal(TileColor.Black, game.Tile(1, 0).TileColor);

                game.SolveLevel();
                game.Run("wait 3");

                Assert.All(new[] { (1, 0), (2, 0), (2, 1), (1, 1) }, tile => Assert.Equal(TileColor.White, game.Tile(tile.Item1, tile.Item2).TileColor));
                Assert.Equal("White", game.Tile(1, 0).renderer.sharedMaterials.Single().name);
                Assert.True(game.Shows("SOLVED!"));
                Assert.True(game.Find<GameManager>().CurrentLevel.GameWon);
            }
        }
    }
}
