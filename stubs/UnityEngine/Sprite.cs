// Stand-in for UnityEngine.Sprite (Unity engine): a picture asset; blank here.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture;
    }
}
