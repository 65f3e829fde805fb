// Stand-in for UnityEngine.UI.ScrollRect (Unity engine): keeps its content and scroll settings; nothing scrolls by itself.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        /// <summary>
        /// Only stored; Unity scrolls when set.
        /// </summary>
        public float verticalNormalizedPosition;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        protected internal override void OnAfterClone()
        {
            onValueChanged = new ScrollRectEvent();
        }
    }
}
