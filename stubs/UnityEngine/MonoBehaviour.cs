// Stands in for UnityEngine.MonoBehaviour: life-cycle messages, SendMessage targets, Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override void RefreshLife(bool _goActive)
        {
            if (_goActive && !awoken)
            {
                awoken = true;
                CallMethod(this, "Awake", null);
                if (destroyed || owner == null) return;
                _goActive = owner.LifeActive;
            }
            if (!_goActive) EngineLoop.StopCoroutines(this);
            base.RefreshLife(_goActive);
        }

        internal override void OnEnabledChanged(bool _enabled) { CallMethod(this, _enabled ? "OnEnable" : "OnDisable", null); }

        public static void print(object _message) { Debug.Log(_message); }

        public void Invoke(string _methodName, float _time) { EngineLoop.AddInvoke(this, _methodName, _time); }

        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            if (!owner.LifeActive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, _routine);
            EngineLoop.coroutines.Add(c);
            c.Step();
            return c;
        }

        private static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        // Calls a public or non-public instance method named _name (searching base classes) on _target, as
        // SendMessage does; _value is converted to the parameter's type. Returns whether the method exists.
        public static bool CallMethod(Component _target, string _name, object _value)
        {
            MethodInfo m = FindMethod(_target.GetType(), _name, _value != null);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { ConvertArg(_value, ps[0]) };
            try
            {
                m.Invoke(_target, args);
            }
            catch (TargetInvocationException e)
            {
                EngineLoop.Report(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                EngineLoop.Report(e);
            }
            return true;
        }

        private static MethodInfo FindMethod(Type _type, string _name, bool _hasValue)
        {
            var key = (_type, _name, _hasValue);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo none = null, one = null;
            for (Type t = _type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != _name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && none == null) none = m;
                    if (n == 1 && one == null) one = m;
                }
            found = _hasValue ? one ?? none : none ?? one;
            methods[key] = found;
            return found;
        }

        private static object ConvertArg(object _value, ParameterInfo _p)
        {
            Type t = _p.ParameterType;
            if (_value == null) return _p.IsOptional ? Type.Missing : t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(_value)) return _value;
            if (t.IsEnum) return _value is string s ? Enum.Parse(t, s) : Enum.ToObject(t, Convert.ToInt64(_value));
            if (_value is IConvertible && (t.IsPrimitive || t == typeof(string) || t == typeof(decimal)))
                return Convert.ChangeType(_value, t, System.Globalization.CultureInfo.InvariantCulture);
            return _value;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float _seconds) { seconds = _seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double resumeAt;
        internal int stepFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour _owner, IEnumerator _routine) { owner = _owner; stack.Push(_routine); }

        internal bool Ready()
        {
            if (owner.destroyed) done = true;
            if (done || stepFrame >= Time.frameCount) return false;
            if (wait is WaitForSeconds) return EngineLoop.GameTime + 1e-6 >= resumeAt;
            if (wait is Coroutine c) return c.done;
            return true;
        }

        internal void Step()
        {
            stepFrame = Time.frameCount;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineLoop.Report(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                wait = top.Current;
                if (wait is IEnumerator nested) { stack.Push(nested); continue; }
                if (wait is WaitForSeconds w) resumeAt = EngineLoop.GameTime + w.seconds;
                return;
            }
        }
    }
}
