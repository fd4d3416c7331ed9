// Stand-in for the TextMeshPro package (TMPro): text, input field and dropdown components with the
// events their values raise. Nothing is drawn; the host reads their values.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        private string value = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        /// <summary>Setting the text raises onValueChanged when it changes, as in the package.</summary>
        public string text
        {
            get => value;
            set
            {
                string next = value ?? "";
                if (next == this.value) return;
                this.value = next;
                onValueChanged.Invoke(next);
            }
        }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable] public class OptionData { public string text; public OptionData(string _text) => text = _text; }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        private int current;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        /// <summary>Clamped to the options; a change raises onValueChanged.</summary>
        public int value
        {
            get => current;
            set
            {
                int next = Math.Max(0, Math.Min(value, options.Count - 1));
                if (next == current) return;
                current = next;
                onValueChanged.Invoke(current);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            current = 0;
        }

        public void AddOptions(List<string> _options) => options.AddRange(_options.Select(_o => new OptionData(_o)));
    }
}
