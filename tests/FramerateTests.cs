/*
 * Checks the Application.targetFrameRate the game sets for each platform and situation: on Android
 * it is 15 on an idle menu, 30 while a level is shown, and 60 while a screen transition or the win
 * screen's fade-in is running. On iPhone a level also runs at 30, and with the default platform
 * the rate stays at -1.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FramerateTests
    {
        [Fact]
        public void FrameRateFollowsTheBusiestSituationOnAndroid()
        {
            using (TestGame game = new TestGame(platform: RuntimePlatform.Android))
            {
                game.ToMainMenu();
                Assert.Equal(15, Application.targetFrameRate);
                // Clicking Play starts the move to the next screen, which needs the higher rate;
                // once that has finished, the rate drops back to 15.
                game.Click("Play", 0.2);
                Assert.Equal(60, Application.targetFrameRate);
                game.Run("wait 1");
                Assert.Equal(15, Application.targetFrameRate);

                game.Click("backButtonStyle");
                game.PlayLevel("Beginner", 0);
                Assert.Equal(30, Application.targetFrameRate);
                // the win screen fades in over the level
                game.SolveLevel();
                Assert.Equal(60, Application.targetFrameRate);
                game.Run("wait 5");
                Assert.Equal(30, Application.targetFrameRate);
            }
        }

        [Fact]
        public void FrameRateIsSetOnIPhoneButNeverOnPc()
        {
            using (TestGame game = new TestGame(platform: RuntimePlatform.IPhonePlayer, os: "iPhone OS 7.0"))
            {
                game.ToMainMenu();
                game.PlayLevel("Beginner", 0);
                Assert.Equal(30, Application.targetFrameRate);
            }
            // No platform argument, so the game runs as a PC build and never sets a rate.
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                game.PlayLevel("Beginner", 0);
                Assert.Equal(-1, Application.targetFrameRate);
            }
        }
    }
}
