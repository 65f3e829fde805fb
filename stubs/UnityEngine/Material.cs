// Stand-in for UnityEngine.Material (Unity engine): keeps its colour.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
    }
}
