// Stands in for TextMesh Pro: TMP_Text and its UGUI and world kinds, TMP_Dropdown and TMP_InputField keep text, options and value and raise their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = "";

        public float fontSize = 36f;

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }

        public float alpha
        {
            get { return color.a; }
            set { color = new Color(color.r, color.g, color.b, value); }
        }

        public void SetText(string sourceText) { text = sourceText; }

        public override string DescribeState() { return "\"" + m_text + "\""; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
        public Renderer renderer { get { return GetComponent<Renderer>() ?? gameObject.AddComponent<MeshRenderer>(); } }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData() { }

            public OptionData(string text) { m_Text = text; }

            public string text { get { return m_Text; } set { m_Text = value; } }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private TextMeshProUGUI m_CaptionText;
        [NonSerialized] private DropdownEvent m_OnValueChanged;

        public List<OptionData> options { get { return m_Options; } }

        public TMP_Text captionText { get { return m_CaptionText; } }

        public DropdownEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new DropdownEvent()); } }

        public int value
        {
            get { return m_Value; }
            set
            {
                int v = Mathf.Clamp(value, 0, Math.Max(m_Options.Count - 1, 0));
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        /// <summary>
        /// Unlike TextMesh Pro, which refreshes the caption after adding options, both AddOptions
        /// overloads here leave the caption as it was until RefreshShownValue runs or the value
        /// changes.
        /// </summary>
        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); }

        public void AddOptions(List<string> options) { m_Options.AddRange(options.Select(o => new OptionData(o))); }

        /// <summary>Shows the selected option's text in the caption.</summary>
        public void RefreshShownValue()
        {
            if (m_CaptionText != null) m_CaptionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : "";
        }

        /// <summary>
        /// Does nothing here; TextMesh Pro's Hide closes the dropdown's open option list.
        /// </summary>
        public void Hide() { }

        public override string DescribeState()
        {
            return "dropdown " + m_Value + " of [" + string.Join(", ", m_Options.Select(o => o.text)) + "]" + (IsInteractable() ? "" : ", not interactable");
        }
    }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private TextMeshProUGUI m_Placeholder;
        [NonSerialized] private SubmitEvent m_OnEndEdit;
        [NonSerialized] private OnChangeEvent m_OnValueChanged;

        public Graphic placeholder { get { return m_Placeholder; } }

        public SubmitEvent onEndEdit { get { return m_OnEndEdit ?? (m_OnEndEdit = new SubmitEvent()); } }

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new OnChangeEvent()); } }

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (value == m_Text) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }

        public override string DescribeState() { return "input \"" + m_Text + "\"" + (IsInteractable() ? "" : ", not interactable"); }
    }
}
