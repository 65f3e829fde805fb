// Stand-in for UnityEngine.EventSystems.IPointerExitHandler (Unity engine): the EventSystem would call OnPointerExit.
namespace UnityEngine.EventSystems
{
    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
