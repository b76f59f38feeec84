// Stands in for UnityEngine.GameObject: components, activity, hierarchy search, messages.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool isAsset;
        internal SceneData sceneData;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string _name) : this(_name, true) { }

        internal GameObject(string _name, bool _attach)
        {
            name = _name;
            isAsset = EngineLoop.AssetMode;
            Attach(new Transform());
            EngineLoop.Register(this);
            if (_attach && !isAsset) SceneManager.AddRoot(this, SceneManager.TargetScene());
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public Scene scene { get { return new Scene(transform.root.gameObject.sceneData); } }
        public bool activeSelf { get { return activeFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT) if (!t.owner.activeFlag) return false;
                return true;
            }
        }

        internal bool LifeActive { get { return !isAsset && !destroyed && activeInHierarchy; } }

        public void SetActive(bool _value)
        {
            if (activeFlag == _value) return;
            activeFlag = _value;
            EngineLoop.RefreshLife(this);
        }

        /// <summary>
        /// A tag that is not defined just compares unequal in this stub, unlike Unity, which
        /// reports an error for a tag missing from its tag list.
        /// </summary>
        public bool CompareTag(string _tag) { return tag == _tag; }

        internal void Attach(Component _c)
        {
            _c.owner = this;
            components.Add(_c);
            if (_c is MonoBehaviour mb) EngineLoop.Register(mb);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type _type)
        {
            Component c = (Component)Activator.CreateInstance(_type, true);
            if (c is Transform nt)
            {
                Transform old = transform;
                nt.CopyFrom(old);
                nt.owner = this;
                components[0] = nt;
                old.owner = null;
                old.destroyed = true;
                return nt;
            }
            Attach(c);
            if (!EngineLoop.Deferred) c.RefreshLife(LifeActive);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }

        public Component GetComponent(Type _type)
        {
            foreach (Component c in components) if (_type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in components) if (c is T t) result.Add(t);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool _includeInactive = false)
        {
            List<T> result = new List<T>();
            GetComponentsInChildren(_includeInactive, result);
            return result.Count > 0 ? result[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool _includeInactive = false)
        {
            List<T> result = new List<T>();
            GetComponentsInChildren(_includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> _result) { GetComponentsInChildren(false, _result); }

        public void GetComponentsInChildren<T>(bool _includeInactive, List<T> _result)
        {
            _result.Clear();
            if (_includeInactive || activeInHierarchy) Collect(transform, _includeInactive, _result);
        }

        private static void Collect<T>(Transform _t, bool _includeInactive, List<T> _result)
        {
            if (!_includeInactive && !_t.owner.activeFlag) return;
            foreach (Component c in _t.owner.components) if (c is T t) _result.Add(t);
            foreach (Transform child in _t.children) Collect(child, _includeInactive, _result);
        }

        public void SendMessage(string _methodName, SendMessageOptions _options) { SendMessage(_methodName, null, _options); }

        public void SendMessage(string _methodName, object _value = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver)
        {
            if (destroyed || !activeInHierarchy) return;
            bool found = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && MonoBehaviour.CallMethod(c, _methodName, _value)) found = true;
            if (!found && _options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + _methodName + " has no receiver! (" + name + ")");
        }

        public static GameObject Find(string _name)
        {
            bool fromRoot = _name.StartsWith("/");
            string[] parts = _name.Trim('/').Split('/');
            foreach (SceneData s in SceneManager.loaded)
                foreach (GameObject root in s.roots.ToArray())
                {
                    GameObject found = FindIn(root.transform, parts, fromRoot);
                    if (found != null) return found;
                }
            return null;
        }

        private static GameObject FindIn(Transform _t, string[] _parts, bool _rootOnly)
        {
            if (!_t.owner.activeFlag) return null;
            if (_t.owner.name == _parts[0])
            {
                Transform cur = _t;
                for (int i = 1; i < _parts.Length && cur != null; i++)
                {
                    Transform next = null;
                    foreach (Transform c in cur.children) if (c.owner.activeFlag && c.owner.name == _parts[i]) { next = c; break; }
                    cur = next;
                }
                if (cur != null) return cur.owner;
            }
            if (_rootOnly) return null;
            foreach (Transform child in _t.children)
            {
                GameObject found = FindIn(child, _parts, false);
                if (found != null) return found;
            }
            return null;
        }
    }
}
