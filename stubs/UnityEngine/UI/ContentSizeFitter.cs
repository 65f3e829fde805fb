// Stand-in for UnityEngine.UI.ContentSizeFitter (Unity engine): there is no layout to fit.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ContentSizeFitter : UIBehaviour
    {
        public void SetLayoutVertical()
        {
        }
    }
}
