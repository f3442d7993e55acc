/*
 * Checks start-up: the fading splash, the main menu with its music, and the "screen" command's
 * report.
 */
using System;
using System.Linq;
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
                // A quarter second in, the splash's centered label is the only one drawn.
                string loading = EngineHost.Controls.Single(control => control.style == "centerLabelStyle").text;
                Assert.StartsWith("Starting ", loading);
                // A red value strictly between the ends shows the fade is still under way.
                Assert.InRange(Camera.main.backgroundColor.r, 0.1f, 0.9f);

                game.ToMainMenu();
                Assert.Equal(1f, Camera.main.backgroundColor.r);
                Assert.False(game.Shows(loading));
                // The title is the game's name as the splash spells it, in capitals.
                string title = loading.Substring("Starting ".Length).TrimEnd('.').ToUpper();
                foreach (string button in new[] { title, "Play", "Achievements", "Options" })
                    Assert.True(game.Shows(button));
                Assert.Contains(EngineHost.Controls, control => control.text == "Play" && control.live);
                Assert.IsType<MainScreen>(game.Find<UIManager>().CurrentScreen);
                Assert.Equal(new[] { "music_menu" }, game.PlayingClips());
            }
        }

        [Fact]
        public void ScreenShowsTheFrameRateAndThePlayingAudioAfterTheCamera()
        {
            using (TestGame game = new TestGame(platform: RuntimePlatform.Android))
            {
                game.ToMainMenu();
                string[] lines = game.Run("screen").Split(Environment.NewLine);
                Assert.StartsWith("camera ", lines[0]);
                // The Android run reports a frame rate of 15.
                Assert.Equal("frame rate 15", lines[1]);
                // The menu music should be the only playing audio at this point, with its time
                // given to two decimals.
                Assert.Matches(@"^audio music_menu time \d+\.\d\d volume 0\.60$", lines[2]);
                Assert.DoesNotContain(lines.Skip(3), line => line.StartsWith("audio "));
            }
        }
    }
}
