// Stand-in for UnityEngine.CanvasGroup (Unity engine): keeps alpha and its raycast flags.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }
}
