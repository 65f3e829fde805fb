// Stand-in for UnityEngine.BoxCollider2D (Unity engine): a box collider of a set size.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 boxSize
        {
            get { return size; }
        }
    }
}
