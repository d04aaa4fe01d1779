// Stand-in for the engine's UI kit: graphics keep what is set and draw nothing; setting
// Toggle.isOn, Slider.value and InputField.text fires onValueChanged; a ToggleGroup keeps one
// toggle on unless it allows switching off; Selectable.interactable is what blocks a press; a
// VerticalLayoutGroup stacks its children.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        private CanvasRenderer _canvasRenderer;

        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public virtual Material material
        {
            get => m_Material;
            set => m_Material = value;
        }

        public virtual bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }

        public CanvasRenderer canvasRenderer => _canvasRenderer ?? (_canvasRenderer = GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>());

        /// <summary>
        /// In this stub the alpha is set at once, and duration and ignoreTimeScale are ignored.
        /// Unity fades over the duration instead.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public float alphaHitTestMinimumThreshold;
    }

    public class RawImage : MaskableGraphic
    {
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value;
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get => m_Group;
            set => m_Group = value;
        }

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_Group != null && m_Group.isActiveAndEnabled && !value && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this)) value = true;
                if (value == m_IsOn) return;
                m_IsOn = value;
                if (value && m_Group != null && m_Group.isActiveAndEnabled) m_Group.SwitchOthersOff(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        private IEnumerable<Toggle> Toggles(Toggle except) =>
            Object.FindObjectsOfType<Toggle>().Where(t => t.group == this && t != except);

        internal bool AnyOtherOn(Toggle toggle) => Toggles(toggle).Any(t => t.isOn);

        internal void SwitchOthersOff(Toggle toggle)
        {
            bool allow = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle t in Toggles(toggle).ToList()) t.isOn = false;
            allowSwitchOff = allow;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_Value;
        public float minValue;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();

        public virtual float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        public virtual void SetValueWithoutNotify(float input) => m_Value = Mathf.Clamp(input, minValue, maxValue);
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (value == m_Text) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public float verticalNormalizedPosition = 1f;

        /// <summary>
        /// These drag handlers are empty in this stub, so dragging never moves content or
        /// verticalNormalizedPosition. Unity's ScrollRect scrolls its content on drag.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset(0, 0, 0, 0);
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    /// <summary>
    /// Stacks its active children down from its top edge (centred between the side paddings) and
    /// fits its height to them, keeping its top edge, as with a ContentSizeFitter. The stand-in
    /// lays out at the end of every frame and in Canvas.ForceUpdateCanvases, inner groups first.
    /// </summary>
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal static void LayoutAll()
        {
            foreach (GameObject root in EngineLoop.Roots) Layout(root.transform);
        }

        private static void Layout(Transform t)
        {
            foreach (Transform child in t.children.Where(c => c.gameObject.activeSelf).ToList()) Layout(child);
            var group = t.GetComponent<VerticalLayoutGroup>();
            if (group == null || !group.isActiveAndEnabled) return;
            var rect = (RectTransform)t;
            var items = t.children.Where(c => c.gameObject.activeSelf).Cast<RectTransform>().ToList();
            float height = group.padding.top + group.padding.bottom + items.Sum(c => c.sizeDelta.y) + group.spacing * Math.Max(0, items.Count - 1);
            rect.localPosition += new Vector3(0, (rect.sizeDelta.y - height) / 2, 0);
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
            float top = height / 2 - group.padding.top;
            foreach (RectTransform item in items)
            {
                item.localPosition = new Vector3((group.padding.left - group.padding.right) / 2f, top - item.sizeDelta.y / 2, item.localPosition.z);
                top -= item.sizeDelta.y + group.spacing;
            }
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public int constraintCount = 2;
    }
}
