// Stands in for UnityEngine.Camera: an orthographic camera showing 100 pixels a unit on a 1366x768 screen.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal const float ScreenW = 1366, ScreenH = 768, PixelsPerUnit = 100;

        [SerializeField] private bool isOrthographic = true;
        [SerializeField] private float size = ScreenH / 2 / PixelsPerUnit;

        public bool orthographic { get { return isOrthographic; } set { isOrthographic = value; } }
        public float orthographicSize { get { return size; } set { size = value; } }

        /// <summary>
        /// If no enabled camera is tagged MainCamera, this stub returns the first enabled camera it
        /// finds, unlike Unity, which returns null.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                List<Camera> cams = new List<Camera>();
                foreach (SceneData s in SceneManager.loaded)
                    foreach (GameObject root in s.roots)
                    {
                        root.GetComponentsInChildren(false, cams);
                        foreach (Camera c in cams)
                        {
                            if (!c.enabled) continue;
                            if (c.CompareTag("MainCamera")) return c;
                            if (first == null) first = c;
                        }
                    }
                return first;
            }
        }

        private float UnitsPerPixel { get { return size * 2 / ScreenH; } }

        /// <summary>
        /// Maps points as if the camera were orthographic, whatever orthographic says, on a fixed
        /// 1366x768 screen.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 _p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (_p.x - ScreenW / 2) * UnitsPerPixel, c.y + (_p.y - ScreenH / 2) * UnitsPerPixel, _p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 _p) { return ScreenToWorldPoint(new Vector3(_p.x * ScreenW, _p.y * ScreenH, _p.z)); }
    }
}
