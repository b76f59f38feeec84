// Stands in for Unity's UI: Canvas, CanvasGroup, RectTransform and UnityEngine.UI (texts, images, buttons, toggles, input fields, sliders); state and events, nothing drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] private int m_SortingOrder;

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
    }

    // Its rect is sizeDelta around the pivot at its centre.
    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Rect rect { get { return new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y); } }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    // Measures text as if each character were half the font size wide and each line 1.2 font sizes high, wrapping at the rect's width.
    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_FontSize = 14;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }

        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in m_Text.Split('\n')) longest = Math.Max(longest, line.Length);
                return longest * m_FontSize * 0.5f;
            }
        }

        public float preferredHeight
        {
            get
            {
                float width = rectTransform == null ? 0 : rectTransform.rect.width;
                int lines = 0;
                foreach (string line in m_Text.Split('\n'))
                    lines += width > 0 ? Math.Max(1, (int)Math.Ceiling(line.Length * m_FontSize * 0.5f / width)) : 1;
                return lines * m_FontSize * 1.2f;
            }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private SpriteState m_SpriteState;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }

        /// <summary>
        /// Does nothing here; in Unity, Select makes this the EventSystem's selected object.
        /// </summary>
        public virtual void Select() { }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    // isOn fires onValueChanged only on a change; in a group, turning one on turns the others off first.
    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.Unregister(this);
                m_Group = value;
                if (m_Group != null) m_Group.Register(this);
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null)
                {
                    m_Group.Register(this);
                    // Switching off the only toggle that is on in a group turns it straight back
                    // on and still fires onValueChanged(true). There is no allowSwitchOff, so this
                    // acts as Unity does with it left false. Unlike Unity, neither the group nor
                    // the toggle has to be active for this to happen.
                    if (m_IsOn || !m_Group.AnyTogglesOn())
                    {
                        m_IsOn = true;
                        m_Group.NotifyToggleOn(this);
                    }
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        private void OnEnable() { if (m_Group != null) m_Group.Register(this); }
        private void OnDisable() { if (m_Group != null) m_Group.Unregister(this); }
    }

    public class ToggleGroup : MonoBehaviour
    {
        [NonSerialized] private readonly List<Toggle> toggles = new List<Toggle>();

        public IEnumerable<Toggle> ActiveToggles() { return toggles.FindAll(t => t.isOn); }

        internal bool AnyTogglesOn() { return toggles.Exists(t => t.isOn); }
        internal void Register(Toggle _toggle) { if (!toggles.Contains(_toggle)) toggles.Add(_toggle); }
        internal void Unregister(Toggle _toggle) { toggles.Remove(_toggle); }

        internal void NotifyToggleOn(Toggle _toggle)
        {
            foreach (Toggle t in toggles.ToArray()) if (t != _toggle) t.isOn = false;
        }
    }

    // Setting text fires onValueChanged only on a change; typed characters come from the host through text.
    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Does nothing here; in Unity it gives the field focus for typing.
        /// </summary>
        public void ActivateInputField() { }
    }

    // value is kept between minValue and maxValue and fires onValueChanged only on a change.
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        /// <summary>
        /// Changing minValue or maxValue leaves value as it is here, while Unity clamps value again
        /// into the new range.
        /// </summary>
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_Value == v) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }
}
