// Stand-in for UnityEngine.UI.Dropdown (Unity engine): options and value; as in Unity, a value set with no options is ignored.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        private int m_Value;

        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || options.Count == 0)
                {
                    return;
                }
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(m_Value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
        }

        public void AddOptions(List<OptionData> options)
        {
            // Nothing is refreshed after adding; Unity's AddOptions also updates the shown
            // caption.
            this.options.AddRange(options);
        }

        protected internal override void OnAfterClone()
        {
            onValueChanged = new DropdownEvent();
        }
    }
}
