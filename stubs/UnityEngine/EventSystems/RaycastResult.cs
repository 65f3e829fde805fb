// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity engine): the object a UI raycast hit.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
