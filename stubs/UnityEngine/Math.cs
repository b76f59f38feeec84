// Stands in for Unity's math types: Vector2, Vector3, Quaternion, Mathf, Random, Rect, Bounds.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float _x, float _y) { x = _x; y = _y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }

        public float sqrMagnitude { get { return x * x + y * y; } }

        public static Vector2 operator +(Vector2 _a, Vector2 _b) { return new Vector2(_a.x + _b.x, _a.y + _b.y); }
        public static Vector2 operator -(Vector2 _a, Vector2 _b) { return new Vector2(_a.x - _b.x, _a.y - _b.y); }
        public static Vector2 operator *(Vector2 _a, float _d) { return new Vector2(_a.x * _d, _a.y * _d); }
        public static Vector2 operator *(float _d, Vector2 _a) { return new Vector2(_a.x * _d, _a.y * _d); }
        public static Vector2 operator /(Vector2 _a, float _d) { return new Vector2(_a.x / _d, _a.y / _d); }
        public static bool operator ==(Vector2 _a, Vector2 _b) { return (_a - _b).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector2 _a, Vector2 _b) { return !(_a == _b); }
        public static implicit operator Vector3(Vector2 _v) { return new Vector3(_v.x, _v.y, 0); }
        public static implicit operator Vector2(Vector3 _v) { return new Vector2(_v.x, _v.y); }

        public override bool Equals(object _o) { return _o is Vector2 v && x == v.x && y == v.y; }
        public override int GetHashCode() { return HashCode.Combine(x, y); }
        public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float _x, float _y, float _z) { x = _x; y = _y; z = _z; }
        public Vector3(float _x, float _y) { x = _x; y = _y; z = 0; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }

        public static Vector3 Scale(Vector3 _a, Vector3 _b) { return new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z); }

        public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
        public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
        public static Vector3 operator -(Vector3 _a) { return new Vector3(-_a.x, -_a.y, -_a.z); }
        public static Vector3 operator *(Vector3 _a, float _d) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
        public static Vector3 operator *(float _d, Vector3 _a) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
        public static Vector3 operator /(Vector3 _a, float _d) { return new Vector3(_a.x / _d, _a.y / _d, _a.z / _d); }
        public static bool operator ==(Vector3 _a, Vector3 _b) { return (_a - _b).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector3 _a, Vector3 _b) { return !(_a == _b); }

        public override bool Equals(object _o) { return _o is Vector3 v && x == v.x && y == v.y && z == v.z; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
        public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")"; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        // Unity treats the all-zero quaternion of new Quaternion() as no rotation.
        internal Quaternion Safe()
        {
            float m = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
            return m < 1e-6f ? identity : new Quaternion(x / m, y / m, z / m, w / m);
        }

        public static Quaternion Euler(float _x, float _y, float _z)
        {
            double d = Math.PI / 360;
            double cx = Math.Cos(_x * d), sx = Math.Sin(_x * d);
            double cy = Math.Cos(_y * d), sy = Math.Sin(_y * d);
            double cz = Math.Cos(_z * d), sz = Math.Sin(_z * d);
            // Unity applies z, then x, then y.
            return new Quaternion(
                (float)(sx * cy * cz + cx * sy * sz),
                (float)(cx * sy * cz - sx * cy * sz),
                (float)(cx * cy * sz - sx * sy * cz),
                (float)(cx * cy * cz + sx * sy * sz));
        }

        public static Quaternion Euler(Vector3 _e) { return Euler(_e.x, _e.y, _e.z); }

        public static Quaternion Inverse(Quaternion _q) { return new Quaternion(-_q.x, -_q.y, -_q.z, _q.w); }

        public Vector3 eulerAngles
        {
            get
            {
                double sinX = 2 * (w * x - y * z);
                double ex = Math.Abs(sinX) >= 1 ? Math.PI / 2 * Math.Sign(sinX) : Math.Asin(sinX);
                double ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
                double ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
                return new Vector3(Deg(ex), Deg(ey), Deg(ez));
            }
        }

        private static float Deg(double _rad)
        {
            double d = _rad * 180 / Math.PI % 360;
            if (d < 0) d += 360;
            return d > 359.9995 ? 0 : (float)d;
        }

        public static Quaternion operator *(Quaternion _a, Quaternion _b)
        {
            return new Quaternion(
                _a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
                _a.w * _b.y + _a.y * _b.w + _a.z * _b.x - _a.x * _b.z,
                _a.w * _b.z + _a.z * _b.w + _a.x * _b.y - _a.y * _b.x,
                _a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
        }

        public static Vector3 operator *(Quaternion _q, Vector3 _v)
        {
            Vector3 u = new Vector3(_q.x, _q.y, _q.z);
            Vector3 t = 2 * Cross(u, _v);
            return _v + _q.w * t + Cross(u, t);
        }

        private static Vector3 Cross(Vector3 _a, Vector3 _b) { return new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x); }

        public override string ToString() { return "(" + x.ToString("F3") + ", " + y.ToString("F3") + ", " + z.ToString("F3") + ", " + w.ToString("F3") + ")"; }
    }

    public static class Mathf
    {
        public static float Abs(float _f) { return Math.Abs(_f); }
        public static int Abs(int _i) { return Math.Abs(_i); }
        public static float Clamp(float _v, float _min, float _max) { return _v < _min ? _min : _v > _max ? _max : _v; }
        public static int Clamp(int _v, int _min, int _max) { return _v < _min ? _min : _v > _max ? _max : _v; }
        public static float Clamp01(float _v) { return Clamp(_v, 0f, 1f); }
        public static float Min(float _a, float _b) { return _a < _b ? _a : _b; }
        public static int Min(int _a, int _b) { return _a < _b ? _a : _b; }
        public static int RoundToInt(float _f) { return (int)Math.Round(_f); }
    }

    public static class Random
    {
        private static System.Random rnd = new System.Random();

        public static int Range(int _min, int _max) { return _max <= _min ? _min : rnd.Next(_min, _max); }
        /// <summary>
        /// This never returns _max, since NextDouble stays below 1, whereas Unity's float Range
        /// includes both ends.
        /// </summary>
        public static float Range(float _min, float _max) { return _min + (float)rnd.NextDouble() * (_max - _min); }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float _x, float _y, float _width, float _height) { x = _x; y = _y; width = _width; height = _height; }
    }

    public struct Bounds
    {
        public Vector3 center, extents;

        public Bounds(Vector3 _center, Vector3 _size) { center = _center; extents = _size * 0.5f; }

        public Vector3 size { get { return extents * 2; } set { extents = value * 0.5f; } }
    }
}
