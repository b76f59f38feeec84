// Stands in for UnityEngine.Component and UnityEngine.Behaviour: the parts attached to a GameObject.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner == null ? null : owner.transform; } }
        public override string name { get { return owner == null ? base.name : owner.name; } set { if (owner != null) owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public bool CompareTag(string _tag) { return owner.CompareTag(_tag); }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool _includeInactive = false) { return owner.GetComponentInChildren<T>(_includeInactive); }
        public T[] GetComponentsInChildren<T>(bool _includeInactive = false) { return owner.GetComponentsInChildren<T>(_includeInactive); }
        public void GetComponentsInChildren<T>(List<T> _result) { owner.GetComponentsInChildren(false, _result); }
        public void SendMessage(string _methodName, SendMessageOptions _options) { owner.SendMessage(_methodName, null, _options); }
        public void SendMessage(string _methodName, object _value = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver) { owner.SendMessage(_methodName, _value, _options); }

        // Life-cycle hook: called when the owner's activity or this component's state may have changed.
        internal virtual void RefreshLife(bool _goActive) { }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool enabledState;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (owner != null && !EngineLoop.Deferred) RefreshLife(owner.LifeActive);
            }
        }

        internal override void RefreshLife(bool _goActive)
        {
            bool want = _goActive && enabledFlag;
            if (want == enabledState) return;
            enabledState = want;
            OnEnabledChanged(want);
        }

        internal virtual void OnEnabledChanged(bool _enabled) { }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
