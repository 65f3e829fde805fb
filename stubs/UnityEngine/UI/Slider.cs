// Stand-in for UnityEngine.UI.Slider (Unity engine): value kept within minValue..maxValue, onValueChanged raised when it changes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// Fields here; Unity re-clamps value when they change.
        /// </summary>
        public float minValue = 0f;
        public float maxValue = 1f;
        private float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == v)
                {
                    return;
                }
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        protected internal override void OnAfterClone()
        {
            onValueChanged = new SliderEvent();
        }
    }
}
