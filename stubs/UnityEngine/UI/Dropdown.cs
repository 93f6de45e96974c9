// Stands in for UnityEngine.UI.Dropdown: keeps its options and value and raises onValueChanged when the value changes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData(string text) { this.text = text; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        /// <summary>
        /// Not serialized here, unlike Unity's Dropdown, so listeners saved with a scene are lost
        /// and only those added in code run.
        /// </summary>
        [NonSerialized] private DropdownEvent m_OnValueChanged;

        public List<OptionData> options { get { return m_Options; } }

        public DropdownEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new DropdownEvent()); } }

        public int value
        {
            get { return m_Value; }
            set
            {
                int v = Mathf.Clamp(value, 0, Math.Max(m_Options.Count - 1, 0));
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        public void AddOptions(List<string> options) { m_Options.AddRange(options.Select(o => new OptionData(o))); }

        public override string DescribeState()
        {
            return "dropdown " + m_Value + " of [" + string.Join(", ", m_Options.Select(o => o.text)) + "]" + (IsInteractable() ? "" : ", not interactable");
        }
    }
}
