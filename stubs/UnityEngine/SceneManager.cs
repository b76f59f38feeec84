// Stands in for UnityEngine.SceneManagement: scenes built by the builders the host registers, loaded and unloaded by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal readonly string name;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool loaded = true;

        internal SceneData(string _name) { name = _name; }
    }

    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData _data) { data = _data; }

        public string name { get { return data == null ? null : data.name; } }
        public bool isLoaded { get { return data != null && data.loaded; } }

        public GameObject[] GetRootGameObjects() { return data == null ? new GameObject[0] : data.roots.ToArray(); }

        public void GetRootGameObjects(List<GameObject> _rootGameObjects)
        {
            _rootGameObjects.Clear();
            if (data != null) _rootGameObjects.AddRange(data.roots);
        }

        public static bool operator ==(Scene _a, Scene _b) { return _a.data == _b.data; }
        public static bool operator !=(Scene _a, Scene _b) { return _a.data != _b.data; }
        public override bool Equals(object _o) { return _o is Scene s && s.data == data; }
        public override int GetHashCode() { return data == null ? 0 : data.GetHashCode(); }
    }

    /// <summary>
    /// Empty here: unlike Unity's AsyncOperation, it has no isDone, progress or completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        private static readonly List<(string name, LoadSceneMode mode)> toLoad = new List<(string, LoadSceneMode)>();
        private static readonly List<SceneData> toUnload = new List<SceneData>();
        private static SceneData active, building, dontDestroy, untitled;

        internal static SceneData DontDestroyScene
        {
            get
            {
                if (dontDestroy == null) loaded.Add(dontDestroy = new SceneData("DontDestroyOnLoad"));
                return dontDestroy;
            }
        }

        // Where a new root object goes: the scene being built, else the active scene.
        internal static SceneData TargetScene()
        {
            if (building != null) return building;
            if (active == null || !active.loaded) loaded.Add(active = untitled = new SceneData("Untitled"));
            return active;
        }

        internal static void AddRoot(GameObject _go, SceneData _scene)
        {
            _go.sceneData = _scene;
            _scene.roots.Add(_go);
        }

        internal static void RemoveRoot(GameObject _go)
        {
            if (_go.sceneData != null) _go.sceneData.roots.Remove(_go);
            _go.sceneData = null;
        }

        internal static void MoveRoot(GameObject _go, SceneData _scene)
        {
            RemoveRoot(_go);
            AddRoot(_go, _scene);
        }

        public static Scene GetActiveScene() { return new Scene(active); }

        public static bool SetActiveScene(Scene _scene)
        {
            if (!_scene.isLoaded || _scene.data == dontDestroy) return false;
            active = _scene.data;
            return true;
        }

        public static Scene GetSceneByName(string _name)
        {
            return new Scene(loaded.Find(s => s.name == _name && s != dontDestroy));
        }

        public static AsyncOperation LoadSceneAsync(string _sceneName, LoadSceneMode _mode = LoadSceneMode.Single)
        {
            if (!builders.ContainsKey(_sceneName))
            {
                Debug.LogError("Scene '" + _sceneName + "' couldn't be loaded because it has not been registered");
                return null;
            }
            toLoad.Add((_sceneName, _mode));
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(string _sceneName) { return UnloadSceneAsync(GetSceneByName(_sceneName)); }

        public static AsyncOperation UnloadSceneAsync(Scene _scene)
        {
            // This lets the last loaded scene be unloaded, which Unity refuses; with none left, a
            // later new root object makes an Untitled scene through TargetScene.
            if (!_scene.isLoaded || _scene.data == dontDestroy || toUnload.Contains(_scene.data))
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            toUnload.Add(_scene.data);
            return new AsyncOperation();
        }

        // Runs the pending loads and unloads (called by EngineLoop at the end of a frame).
        internal static void ProcessPending()
        {
            var loads = toLoad.ToArray();
            toLoad.Clear();
            foreach (var l in loads) Build(l.name, l.mode);
            var unloads = toUnload.ToArray();
            toUnload.Clear();
            foreach (SceneData u in unloads) Unload(u);
        }

        private static void Build(string _name, LoadSceneMode _mode)
        {
            if (_mode == LoadSceneMode.Single)
                foreach (SceneData s in loaded.ToArray()) if (s != dontDestroy) Unload(s);
            if (active == untitled && untitled != null && untitled.roots.Count == 0)
            {
                loaded.Remove(untitled);
                untitled.loaded = false;
                active = untitled = null;
            }
            SceneData scene = new SceneData(_name);
            loaded.Add(scene);
            if (_mode == LoadSceneMode.Single || active == null || !active.loaded) active = scene;
            SceneData prev = building;
            building = scene;
            EngineLoop.buildDepth++;
            try { builders[_name](); }
            catch (Exception e) { EngineLoop.Report(e); }
            finally
            {
                EngineLoop.buildDepth--;
                building = prev;
            }
            if (!EngineLoop.Deferred) EngineLoop.RefreshAll();
        }

        private static void Unload(SceneData _scene)
        {
            if (!_scene.loaded) return;
            foreach (GameObject root in _scene.roots.ToArray()) EngineLoop.DestroyNow(root);
            _scene.loaded = false;
            loaded.Remove(_scene);
            if (active == _scene) active = loaded.Find(s => s != dontDestroy);
        }

        internal static void Reset()
        {
            builders.Clear();
            loaded.Clear();
            toLoad.Clear();
            toUnload.Clear();
            active = building = dontDestroy = untitled = null;
        }
    }
}
