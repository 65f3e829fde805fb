// Stand-in for UnityEngine.Texture2D (Unity engine): a picture's size; no pixels.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
