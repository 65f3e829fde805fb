// Stand-in for UnityEngine.Font (Unity engine): a named font with no glyphs.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
