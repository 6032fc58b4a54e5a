// Stand-in for Unity's uGUI package (UnityEngine.UI): the components' state and events only; nothing is drawn or laid out.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        // A placeholder sprite has no pixel size, so the rect keeps its size.
        public void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get; set; } = 14;
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        Graphic m_TargetGraphic;
        public bool interactable { get; set; } = true;

        // The Graphic on this object, as the editor sets it when the component is added.
        public Graphic targetGraphic
        {
            get => m_TargetGraphic != null ? m_TargetGraphic : m_TargetGraphic = GetComponent<Graphic>();
            set => m_TargetGraphic = value;
        }

        public Image image
        {
            get => m_TargetGraphic != null ? m_TargetGraphic as Image : (Image)(m_TargetGraphic = GetComponent<Image>());
            set => m_TargetGraphic = value;
        }

        // interactable, and no enabled CanvasGroup above (up to one that ignores its parents) forbids it.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float m_Value, m_MinValue, m_MaxValue = 1f;
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public virtual float value { get => m_Value; set => Set(value); }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        // Clamped to [minValue, maxValue]; onValueChanged fires when it changes.
        protected virtual void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
    }

    public class Outline : Shadow { }

    // Children keep the positions they are given: there are no sizes to lay out.
    public abstract class LayoutGroup : UIBehaviour
    {
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    public class HorizontalLayoutGroup : LayoutGroup { }
}
