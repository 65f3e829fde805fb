// Stand-in for UnityEngine.UI.Toggle (Unity engine): isOn raises onValueChanged when it changes, SetIsOnWithoutNotify does not.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            m_IsOn = value;
        }

        protected internal override void OnAfterClone()
        {
            onValueChanged = new ToggleEvent();
        }
    }
}
