// Stands in for UnityEngine.EventSystems: an EventSystem always exists, and the pointer is never over UI.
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

        public bool IsPointerOverGameObject() { return false; }
    }
}
