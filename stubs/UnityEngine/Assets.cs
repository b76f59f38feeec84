// Stands in for Unity's asset types: Sprite, Texture2D (size read from the PNG header) and AudioClip (length from the WAV header).
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int _width, int _height) { width = _width; height = _height; }
        /// <summary>
        /// The format and mip chain arguments are ignored, and only the size is kept, unlike Unity,
        /// where the texture takes that format.
        /// </summary>
        public Texture2D(int _width, int _height, TextureFormat _format, bool _mipChain) : this(_width, _height) { }

        /// <summary>
        /// Only the PNG header is read here, for width and height, and no pixels are loaded.
        /// Unity's LoadImage also decodes JPG data, but this stub returns false for it and leaves
        /// the texture at 8 by 8.
        /// </summary>
        public bool LoadImage(byte[] _data)
        {
            if (!ReadPngSize(_data, out width, out height)) { width = height = 8; return false; }
            return true;
        }

        internal static bool ReadPngSize(byte[] _data, out int _w, out int _h)
        {
            _w = _h = 0;
            if (_data == null || _data.Length < 24 || _data[1] != 'P' || _data[2] != 'N' || _data[3] != 'G') return false;
            _w = BigEndian(_data, 16);
            _h = BigEndian(_data, 20);
            return true;
        }

        private static int BigEndian(byte[] _d, int _at) { return _d[_at] << 24 | _d[_at + 1] << 16 | _d[_at + 2] << 8 | _d[_at + 3]; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds { get { return new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f)); } }

        public static Sprite Create(Texture2D _texture, Rect _rect, Vector2 _pivot, float _pixelsPerUnit = 100f)
        {
            Sprite s = new Sprite();
            s.rect = _rect;
            s.pivot = new Vector2(_pivot.x * _rect.width, _pivot.y * _rect.height);
            s.pixelsPerUnit = _pixelsPerUnit;
            s.name = _texture == null ? "" : _texture.name;
            return s;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }

        // Reads a RIFF/WAVE header: length = data bytes / byte rate.
        internal static AudioClip FromWav(string _name, byte[] _data)
        {
            AudioClip clip = new AudioClip();
            clip.name = _name;
            int byteRate = 0;
            for (int at = 12; at + 8 <= _data.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(_data, at, 4);
                int size = BitConverter.ToInt32(_data, at + 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(_data, at + 16);
                if (id == "data") { clip.length = byteRate > 0 ? (float)size / byteRate : 0; break; }
                at += 8 + size + (size & 1);
            }
            return clip;
        }
    }
}
