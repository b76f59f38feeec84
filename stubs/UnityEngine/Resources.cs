// Stands in for UnityEngine.Resources: prefabs the host registers by name, else PNG and WAV files under Assets/Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string _path) where T : Object { return Load(_path, typeof(T)) as T; }

        public static Object Load(string _path) { return Load(_path, typeof(Object)); }

        public static Object Load(string _path, Type _type)
        {
            if (prefabs.TryGetValue(_path, out Func<GameObject> build))
            {
                GameObject root = Cached("prefab:" + _path, () => BuildPrefab(build)) as GameObject;
                if (root == null || _type.IsAssignableFrom(typeof(GameObject))) return root;
                return typeof(Component).IsAssignableFrom(_type) ? root.GetComponent(_type) : null;
            }
            string file = Path.Combine(Application.dataPath, "Resources", _path);
            // Without a type, a PNG comes back as a Sprite here, while Unity's untyped Load gives
            // the texture, the image's main asset.
            if (File.Exists(file + ".png") && (_type == typeof(Object) || _type == typeof(Sprite) || _type == typeof(Texture2D)))
                return LoadPng(file + ".png", _path, _type == typeof(Texture2D));
            if (File.Exists(file + ".wav") && (_type == typeof(Object) || _type == typeof(AudioClip)))
                return Cached("wav:" + _path, () => AudioClip.FromWav(Path.GetFileName(_path), File.ReadAllBytes(file + ".wav")));
            return null;
        }

        public static T[] LoadAll<T>(string _path) where T : Object
        {
            List<T> result = new List<T>();
            string dir = Path.Combine(Application.dataPath, "Resources", _path);
            if (!Directory.Exists(dir)) return result.ToArray();
            List<string> names = new List<string>();
            foreach (string f in Directory.GetFiles(dir)) names.Add(Path.GetFileNameWithoutExtension(f));
            names.Sort(StringComparer.Ordinal);
            foreach (string n in names)
                if (Load(_path + "/" + n, typeof(T)) is T t && !result.Contains(t)) result.Add(t);
            return result.ToArray();
        }

        private static GameObject BuildPrefab(Func<GameObject> _build)
        {
            EngineLoop.assetDepth++;
            try { return _build(); }
            catch (Exception e) { EngineLoop.Report(e); return null; }
            finally { EngineLoop.assetDepth--; }
        }

        private static Object LoadPng(string _file, string _path, bool _texture)
        {
            Texture2D tex = (Texture2D)Cached("tex:" + _path, () =>
            {
                Texture2D t = new Texture2D(1, 1);
                t.LoadImage(File.ReadAllBytes(_file));
                t.name = Path.GetFileName(_path);
                return t;
            });
            if (_texture) return tex;
            return Cached("sprite:" + _path, () => Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)));
        }

        private static Object Cached(string _key, Func<Object> _make)
        {
            if (!cache.TryGetValue(_key, out Object o) || o == null) cache[_key] = o = _make();
            return o;
        }
    }
}
