// Stands in for Unity's player loop: the host registers scenes and prefabs, sets input and runs 0.02 s frames.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static int ExceptionCount;
        public static bool QuitRequested;
        public static Vector3 MousePosition;

        internal static int buildDepth, assetDepth;
        internal static double GameTime;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly HashSet<GameObject> objects = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<(MonoBehaviour target, string name, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        private static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        private static readonly bool[] mouseWanted = new bool[3];
        private static readonly HashSet<KeyCode> keysWanted = new HashSet<KeyCode>();

        internal static bool AssetMode { get { return assetDepth > 0; } }
        internal static bool Deferred { get { return assetDepth > 0 || buildDepth > 0; } }

        public static List<Scene> LoadedScenes { get { return SceneManager.loaded.ConvertAll(s => new Scene(s)); } }

        public static void RegisterScene(string _name, Action _build) { SceneManager.builders[_name] = _build; }
        public static void RegisterPrefab(string _name, Func<GameObject> _build) { Resources.prefabs[_name] = _build; }

        // the path under Resources that a file's asset was loaded from (null: made in code)
        public static string ResourcePath(Object _asset)
        {
            foreach (KeyValuePair<string, Object> e in Resources.cache)
                if (ReferenceEquals(e.Value, _asset) && !e.Key.StartsWith("prefab:")) return e.Key.Substring(e.Key.IndexOf(':') + 1);
            return null;
        }

        public static void SetMouseButton(int _button, bool _down) { mouseWanted[_button] = _down; }

        // The keys count as held and just pressed from now until the end of the next frame.
        public static void HoldKeys(params KeyCode[] _keys)
        {
            foreach (KeyCode k in _keys)
            {
                keysWanted.Add(k);
                Input.keys.Add(k);
            }
        }

        public static void SetFocus(bool _focus)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.owner.LifeActive) MonoBehaviour.CallMethod(mb, "OnApplicationFocus", _focus);
        }

        /// <summary>
        /// Only Start and Update are called on scripts. Unity also sends FixedUpdate and LateUpdate
        /// each frame, and no script gets these here.
        /// </summary>
        public static void Frame()
        {
            Time.frameCount++;
            GameTime += Time.deltaTime;
            Time.time = (float)GameTime;
            for (int i = 0; i < 3; i++)
            {
                Input.mouseDown[i] = mouseWanted[i] && !Input.mouse[i];
                Input.mouseUp[i] = !mouseWanted[i] && Input.mouse[i];
                Input.mouse[i] = mouseWanted[i];
            }
            Input.keys.Clear();
            Input.keys.UnionWith(keysWanted);
            keysWanted.Clear();

            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour mb in list)
                if (!mb.started && Lives(mb))
                {
                    mb.started = true;
                    MonoBehaviour.CallMethod(mb, "Start", null);
                }
            foreach (MonoBehaviour mb in list)
                if (mb.started && Lives(mb)) MonoBehaviour.CallMethod(mb, "Update", null);
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready()) c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (var inv in invokes.ToArray())
            {
                if (inv.due > GameTime + 1e-6 || !invokes.Remove(inv)) continue;
                if (!inv.target.destroyed) MonoBehaviour.CallMethod(inv.target, inv.name, null);
            }
            foreach (var d in destroys.ToArray())
                if (d.due <= GameTime + 1e-6 && destroys.Remove(d)) DestroyNow(d.obj);
            SceneManager.ProcessPending();
            behaviours.RemoveAll(mb => mb.destroyed);
            Input.mouseDown[0] = Input.mouseDown[1] = Input.mouseDown[2] = false;
            Input.mouseUp[0] = Input.mouseUp[1] = Input.mouseUp[2] = false;
            Input.keys.Clear();
        }

        private static bool Lives(MonoBehaviour _mb) { return !_mb.destroyed && _mb.awoken && _mb.enabledFlag && _mb.owner.LifeActive; }

        public static void Reset()
        {
            foreach (GameObject go in objects) MarkDestroyed(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            SceneManager.Reset();
            Screen.mode = null;
            Resources.prefabs.Clear();
            Resources.cache.Clear();
            buildDepth = assetDepth = 0;
            GameTime = 0;
            Time.time = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            keysWanted.Clear();
            Input.keys.Clear();
            Array.Clear(mouseWanted, 0, 3);
            Array.Clear(Input.mouse, 0, 3);
            Array.Clear(Input.mouseDown, 0, 3);
            Array.Clear(Input.mouseUp, 0, 3);
            MousePosition = Vector3.zero;
            ExceptionCount = 0;
            QuitRequested = false;
        }

        internal static void Report(Exception _e)
        {
            ExceptionCount++;
            Console.Error.WriteLine(_e);
        }

        internal static void Register(GameObject _go) { objects.Add(_go); }
        internal static void Register(MonoBehaviour _mb) { behaviours.Add(_mb); }

        // Awake/OnEnable/OnDisable as the object's activity now says, down its hierarchy.
        internal static void RefreshLife(GameObject _go)
        {
            if (Deferred || _go.destroyed) return;
            bool active = _go.LifeActive;
            foreach (Component c in _go.components.ToArray())
                if (!c.destroyed && c.owner == _go) c.RefreshLife(active && _go.LifeActive);
            foreach (Transform child in _go.transform.children.ToArray()) RefreshLife(child.owner);
        }

        internal static void RefreshAll()
        {
            foreach (SceneData s in SceneManager.loaded.ToArray())
                foreach (GameObject root in s.roots.ToArray()) RefreshLife(root);
        }

        internal static void AddInvoke(MonoBehaviour _target, string _name, float _time) { invokes.Add((_target, _name, GameTime + _time)); }

        internal static void StopCoroutines(MonoBehaviour _owner)
        {
            foreach (Coroutine c in coroutines) if (c.owner == _owner) c.done = true;
        }

        internal static void ScheduleDestroy(Object _obj, float _t) { destroys.Add((_obj, GameTime + Math.Max(0, _t))); }

        /// <summary>
        /// A Transform passed here is left untouched and nothing is logged, unlike Unity, which
        /// logs an error when asked to destroy a transform.
        /// </summary>
        internal static void DestroyNow(Object _obj)
        {
            if (_obj.destroyed) return;
            if (_obj is GameObject go)
            {
                Retire(go);
                Transform t = go.transform;
                if (t.parentT != null) t.parentT.children.Remove(t);
                else SceneManager.RemoveRoot(go);
                MarkDestroyed(go);
            }
            else if (_obj is Component c && !(c is Transform))
            {
                if (c.owner != null && !c.owner.destroyed)
                {
                    Retire(c);
                    c.owner.components.Remove(c);
                }
                c.destroyed = true;
            }
            else if (!(_obj is Component)) _obj.destroyed = true;
        }

        // OnDisable and OnDestroy, as Unity sends them to a dying object's scripts.
        private static void Retire(GameObject _go)
        {
            foreach (Component c in _go.components.ToArray()) Retire(c);
            foreach (Transform child in _go.transform.children.ToArray()) Retire(child.owner);
        }

        private static void Retire(Component _c)
        {
            if (_c is Behaviour b && b.enabledState)
            {
                b.enabledState = false;
                b.OnEnabledChanged(false);
            }
            if (_c is MonoBehaviour mb && mb.awoken) MonoBehaviour.CallMethod(mb, "OnDestroy", null);
        }

        private static void MarkDestroyed(GameObject _go)
        {
            _go.destroyed = true;
            objects.Remove(_go);
            foreach (Component c in _go.components) c.destroyed = true;
            foreach (Transform child in _go.transform.children) MarkDestroyed(child.owner);
        }
    }
}
