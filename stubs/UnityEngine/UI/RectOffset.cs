// Stand-in for UnityEngine.RectOffset (Unity engine): the padding of a layout group.
namespace UnityEngine
{
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }
}
