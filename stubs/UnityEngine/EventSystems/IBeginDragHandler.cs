// Stand-in for UnityEngine.EventSystems.IBeginDragHandler (Unity engine): the EventSystem would call OnBeginDrag.
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}
