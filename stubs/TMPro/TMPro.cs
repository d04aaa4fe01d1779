// Stand-in for the TextMesh Pro text kit: texts keep exactly what is set; the dropdown keeps
// its options and fires onValueChanged when its value is set.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";

        public virtual string text
        {
            get => m_text;
            set => m_text = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private int m_Value;
        public List<string> options = new List<string>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>True once Show opened the list.</summary>
        public bool expanded;

        public int value
        {
            get => m_Value;
            set
            {
                value = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (value == m_Value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }

        public void AddOptions(List<string> options) => this.options.AddRange(options);

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
        }

        public void Show() => expanded = true;
    }
}
