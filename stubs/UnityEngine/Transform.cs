// Stands in for UnityEngine.Transform: the hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value.Safe(); } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value.Safe() : Quaternion.Inverse(parentT.rotation) * value.Safe(); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale { get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }

        public Vector3 TransformPoint(Vector3 _p)
        {
            Vector3 p = localRot * Vector3.Scale(localScl, _p) + localPos;
            return parentT == null ? p : parentT.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 _p)
        {
            Vector3 p = (parentT == null ? _p : parentT.InverseTransformPoint(_p)) - localPos;
            p = Quaternion.Inverse(localRot) * p;
            return new Vector3(Div(p.x, localScl.x), Div(p.y, localScl.y), Div(p.z, localScl.z));
        }

        private static float Div(float _a, float _b) { return _b == 0 ? 0 : _a / _b; }

        public void Rotate(Vector3 _eulers) { localRot = localRot * Quaternion.Euler(_eulers); }
        public void Rotate(float _x, float _y, float _z) { Rotate(new Vector3(_x, _y, _z)); }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }

        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }

        public void SetParent(Transform _parent) { SetParent(_parent, true); }

        public void SetParent(Transform _parent, bool _worldPositionStays)
        {
            if (_parent == parentT) return;
            Vector3 pos = position, scl = lossyScale;
            Quaternion rot = rotation;
            SceneManagement.SceneData scene = root.owner.sceneData;
            bool wasActive = owner.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this);
            else SceneManagement.SceneManager.RemoveRoot(owner);
            parentT = _parent;
            if (_parent != null) _parent.children.Add(this);
            else if (!owner.isAsset) SceneManagement.SceneManager.AddRoot(owner, scene ?? SceneManagement.SceneManager.TargetScene());
            if (_worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
                localScale = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
            }
            if (wasActive != owner.activeInHierarchy) EngineLoop.RefreshLife(owner);
        }

        public Transform Find(string _name)
        {
            Transform cur = this;
            foreach (string part in _name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in cur.children) if (c.owner.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        /// <summary>
        /// Walks a copy of the child list, so reparenting inside a foreach still visits each child
        /// once; Unity steps through the live children by index and can skip some.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal void CopyFrom(Transform _t)
        {
            localPos = _t.localPos;
            localRot = _t.localRot;
            localScl = _t.localScl;
            parentT = _t.parentT;
            children.AddRange(_t.children);
            foreach (Transform c in children) c.parentT = this;
            if (parentT != null) parentT.children[parentT.children.IndexOf(_t)] = this;
        }
    }
}
