// Stands in for UnityEngine.Events: UnityEvent with listeners added by scene and prefab builders kept as persistent ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 _arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<(Delegate call, bool persistent)> listeners = new List<(Delegate, bool)>();

        internal void Add(Delegate _call) { if (_call != null) listeners.Add((_call, EngineLoop.Deferred)); }

        // As in Unity, only listeners added at run time go; those a builder wired stay.
        public void RemoveAllListeners() { listeners.RemoveAll(l => !l.persistent); }

        internal UnityEventBase CloneWith(Func<Delegate, Delegate> _remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var l in listeners) if (l.persistent) copy.listeners.Add((_remap(l.call), true));
            return copy;
        }

        protected void InvokeAll(Action<Delegate> _call)
        {
            foreach (var l in listeners.ToArray())
            {
                try { _call(l.call); }
                catch (Exception e) { EngineLoop.Report(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction _call) { Add(_call); }
        public void Invoke() { InvokeAll(d => ((UnityAction)d)()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> _call) { Add(_call); }
        public void Invoke(T0 _arg0) { InvokeAll(d => ((UnityAction<T0>)d)(_arg0)); }
    }
}
