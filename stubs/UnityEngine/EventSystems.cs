// Stands in for UnityEngine.EventSystems: an EventSystem always exists, and the pointer is over UI when it lies on an image that takes raycasts.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem s_Current;

        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    GameObject go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    s_Current = go.AddComponent<EventSystem>();
                }
                return s_Current;
            }
        }

        private void OnEnable() { s_Current = this; }

        // True when the pointer lies within an active, enabled Image that takes raycasts, under an enabled Canvas, in no CanvasGroup that blocks none.
        public bool IsPointerOverGameObject()
        {
            Vector3 p = Input.mousePosition;
            float x = (p.x - Camera.ScreenW / 2) / Camera.PixelsPerUnit, y = (p.y - Camera.ScreenH / 2) / Camera.PixelsPerUnit;
            List<Image> images = new List<Image>();
            foreach (SceneData s in SceneManager.loaded)
                foreach (GameObject root in s.roots)
                {
                    root.GetComponentsInChildren(false, images);
                    foreach (Image im in images)
                        if (im.enabled && im.raycastTarget && Contains(im.rectTransform, x, y) && TakesRaycasts(im.transform)) return true;
                }
            return false;
        }

        // the rect, sizeDelta pixels scaled, around the world position
        private static bool Contains(RectTransform _rt, float _x, float _y)
        {
            if (_rt == null) return false;
            Vector3 c = _rt.position, s = _rt.lossyScale;
            return Math.Abs(_x - c.x) * 2 * Camera.PixelsPerUnit <= Math.Abs(_rt.sizeDelta.x * s.x)
                && Math.Abs(_y - c.y) * 2 * Camera.PixelsPerUnit <= Math.Abs(_rt.sizeDelta.y * s.y);
        }

        private static bool TakesRaycasts(Transform _t)
        {
            bool underCanvas = false;
            for (Transform t = _t; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.blocksRaycasts) return false;
                Canvas c = t.GetComponent<Canvas>();
                if (c != null && c.enabled) underCanvas = true;
            }
            return underCanvas;
        }
    }
}
