// Stand-in for UnityEngine.Renderer (Unity engine): keeps its material, sorting and enabled flag; draws nothing.
namespace UnityEngine
{
    /// <summary>
    /// On the first read with none set, material makes a new one; OnAfterClone swaps in a copy that
    /// keeps the name and colour.
    /// </summary>
    public class Renderer : Component
    {
        Material m_Material;

        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        public Material material
        {
            get
            {
                if ((object)m_Material == null)
                {
                    m_Material = new Material();
                }
                return m_Material;
            }
            set { m_Material = value; }
        }

        protected internal override void OnAfterClone()
        {
            if ((object)m_Material != null)
            {
                m_Material = new Material { name = m_Material.name, color = m_Material.color };
            }
        }
    }
}
