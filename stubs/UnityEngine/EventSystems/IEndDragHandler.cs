// Stand-in for UnityEngine.EventSystems.IEndDragHandler (Unity engine): the EventSystem would call OnEndDrag.
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
