// Stand-in for UnityEngine.Collider2D (Unity engine): a box at the transform's position (unit size unless a BoxCollider2D); OverlapPoint uses it, and misses on an inactive object or a disabled collider.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal virtual Vector2 boxSize
        {
            get { return Vector2.one; }
        }

        public Bounds bounds
        {
            get { return new Bounds(transform.position, boxSize); }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return isActiveAndEnabled && point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }
}
