using System;
using System.Collections.Generic;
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

        /// <summary>
        /// prefs: lines of the prefs file to start with, such as "Solved_Basic_1=1".
        /// </summary>
        public TestGame(int width = 1280, int height = 720, RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string os = "Linux", params string[] prefs)
        {
            File.WriteAllLines(PrefsPath, prefs);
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

        /// <summary>
        /// From the main menu through the difficulty and level lists into a level of a
        /// difficulty by its button text, clicking the level's entry twice.
        /// </summary>
        public void PlayLevel(string difficulty, int index)
        {
            Click("Play");
            Click(difficulty);
            GUIControl entry = Controls("labelStyle").Where(control => control.live && control.rect.x > 200 && control.rect.y >= 200).ElementAt(index);
            Click(entry.rect);
            Click(entry.rect);
            Run("wait 1.5");
        }

        public GameTile Tile(int row, int col)
        {
            return Find<GameGrid>()[row, col];
        }

        /// <summary>
        /// The middle of a board tile in screen pixels from the top left.
        /// </summary>
        public string TilePoint(int row, int col)
        {
            Vector3 point = Camera.main.WorldToScreenPoint(Tile(row, col).transform.position);
            return FormattableString.Invariant($"{point.x} {Screen.height - point.y}");
        }

        /// <summary>
        /// Presses on the first tile, moves over the others in turn with the button held, and
        /// releases.
        /// </summary>
        public void Draw(params (int row, int col)[] tiles)
        {
            Run("press " + TilePoint(tiles[0].row, tiles[0].col));
            foreach ((int row, int col) in tiles.Skip(1))
                Run("move " + TilePoint(row, col));
            Run("release");
        }

        /// <summary>
        /// Draws the level's own line: the path from its start tile through every black tile.
        /// </summary>
        public void SolveLevel()
        {
            GameLevel level = Find<GameManager>().CurrentLevel;
            List<(int, int)> path = new List<(int, int)>();
            for (int row = 0; row < level.Rows; row++)
                for (int col = 0; col < level.Cols; col++)
                    if (level.IsStartTile(row, col))
                        path.Add((row, col));
            int blackCount = Enumerable.Range(0, level.Rows * level.Cols).Count(i => level.GetTileColor(i / level.Cols, i % level.Cols) == TileColor.Black);
            Assert.True(Extend(level, path, blackCount));
            Draw(path.ToArray());
            Run("wait 0.5");
        }

        /// <summary>
        /// Prefs lines that mark the first count levels of a difficulty solved.
        /// </summary>
        public static string[] SolvedPrefs(Difficulty difficulty, int count)
        {
            return Enumerable.Range(1, count).Select(order => $"Solved_{difficulty}_{order}=1").ToArray();
        }

        public void Key(string name, double waitS = 1.2)
        {
            Run("key " + name, FormattableString.Invariant($"wait {waitS}"));
        }

        private static bool Extend(GameLevel level, List<(int row, int col)> path, int blackCount)
        {
            if (path.Count == blackCount)
                return true;
            (int row, int col) end = path[path.Count - 1];
            for (int row = end.row - 1; row <= end.row + 1; row++)
            {
                for (int col = end.col - 1; col <= end.col + 1; col++)
                {
                    if (row < 0 || col < 0 || row >= level.Rows || col >= level.Cols || path.Contains((row, col)) || level.GetTileColor(row, col) != TileColor.Black)
                        continue;
                    path.Add((row, col));
                    if (Extend(level, path, blackCount))
                        return true;
                    path.RemoveAt(path.Count - 1);
                }
            }
            return false;
        }

        public void Dispose()
        {
            File.Delete(PrefsPath);
        }
    }
}
