// Stand-in for Unity's UnityEngine.UI.InputField: holds its text and raises onValueChanged when code changes it; there is no keyboard, so editing never starts or ends by itself.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class InputField : Selectable
    {
        [Serializable]
        public partial class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public partial class SubmitEvent : UnityEvent<string>
        {
        }

        private string m_Text = string.Empty;

        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_Text == v)
                {
                    return;
                }
                m_Text = v;
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// Focus would open the keyboard; there is none here.
        /// </summary>
        public void ActivateInputField()
        {
        }
    }
}
