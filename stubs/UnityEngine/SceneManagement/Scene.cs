// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a loaded scene, by name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string m_Name;

        internal Scene(string name)
        {
            m_Name = name;
        }

        public string name
        {
            get { return m_Name; }
        }

        public bool IsValid()
        {
            // Validity rests on the name here; Unity checks a handle.
            return !string.IsNullOrEmpty(m_Name);
        }
    }
}
