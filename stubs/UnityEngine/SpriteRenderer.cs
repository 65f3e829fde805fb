// Stand-in for UnityEngine.SpriteRenderer (Unity engine): keeps its sprite, colour and flip.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }
}
