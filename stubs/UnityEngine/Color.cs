// Stands in for UnityEngine.Color and UnityEngine.Color32.
using System;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public Color(float _r, float _g, float _b, float _a) { r = _r; g = _g; b = _b; a = _a; }
        public Color(float _r, float _g, float _b) : this(_r, _g, _b, 1f) { }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color green { get { return new Color(0, 1, 0, 1); } }

        public static Color operator +(Color _a, Color _b) { return new Color(_a.r + _b.r, _a.g + _b.g, _a.b + _b.b, _a.a + _b.a); }
        public static Color operator -(Color _a, Color _b) { return new Color(_a.r - _b.r, _a.g - _b.g, _a.b - _b.b, _a.a - _b.a); }
        public static Color operator *(Color _a, Color _b) { return new Color(_a.r * _b.r, _a.g * _b.g, _a.b * _b.b, _a.a * _b.a); }
        public static Color operator *(Color _a, float _f) { return new Color(_a.r * _f, _a.g * _f, _a.b * _f, _a.a * _f); }
        public static Color operator /(Color _a, float _f) { return new Color(_a.r / _f, _a.g / _f, _a.b / _f, _a.a / _f); }
        /// <summary>
        /// Compares the four channels exactly, unlike Unity, whose == also treats colours a tiny
        /// distance apart as equal.
        /// </summary>
        public static bool operator ==(Color _a, Color _b) { return _a.r == _b.r && _a.g == _b.g && _a.b == _b.b && _a.a == _b.a; }
        public static bool operator !=(Color _a, Color _b) { return !(_a == _b); }

        public static implicit operator Color(Color32 _c) { return new Color(_c.r / 255f, _c.g / 255f, _c.b / 255f, _c.a / 255f); }
        public static implicit operator Color32(Color _c) { return new Color32(To255(_c.r), To255(_c.g), To255(_c.b), To255(_c.a)); }

        private static byte To255(float _f) { return (byte)Math.Round(Mathf.Clamp01(_f) * 255f); }

        public override bool Equals(object _o) { return _o is Color c && this == c; }
        public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte _r, byte _g, byte _b, byte _a) { r = _r; g = _g; b = _b; a = _a; }
    }
}
