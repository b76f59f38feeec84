// Stands in for UnityEngine.Object: names, Unity's fake null, Instantiate, Destroy, DontDestroyOnLoad.
namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        private readonly int instanceId = ++nextId;
        private string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public override bool Equals(object _other) { return _other is Object ? ReferenceEquals(this, _other) : _other == null && destroyed; }

        public override int GetHashCode() { return instanceId; }

        public static bool operator ==(Object _a, Object _b)
        {
            bool aNull = (object)_a == null || _a.destroyed;
            bool bNull = (object)_b == null || _b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b) { return !(_a == _b); }

        public static implicit operator bool(Object _o) { return (object)_o != null && !_o.destroyed; }

        public static Object Instantiate(Object _original) { return Cloner.Clone(_original, null, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object _original, Transform _parent) { return Cloner.Clone(_original, _parent, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation, Transform _parent) { return Cloner.Clone(_original, _parent, true, _position, _rotation); }
        public static T Instantiate<T>(T _original) where T : Object { return (T)Instantiate((Object)_original); }
        public static T Instantiate<T>(T _original, Transform _parent) where T : Object { return (T)Instantiate((Object)_original, _parent); }
        public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation) where T : Object { return (T)Instantiate((Object)_original, _position, _rotation); }
        public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation, Transform _parent) where T : Object { return (T)Instantiate((Object)_original, _position, _rotation, _parent); }

        public static void Destroy(Object _obj) { Destroy(_obj, 0f); }

        public static void Destroy(Object _obj, float _t)
        {
            if (_obj == null) return;
            EngineLoop.ScheduleDestroy(_obj, _t);
        }

        public static void DontDestroyOnLoad(Object _target)
        {
            GameObject go = _target is Component c ? c.gameObject : _target as GameObject;
            if (go == null) return;
            // A child object's root is moved here, whereas Unity, given a child object, only logs
            // a warning and moves nothing.
            go = go.transform.root.gameObject;
            SceneManagement.SceneManager.MoveRoot(go, SceneManagement.SceneManager.DontDestroyScene);
        }
    }
}
