// Stand-in for UnityEngine.EventSystems.BaseEventData (Unity engine): the data of a UI event.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// The event system is dropped here; Unity keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
