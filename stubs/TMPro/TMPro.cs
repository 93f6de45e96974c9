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
        [NonSerialized] private DropdownEvent m_OnValueChanged;

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }

        public DropdownEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new DropdownEvent()); } set { m_OnValueChanged = value; } }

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

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }

        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); }

        public void AddOptions(List<string> options) { m_Options.AddRange(options.Select(o => new OptionData(o))); }

        public void RefreshShownValue() { }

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

        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value as TextMeshProUGUI; } }

        public SubmitEvent onEndEdit { get { return m_OnEndEdit ?? (m_OnEndEdit = new SubmitEvent()); } set { m_OnEndEdit = value; } }

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new OnChangeEvent()); } set { m_OnValueChanged = value; } }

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
