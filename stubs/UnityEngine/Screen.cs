// Stands in for UnityEngine's Screen, Resolution, Cursor and CursorMode: a 1366x768 display that records what it is asked.
using System.IO;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1366;
        public static int height { get; private set; } = 768;
        public static Resolution currentResolution { get { return new Resolution { width = 1366, height = 768 }; } }

        internal static bool? mode;   // read from the file on first use after a start

        // As Unity's player, it starts in the window mode it last had: kept in a small file in the save folder (full screen when there is none).
        public static bool fullScreen
        {
            get
            {
                if (mode == null) mode = !File.Exists(ModeFile) || File.ReadAllText(ModeFile) != "windowed";
                return mode.Value;
            }
        }

        private static string ModeFile { get { return Path.Combine(Application.persistentDataPath, "screenmode"); } }

        public static void SetResolution(int _width, int _height, bool _fullscreen)
        {
            width = _width;
            height = _height;
            mode = _fullscreen;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(ModeFile, _fullscreen ? "fullscreen" : "windowed");
        }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        // The texture of the last SetCursor (null: the system cursor).
        public static Texture2D Texture { get; private set; }

        public static void SetCursor(Texture2D _texture, Vector2 _hotspot, CursorMode _mode) { Texture = _texture; }
    }
}
