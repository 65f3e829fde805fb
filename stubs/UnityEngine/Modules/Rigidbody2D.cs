// Stand-in for UnityEngine.Rigidbody2D (Unity engine): keeps velocity and forces (mass 1); nothing is simulated.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public Vector2 force;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force;
            }
            else
            {
                this.force += force;
            }
        }

        public void Sleep()
        {
            velocity = Vector2.zero;
            force = Vector2.zero;
        }
    }
}
