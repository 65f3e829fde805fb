// Stand-in for UnityEngine.ForceMode2D (Unity engine): how AddForce applies.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }
}
