// Stand-in for UnityEngine.PolygonCollider2D (Unity engine): no points; bounds are the unit box.
namespace UnityEngine
{
    public class PolygonCollider2D : Collider2D
    {
    }
}
