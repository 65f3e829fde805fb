// Stand-in for UnityEngine.EventSystems.IPointerClickHandler (Unity engine): the EventSystem would call OnPointerClick.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
