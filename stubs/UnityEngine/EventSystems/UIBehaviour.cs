// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity engine): the base of the UI components.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}
