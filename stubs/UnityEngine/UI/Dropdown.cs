// Stand-in for Unity's UnityEngine.UI.Dropdown: holds its options and the chosen index, raising onValueChanged when the index changes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class Dropdown : Selectable
    {
        [Serializable]
        public partial class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        [Serializable]
        public partial class DropdownEvent : UnityEvent<int>
        {
        }

        private List<OptionData> m_Options = new List<OptionData>();
        private int m_Value;

        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value ?? new List<OptionData>(); }
        }

        /// <summary>
        /// Kept within the options (0 when there are none).
        /// </summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                // Nothing shown is refreshed here, unlike Unity, where setting the value also
                // updates the caption to the chosen option.
                int v = Mathf.Clamp(value, 0, Math.Max(0, m_Options.Count - 1));
                if (m_Value == v)
                {
                    return;
                }
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            m_Options.AddRange(options);
        }
    }
}
