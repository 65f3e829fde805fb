// Stand-in for UnityEngine.TextAsset (Unity engine): a text file's contents.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Text = text;
        }

        public string text
        {
            get { return m_Text; }
        }
    }
}
