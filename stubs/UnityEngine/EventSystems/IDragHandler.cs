// Stand-in for UnityEngine.EventSystems.IDragHandler (Unity engine): the EventSystem would call OnDrag.
namespace UnityEngine.EventSystems
{
    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
