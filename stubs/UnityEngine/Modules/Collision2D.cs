// Stand-in for UnityEngine.Collision2D (Unity engine): the object hit; a test makes one and calls OnCollisionEnter2D as the physics would.
namespace UnityEngine
{
    public class Collision2D
    {
        public GameObject gameObject;
    }
}
