// Stand-in for UnityEngine.UI.Button (Unity engine): a click is onClick.Invoke().
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        protected internal override void OnAfterClone()
        {
            onClick = new ButtonClickedEvent();
        }
    }
}
