/*
 * Runs the game's SoundManager and MusicManager inside a TestGame and checks them by which clips
 * the live AudioSources are playing, their times and their volumes. The effect tests use
 * half-second clips made by Clip, queue them through PlaySound, and step the game a frame or a
 * time span at a time. They then read the success callbacks: true when a clip plays to its end,
 * false when it is refused, cut off or stopped. The music tests follow one source per track
 * through fades, pauses and track changes. They rely on a paused or faded-out source keeping its
 * time so that it can go on from there.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AudioTests
    {
        [Fact]
        public void SoundsWaitForTheNextFrameThenStartTogetherAndReportTheirEnd()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                SoundManager sounds = game.Find<SoundManager>();
                List<bool> results = new List<bool>();

                // The click's own sound and the two PlaySound calls are all made in the same
                // frame. None may start until the next frame.
                game.Click("Options", 0);
                sounds.PlaySound(Clip("a"), results.Add);
                sounds.PlaySound(Clip("b"), results.Add);
                Assert.DoesNotContain("button_click", game.PlayingClips());
                Assert.DoesNotContain("a", game.PlayingClips());

                game.Run("frames 1");
                // Subset rather than Equal, because music_menu is playing as well.
                Assert.Subset(new HashSet<string>(game.PlayingClips()), new HashSet<string> { "button_click", "a", "b" });

                // Each clip is 0.5 s long, so after 0.5 s both have ended and reported true, in
                // the order they were asked for, leaving only the music.
                game.Run("wait 0.5");
                Assert.Equal(new[] { "music_menu" }, game.PlayingClips());
                Assert.Equal(new[] { true, true }, results);
            }
        }

        [Fact]
        public void AFullPoolRefusesAPlainSoundAndGivesAPrioritizedOneTheSourceFurthestIntoItsClip()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                SoundManager sounds = game.Find<SoundManager>();
                Dictionary<string, bool> results = new Dictionary<string, bool>();
                sounds.PlaySound(Clip("oldest"), success => results.Add("oldest", success));
                // Three frames give oldest a head start, so it is the source furthest into its
                // clip once the other seven fill the pool of eight.
                game.Run("frames 3");
                for (int i = 1; i < 8; i++)
                    sounds.PlaySound(Clip("s" + i));
                game.Run("frames 1");

                sounds.PlaySound(Clip("plain"), success => results.Add("plain", success));
                game.Run("frames 1");
                // With all eight sources busy, a sound without priority is refused and reports
                // false, and nothing already playing is cut off.
                Assert.DoesNotContain("plain", game.PlayingClips());
                Assert.False(results["plain"]);
                Assert.Contains("oldest", game.PlayingClips());

                sounds.PlaySound(Clip("prioritized"), true, success => results.Add("prioritized", success));
                game.Run("frames 1");
                Assert.Contains("prioritized", game.PlayingClips());
                // The prioritized sound takes oldest's source, and oldest's callback reports false
                // because it was cut off.
                Assert.DoesNotContain("oldest", game.PlayingClips());
                Assert.False(results["oldest"]);
                // Nine playing clips: the eight effect sources plus music_menu.
                Assert.Equal(9, game.PlayingClips().Length);

                // with no pool at all even a prioritized sound is refused
                SoundManager noSounds = new GameObject("NoSounds").AddComponent<SoundManager>();
                noSounds.audioSource = sounds.audioSource;
                game.Run("frames 1");
                noSounds.PlaySound(Clip("unplayed"), true, success => results.Add("unplayed", success));
                game.Run("frames 1");
                Assert.False(results["unplayed"]);
            }
        }

        [Fact]
        public void TurningSoundOffStopsPlayingSoundsAndRefusesNewOnes()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                SoundManager sounds = game.Find<SoundManager>();
                List<string> results = new List<string>();
                sounds.PlaySound(Clip("playing"), success => results.Add("playing " + success));
                game.Run("frames 2");

                // Turning sound off stops the clip already playing, which reports false. The next
                // request is refused outright, while the music plays on.
                game.Find<GameManager>().Sound = false;
                sounds.PlaySound(Clip("refused"), success => results.Add("refused " + success));
                game.Run("frames 1");

                Assert.Equal(new[] { "music_menu" }, game.PlayingClips());
                Assert.Equal(new[] { "playing False", "refused False" }, results);
            }
        }

        [Fact]
        public void MenuMusicGivesWayToAGameTrackInALevelAndGoesOnWhereItStoppedAfterwards()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                Assert.Equal(new[] { "music_menu" }, game.PlayingClips());
                game.Run("wait 10");
                // Read after 10 s of menu music. It is compared with the menu source's time after
                // the level.
                float menuTime = Playing("music_menu").time;

                game.PlayLevel("Beginner", 0);
                // Single also asserts that the menu music is no longer playing beside the game
                // track.
                string track = Assert.Single(game.PlayingClips());
                Assert.Contains(track, new[] { "music_calm", "music_progressive", "music_bright" });
                // music_progressive skips its slow intro
                float start = track == "music_progressive" ? 28 : 0;
                Assert.InRange(Playing(track).time, start, start + 3);
                // 0.6 is the full music volume that the fades in the other tests also reach.
                Assert.Equal(0.6f, Playing(track).volume, 3);

                game.Run("wait 20");
                game.Click("backButtonStyle");
                Assert.Equal(new[] { "music_menu" }, game.PlayingClips());
                // it faded out about 4.5 s after menuTime and stood still while the level was played
                Assert.InRange(Playing("music_menu").time, menuTime + 3, menuTime + 8);
            }
        }

        [Fact]
        public void ANewTrackCrossFadesWithTheOldOneInHalfASecond()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                MusicManager music = game.Find<MusicManager>();
                AudioSource menu = Playing("music_menu");
                music.PlayNewTrack(true);
                game.Run("frames 1");
                // Read once the cross-fade has begun. It is used at the end to check how far the
                // menu source ran before and after.
                float menuTime = menu.time;
                AudioSource track = MusicSources().Single(source => source.isPlaying && source != menu);

                game.Run("wait 0.25");
                Assert.True(menu.isPlaying);
                // At 0.25 s the half-second fade is about halfway: the track rises toward 0.6
                // (about 0.3) and the menu falls toward 0 (about 0.3). The ranges allow for frame
                // steps.
                Assert.InRange(track.volume, 0.25f, 0.4f);
                Assert.InRange(menu.volume, 0.2f, 0.35f);

                game.Run("wait 0.3");
                Assert.Equal(0.6f, track.volume, 3);
                Assert.Equal(0f, menu.volume);
                // After 0.55 s the fade has ended and the menu source has stopped, so the new
                // track is the only clip playing.
                Assert.Equal(new[] { track.clip.name }, game.PlayingClips());

                music.PlayMenuMusic();
                game.Run("wait 0.6");
                Assert.Equal(new[] { "music_menu" }, game.PlayingClips());
                // The menu source ran for about 0.5 s while fading out and about 0.6 s once back,
                // giving roughly menuTime + 1.1. A restart from zero or a time that kept running
                // would fall outside 0.5 to 1.2.
                Assert.InRange(Playing("music_menu").time, menuTime + 0.5, menuTime + 1.2);
            }
        }

        [Fact]
        public void MusicOptionPausesTheMusicAndResumesItAtTheSameTime()
        {
            // With the Music preference at 0 the game starts with no music at all.
            using (TestGame game = new TestGame(prefs: "Music=0"))
            {
                game.ToMainMenu();
                Assert.Empty(game.PlayingClips());
                game.Click("Options");
                // the menu music asked for by the splash waited for the music to be on
                game.Click("Music");
                Assert.Equal(new[] { "music_menu" }, game.PlayingClips());

                game.Click("Music", 0);
                game.Run("frames 1");
                Assert.DoesNotContain("music_menu", game.PlayingClips());
                // Single: the paused menu source is the only music source, and its time is kept.
                float pausedTime = MusicSources().Single().time;

                game.Run("wait 2");
                game.Click("Music", 0);
                game.Run("frames 1");
                // After 2 s paused, the time is still within 0.05 s of where it stopped, so the
                // pause did not let it run on.
                Assert.InRange(Playing("music_menu").time, pausedTime, pausedTime + 0.05f);
            }
        }

        [Fact]
        public void FadingOutAfterACrossFadeKeepsWhereTheCrossFadedTrackStopped()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                MusicManager music = game.Find<MusicManager>();
                game.Run("wait 5");
                float menuTime = Playing("music_menu").time;
                // The menu source fades out here with its time near menuTime.
                music.PlayNewTrack(true);
                game.Run("wait 1");
                // Stop fades out the new track. It must not overwrite the menu's saved place.
                music.Stop();
                game.Run("wait 1");
                music.PlayMenuMusic();
                game.Run("wait 1");
                // The menu advanced only during its fade-out and the second after PlayMenuMusic,
                // so its time lands between menuTime + 1 and menuTime + 2.
                Assert.InRange(Playing("music_menu").time, menuTime + 1, menuTime + 2);
            }
        }

        [Fact]
        public void AGameTrackGivesWayToAnotherAfterLoopingFiveTimes()
        {
            using (TestGame game = new TestGame())
            {
                game.ToMainMenu();
                game.PlayLevel("Beginner", 0);
                string first = Assert.Single(game.PlayingClips());
                // A minute's track wraps for the fifth time by 300 s at the latest; the change may
                // come sooner, by chance, and a later one may bring the first track back.
                bool changed = false;
                // Sixty-one waits of 5 s reach 305 s, just past the 300 s bound.
                for (int i = 0; i < 61 && !changed; i++)
                {
                    game.Run("wait 5");
                    changed = game.PlayingClips().Any(clip => clip != first);
                }
                Assert.True(changed);
            }
        }

        private static AudioClip Clip(string name)
        {
            // 22050 samples at 44100 Hz on one channel make a clip 0.5 s long.
            return AudioClip.Create(name, 22050, 1, 44100, false);
        }

        private static AudioSource[] MusicSources()
        {
            // Only clips named music… count, so the effect clips these tests create are left out.
            // Stopped and paused sources are included.
            return Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>()
                .Where(source => source.clip != null && source.clip.name.StartsWith("music")).ToArray();
        }

        private static AudioSource Playing(string clip)
        {
            // Single also acts as an assertion: it throws unless exactly one music source is
            // playing that clip.
            return MusicSources().Single(source => source.isPlaying && source.clip.name == clip);
        }
    }
}
