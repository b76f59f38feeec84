// Stands in for UnityEngine's Screen, Resolution, Cursor and CursorMode: a 1366x768 display that records what it is asked.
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
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution { get { return new Resolution { width = 1366, height = 768 }; } }

        public static void SetResolution(int _width, int _height, bool _fullscreen)
        {
            width = _width;
            height = _height;
            fullScreen = _fullscreen;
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
