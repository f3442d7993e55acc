/*
 * Parses width, height, platform, OS text and prefs file from flag/value pairs, resets the engine
 * host with them and builds the scene. It then reads commands one line at a time from standard
 * input, runs each with Run and writes what Run returns. Pointer and key input is handed to
 * EngineHost before the frames that see it. The screen command reports the state through Describe
 * without running a frame. The loop ends when EngineHost reports a quit or the input runs out, and
 * a bad line only prints a message.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The start: does the engine's part on its stand-in. It creates the scene's objects, then
    /// runs frames as the commands read from standard input ask, until the input ends or the game
    /// quits.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed to standard error when the arguments cannot be parsed, and Main then returns
        /// exit code 2.
        /// </summary>
        public const string USAGE = "usage: player [--width W] [--height H] [--platform NAME] [--os TEXT] [--prefs FILE]";

        public static int Main(string[] args)
        {
            int width = 1280;
            int height = 720;
            RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
            string operatingSystem = "Linux";
            string prefsPath = "playerprefs.txt";
            try
            {
                // Flags and values alternate, so i steps by two. An odd count such as "--width 800
                // --height" makes args[3] throw IndexOutOfRangeException, which the catch below
                // turns into the usage message.
                for (int i = 0; i < args.Length; i += 2)
                {
                    string value = args[i + 1];
                    switch (args[i])
                    {
                        // int.Parse rejects text such as "wide" with a FormatException, which is
                        // reported as a usage error.
                        case "--width": width = int.Parse(value); break;
                        case "--height": height = int.Parse(value); break;
                        // The platform name is matched without regard to case, so "linuxplayer"
                        // works. An unknown name throws ArgumentException, which is also a usage
                        // error.
                        case "--platform": platform = Enum.Parse<RuntimePlatform>(value, true); break;
                        case "--os": operatingSystem = value; break;
                        case "--prefs": prefsPath = value; break;
                        // An unknown flag is thrown as a FormatException so that the same catch
                        // reports it.
                        default: throw new FormatException(args[i]);
                    }
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.Error.WriteLine(USAGE);
                return 2;
            }

            // The engine is only reset after every argument has parsed, so a usage error touches
            // nothing.
            Start(width, height, platform, operatingSystem, prefsPath);
            string line;
            // QuitRequested is tested before reading, so no further input is consumed once the
            // game has quit.
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                try
                {
                    // Only a bad number, a bad key name or a missing word is caught here; the loop
                    // then goes on with the next line. Any other exception ends the program.
                    Console.Write(Run(line));
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
                }
            }
            // "quit" is printed only when the game asked to quit, not when the input simply ended.
            if (EngineHost.QuitRequested)
                Console.WriteLine("quit");
            return 0;
        }

        public static void Start(int width, int height, RuntimePlatform platform, string operatingSystem, string prefsPath)
        {
            EngineHost.Reset(width, height, platform, operatingSystem, prefsPath);
            Scene.Build();
        }

        /// <summary>
        /// Runs one command and returns what it prints. Pixels are counted from the top left.
        /// </summary>
        public static string Run(string line)
        {
            // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the
            // empty pieces that repeated spaces leave, so "click  10   20" gives three words.
            // Blank lines and lines starting with '#' run no frames.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return string.Empty;

            switch (words[0])
            {
                case "wait":
                    // Seconds are turned into a whole number of frames by dividing by the frame
                    // step and rounding. For example, 1 second with a 0.02 s step runs 50 frames.
                    // A count of zero or less runs nothing.
                    Frames((int)Math.Round(Number(words, 1) / EngineHost.FrameStepS));
                    break;
                case "frames":
                    // The cast truncates, so "frames 2.9" runs 2 frames.
                    Frames((int)Number(words, 1));
                    break;
                // The press and the release each get their own frame, so the game sees the button
                // go down in one frame and up in the next.
                case "click":
                    EngineHost.PointerDown(Number(words, 1), Number(words, 2));
                    Frames(1);
                    EngineHost.PointerUp();
                    Frames(1);
                    break;
                // press, move and release split a click apart so a drag can be scripted: press on
                // one tile, move over others one frame at a time, then release.
                case "press":
                    EngineHost.PointerDown(Number(words, 1), Number(words, 2));
                    Frames(1);
                    break;
                case "move":
                    EngineHost.PointerMove(Number(words, 1), Number(words, 2));
                    Frames(1);
                    break;
                case "release":
                    EngineHost.PointerUp();
                    Frames(1);
                    break;
                case "key":
                    KeyCode key;
                    // Key names are matched to KeyCode without regard to case. An unknown name
                    // becomes a FormatException, which Main reports as a bad command.
                    if (!Enum.TryParse(words[1], true, out key))
                        throw new FormatException("no key " + words[1]);
                    EngineHost.KeyDown(key);
                    Frames(1);
                    break;
                case "resize":
                    // No frame runs here, so the game only sees the new size on the next command
                    // that runs frames.
                    EngineHost.Resize((int)Number(words, 1), (int)Number(words, 2));
                    break;
                case "screen":
                    return Describe();
                default:
                    return "unknown command: " + line + Environment.NewLine;
            }
            return string.Empty;
        }

        /// <summary>
        /// What the screen holds: the camera's colour, the frame rate the game asked for and the
        /// audio sources playing, the GUI controls of the last frame, then the renderers on screen
        /// with the materials they show.
        /// </summary>
        public static string Describe()
        {
            StringBuilder text = new StringBuilder();
            Color background = Camera.main.backgroundColor;
            // Invariant formatting keeps '.' as the decimal point whatever the machine's culture,
            // so the output can be compared as text.
            text.AppendLine(Invariant("camera {0:0.00} {1:0.00} {2:0.00}", background.r, background.g, background.b));
            text.AppendLine(Invariant("frame rate {0}", Application.targetFrameRate));
            foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
            {
                if (source.isPlaying)
                    text.AppendLine(Invariant("audio {0} time {1:0.00} volume {2:0.00}", source.clip.name, source.time, source.volume));
            }
            foreach (GUIControl control in EngineHost.Controls)
            {
                // Each control gives kind, quoted text, style name in brackets, an " image" flag,
                // its position and size rounded to whole pixels, its alpha and a " live" flag.
                text.AppendLine(Invariant("{0} \"{1}\" [{2}]{3} {4:0},{5:0} {6:0}x{7:0} alpha {8:0.00}{9}", control.kind, control.text, control.style,
                    control.hasImage ? " image" : string.Empty, control.rect.x, control.rect.y, control.rect.width, control.rect.height,
                    control.alpha, control.live ? " live" : string.Empty));
            }
            foreach (Renderer renderer in EngineHost.VisibleRenderers())
            {
                Bounds bounds = renderer.bounds;
                // The box's two corners are projected to the screen, where y counts up from the
                // bottom. The top-left y is therefore Screen.height - max.y. For example, on a 720
                // pixel screen with max.y 500 and min.y 300, the renderer is printed at y 220 with
                // a height of 200.
                Vector3 min = Camera.main.WorldToScreenPoint(bounds.center - bounds.size * 0.5f);
                Vector3 max = Camera.main.WorldToScreenPoint(bounds.center + bounds.size * 0.5f);
                // Only renderers wholly off screen are skipped. One that is partly visible keeps
                // its unclipped coordinates.
                if (max.x <= 0 || max.y <= 0 || min.x >= Screen.width || min.y >= Screen.height)
                    continue;
                text.Append(Invariant("renderer {0} {1:0},{2:0} {3:0}x{4:0}", renderer.name, min.x, Screen.height - max.y, max.x - min.x, max.y - min.y));
                // Each material's name and colour alpha go on the same line as its renderer.
                foreach (Material material in renderer.sharedMaterials)
                    text.Append(Invariant(" {0} {1:0.00}", material.name, material.color.a));
                text.AppendLine();
            }
            return text.ToString();
        }

        private static void Frames(int count)
        {
            // The loop stops as soon as the game asks to quit, so a long wait runs no frames after
            // the quit.
            for (int i = 0; i < count && !EngineHost.QuitRequested; i++)
                EngineHost.RunFrame();
        }

        private static float Number(string[] words, int index)
        {
            // Parsing with the invariant culture reads "0.5" the same way everywhere. A missing
            // word throws IndexOutOfRangeException and bad text throws FormatException, and Main
            // catches both.
            return float.Parse(words[index], CultureInfo.InvariantCulture);
        }

        private static string Invariant(string format, params object[] values)
        {
            return string.Format(CultureInfo.InvariantCulture, format, values);
        }
    }
}
