// Stand-in for UnityEngine.UI.Text (Unity engine): keeps the text and how it is set.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text = "";
        public TextAnchor alignment;
        public int fontSize = 14;
        public Font font;
    }
}
