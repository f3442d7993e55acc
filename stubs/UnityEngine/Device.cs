// Stand-in for the engine (UnityEngine): time, screen, platform and input. The host
// (EngineHost) sets what a device would report.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer,
        LinuxEditor
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; }

        public static int height { get; internal set; }

        public static float dpi { get; internal set; }

        public static bool fullScreen { get; set; }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get; internal set; }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; }

        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Ends the host's frame loop.
        /// </summary>
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }

        /// <summary>
        /// Nothing is opened: the address is printed and kept for the host.
        /// </summary>
        public static void OpenURL(string url)
        {
            EngineHost.LastOpenedURL = url;
            Console.WriteLine("open " + url);
        }
    }

    /// <summary>
    /// Fed by the host one frame at a time. The mouse position has its origin at the bottom left.
    /// </summary>
    public static class Input
    {
        internal static bool mouseHeld;
        internal static bool mouseDown;
        internal static bool mouseUp;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }
    }
}
