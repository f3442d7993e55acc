/*
 * Covers the options and credits screens: each option's check box is found by its place on the
 * label's row, and Checked reads its state from the style it draws with. The tests flip every
 * option by its label and by its box and check that a restart keeps the values, test how turning
 * Sound and Music off affects the clips and the Tile Sound row, play a level with the level
 * options off, and follow the credits' links on PC and on Android.
 */
using System.Linq;
using UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class OptionsTests
    {
        [Fact]
        public void EachCheckBoxAndItsLabelFlipTheSettingAndARestartKeepsIt()
        {
            // Tile Sound goes before Sound, which greys it out when turned off.
            string[] labels = { "Quick Erase", "Hide Hints", "Tile Sound", "Sound", "Music", "Fullscreen" };
            // Default value of each option, index by index with labels.
            bool[] defaults = { true, false, true, true, true, false };
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                game.Click("Options");
                Assert.Equal(defaults, labels.Select(label => Checked(game, label)));

                // Each option is flipped three times, by label, by box and by label, so it ends
                // opposite to its default and the restart below can show it was kept.
                foreach (string label in labels)
                {
                    bool before = Checked(game, label);
                    game.Click(label, 0.1);
                    Assert.NotEqual(before, Checked(game, label));
                    game.Click(CheckBox(game, label).rect);
                    game.Run("wait 0.1");
                    Assert.Equal(before, Checked(game, label));
                    game.Click(label, 0.1);
                    Assert.NotEqual(before, Checked(game, label));
                }

                // Restarting the same game has to load the flipped values, and Fullscreen, now on,
                // has already set Screen.fullScreen.
                game.Start();
                Assert.True(Screen.fullScreen);
                game.ToMainMenu();
                game.Click("Options");
                Assert.Equal(defaults.Select(value => !value), labels.Select(label => Checked(game, label)));
                // After the restart Sound and Music are both off, so not even the menu music
                // plays.
                Assert.Empty(game.PlayingClips());
            }
        }

        [Fact]
        public void SoundOffSilencesClicksAndGreysTileSoundAndMusicOffPausesTheMenuMusic()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                game.Click("Options");
                // Turning Music off leaves the button click as the only clip still playing.
                game.Click("Music", 0.1);
                Assert.Equal(new[] { "button_click" }, game.PlayingClips());

                game.Click("Sound", 0.1);
                // With Sound off even the click that turned it off plays no clip.
                Assert.Empty(game.PlayingClips());
                Assert.All(new[] { game.Controls("Tile Sound").Single(), CheckBox(game, "Tile Sound") }, control =>
                {
                    Assert.False(control.live);
                    // Tile Sound's label and box are greyed out to alpha 0.6 and no longer take
                    // clicks.
                    Assert.Equal(0.6f, control.alpha, 3);
                });
                game.Click("Quick Erase", 0.04);
                // Other options still work but stay silent while Sound is off.
                Assert.Empty(game.PlayingClips());

                game.Click("Sound", 0.1);
                Assert.Equal(new[] { "button_click" }, game.PlayingClips());
                Assert.True(game.Controls("Tile Sound").Single().live);
                Assert.Equal(1f, CheckBox(game, "Tile Sound").alpha);
                game.Click("Music", 0.1);
                // Turning Music back on starts the menu music again.
                Assert.Contains("music_menu", game.PlayingClips());
            }
        }

        [Fact]
        public void TileSoundHintsAndQuickEraseOffChangeHowALevelPlays()
        {
            foreach (bool on in new[] { true, false })
            {
                // The second run turns Tile Sound, Hints and Quick Erase ("Backtrace") off all at
                // once.
                using (TestGame game = new TestGame(prefs: on ? new string[0] : new[] { "TileSound=0", "Hints=0", "Backtrace=0" }))
                {
                    game.ToMainMenu();
                    game.PlayLevel("Beginner", 0);
                    Assert.Equal(on, game.Shows("hintButtonUncheckedStyle"));
                    // Without hints the reset button takes the place of the hint box from the
                    // start.
                    Assert.Equal(!on, game.Shows("resetButtonStyle"));

                    // Onto the tile below the start and back again in one drag.
                    game.Draw((1, 0), (2, 0), (1, 0));
                    Assert.Equal(on, game.PlayingClips().Any(clip => clip.StartsWith("tile_")));
                    // With Quick Erase the step back erases both tiles to black; without it the
                    // step back is refused and both stay white.
                    TileColor expected = on ? TileColor.Black : TileColor.White;
                    Assert.Equal(expected, game.Tile(1, 0).TileColor);
                    Assert.Equal(expected, game.Tile(2, 0).TileColor);
                }
            }
        }

        [Fact]
        public void CreditsShowTheirLinesAndTheLogoOpensTheWebsite()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                game.Click("Options");
                game.Click("Credits");
                Assert.IsType<CreditsScreen>(game.Find<UIManager>().CurrentScreen);
                Assert.True(game.Shows("CREDITS"));
                // Seven non-empty centred lines of credits are shown, and on PC there is no rating
                // button.
                Assert.Equal(7, EngineHost.Controls.Count(control => control.style == "centerLabelStyle" && control.text != string.Empty));
                Assert.False(game.Shows("ratingStyle"));

                game.Click("logoStyle");
                // On PC the logo opens a web address.
                Assert.StartsWith("http://", EngineHost.LastOpenedURL);
            }
        }

        [Fact]
        public void OffPCOptionsHaveNoFullscreenAndTheCreditsRateTheAppInTheStore()
        {
            using (TestGame game = new TestGame(platform: RuntimePlatform.Android))
            {
                game.ToMainMenu();
                game.Click("Options");
                Assert.False(game.Shows("Fullscreen"));
                // Only five check boxes are drawn, since off PC the Fullscreen row is left out.
                Assert.Equal(5, EngineHost.Controls.Count(control => control.style == "tileCheckedStyle" || control.style == "tileNeutralStyle"));

                game.Click("Credits");
                Assert.True(game.Shows("logoStyle"));
                game.Click("ratingStyle");
                // The rating button opens a store address instead of a web page.
                Assert.StartsWith("market://", EngineHost.LastOpenedURL);
            }
        }

        /// <summary>
        /// The check box in the tile column on the row of an option's label.
        /// </summary>
        private static GUIControl CheckBox(TestGame game, string label)
        {
            Rect labelRect = game.Controls(label).Single().rect;
            float middle = labelRect.y + labelRect.height / 2;
            // The box is the one left of the label whose vertical span holds the label's vertical
            // middle; Single fails the test if no box or more than one matches.
            return EngineHost.Controls.Single(control => (control.style == "tileCheckedStyle" || control.style == "tileNeutralStyle")
                && control.rect.x < labelRect.x && control.rect.y <= middle && middle < control.rect.y + control.rect.height);
        }

        private static bool Checked(TestGame game, string label)
        {
            // A box that is not checked draws in the neutral style.
            return CheckBox(game, label).style == "tileCheckedStyle";
        }
    }
}
