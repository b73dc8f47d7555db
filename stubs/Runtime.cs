// Stand-in for Unity's runtime statics (UnityEngine): Time, Application, QualitySettings, Screen,
// Input with keys and one touch, and Debug, whose lines go to the host's output.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Scaled time since the host started, in seconds.</summary>
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        public static float unscaledDeltaTime { get; internal set; } = Engine.FrameTime;
        public static float fixedDeltaTime => Engine.FrameTime;
        public static float timeScale { get; set; } = 1f;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        /// <summary>Saves PlayerPrefs and tells the host that the application quit.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Host.HasQuit = true;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    /// <summary>A fixed portrait phone screen.</summary>
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> framePressedKeys = new HashSet<KeyCode>();
        internal static Vector2? touchPosition;

        /// <summary>True during the one frame after the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key) => framePressedKeys.Contains(key);

        public static int touchCount => touchPosition.HasValue ? 1 : 0;

        public static Touch GetTouch(int index)
        {
            if (index >= touchCount)
                throw new ArgumentException("Index out of bounds.");
            return new Touch { position = touchPosition.Value };
        }

        internal static void BeginFrame()
        {
            framePressedKeys.Clear();
            framePressedKeys.UnionWith(pressedKeys);
            pressedKeys.Clear();
        }

        internal static void EndFrame() => framePressedKeys.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Print(message?.ToString());

        public static void LogError(object message)
        {
            Host.Errors.Add(message?.ToString());
            Host.Print("[error] " + message);
        }
    }
}
