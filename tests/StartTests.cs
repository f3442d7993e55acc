using UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashFadesInLoadsAndGivesWayToTheMainMenuWithMenuMusic()
        {
            using (TestGame game = new TestGame())
            {
                game.Run("wait 0.25");
                Assert.True(game.Shows("Starting Unium..."));
                Assert.InRange(Camera.main.backgroundColor.r, 0.1f, 0.9f);

                game.ToMainMenu();
                Assert.Equal(1f, Camera.main.backgroundColor.r);
                Assert.False(game.Shows("Starting Unium..."));
                foreach (string button in new[] { "UNIUM", "Play", "Achievements", "Options" })
                    Assert.True(game.Shows(button));
                Assert.Contains(EngineHost.Controls, control => control.text == "Play" && control.live);
                Assert.IsType<MainScreen>(game.Find<UIManager>().CurrentScreen);
                Assert.Equal(new[] { "music_menu" }, game.PlayingClips());
            }
        }
    }
}
