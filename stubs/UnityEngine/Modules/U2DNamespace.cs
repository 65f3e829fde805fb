// Stand-in for the UnityEngine.U2D namespace (Unity engine): src names it in a using only.
namespace UnityEngine.U2D
{
    internal static class U2DNamespace
    {
    }
}
