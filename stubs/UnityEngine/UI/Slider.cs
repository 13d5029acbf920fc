// Stand-in for Unity's UnityEngine.UI.Slider: holds a value kept between 0 and maxValue and raises onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class Slider : Selectable
    {
        [Serializable]
        public partial class SliderEvent : UnityEvent<float>
        {
        }

        private float m_MaxValue = 1f;
        private float m_Value;

        public SliderEvent onValueChanged = new SliderEvent();

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            // The floor is fixed at 0 in this stub; Unity clamps to minValue, rounding under
            // wholeNumbers.
            float clamped = Mathf.Clamp(input, 0f, m_MaxValue);
            if (m_Value == clamped)
            {
                return;
            }
            m_Value = clamped;
            onValueChanged.Invoke(clamped);
        }
    }
}
