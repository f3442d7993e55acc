using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The game as the start program runs it, on a prefs file of its own, played through the
    /// start's commands.
    /// </summary>
    public sealed class TestGame : IDisposable
    {
        public readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

        public TestGame(int width = 1280, int height = 720, RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string os = "Linux")
        {
            Start(width, height, platform, os);
        }

        /// <summary>
        /// Starts again on the same prefs file, as a new run of the program.
        /// </summary>
        public void Start(int width = 1280, int height = 720, RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string os = "Linux")
        {
            Program.Start(width, height, platform, os, PrefsPath);
        }

        public T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>
        /// Names of the clips that audio sources are playing now.
        /// </summary>
        public string[] PlayingClips()
        {
            return UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>()
                .Where(source => source.isPlaying).Select(source => source.clip.name).ToArray();
        }

        public string Run(params string[] commands)
        {
            return string.Concat(commands.Select(Program.Run));
        }

        public void ToMainMenu()
        {
            Run("wait 3.5");
        }

        /// <summary>
        /// The controls of the last frame showing this text, or of this style when they have none.
        /// </summary>
        public GUIControl[] Controls(string textOrStyle)
        {
            return EngineHost.Controls.Where(control => control.text == textOrStyle || (control.text == string.Empty && control.style == textOrStyle)).ToArray();
        }

        public bool Shows(string textOrStyle)
        {
            return Controls(textOrStyle).Length > 0;
        }

        /// <summary>
        /// Clicks the middle of the first live button with this text or style, then lets the
        /// screens slide.
        /// </summary>
        public void Click(string textOrStyle, double waitS = 1.2)
        {
            GUIControl button = Controls(textOrStyle).First(control => control.live);
            Click(button.rect);
            Run(FormattableString.Invariant($"wait {waitS}"));
        }

        public void Click(Rect rect)
        {
            Run(FormattableString.Invariant($"click {rect.x + rect.width / 2} {rect.y + rect.height / 2}"));
        }

        public void Key(string name, double waitS = 1.2)
        {
            Run("key " + name, FormattableString.Invariant($"wait {waitS}"));
        }

        public void Dispose()
        {
            File.Delete(PrefsPath);
        }
    }
}
