// Stands in for UnityEngine.Time, Application and Debug.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameStep = 0.02f;

        public static float time { get; internal set; }
        /// <summary>
        /// A fixed 0.02 s times timeScale, unlike Unity, where deltaTime is the measured length of
        /// the last frame.
        /// </summary>
        public static float deltaTime { get { return FrameStep * timeScale; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets").Replace('\\', '/'); } }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "save").Replace('\\', '/');

        public static void Quit() { EngineLoop.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object _message) { Console.WriteLine(_message); }
        public static void LogError(object _message) { Console.Error.WriteLine("Error: " + _message); }
    }
}
