// Stand-in for the UnityEngine.Animations namespace (Unity engine): src names it in a using only.
namespace UnityEngine.Animations
{
    internal static class AnimationsNamespace
    {
    }
}
