// Stand-in for UnityEngine.AnimatorClipInfo (Unity engine): the clip an Animator plays.
namespace UnityEngine
{
    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }
}
