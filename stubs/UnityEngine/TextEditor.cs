// Stand-in for UnityEngine.TextEditor (Unity engine): Copy puts the selected text on the clipboard.
namespace UnityEngine
{
    public class TextEditor
    {
        public string text = "";
        bool m_Selected;

        public void SelectAll()
        {
            m_Selected = true;
        }

        public void Copy()
        {
            if (m_Selected)
            {
                GUIUtility.systemCopyBuffer = text;
            }
        }
    }
}
