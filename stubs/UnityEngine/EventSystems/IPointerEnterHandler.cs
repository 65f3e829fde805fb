// Stand-in for UnityEngine.EventSystems.IPointerEnterHandler (Unity engine): the EventSystem would call OnPointerEnter.
namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }
}
