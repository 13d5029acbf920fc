// Stand-in for Unity's UnityEngine.UI.Button: its onClick event calls the listeners added in code.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class Button : Selectable
    {
        [Serializable]
        public partial class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }
}
