// Stand-in for UnityEngine.AnimationClip (Unity engine): a named clip with no curves.
namespace UnityEngine
{
    public class AnimationClip : Motion
    {
    }
}
