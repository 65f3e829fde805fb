// Stand-in for UnityEngine.Resources (Unity engine): UnloadUnusedAssets does nothing here.
namespace UnityEngine
{
    public static class Resources
    {
        public static void UnloadUnusedAssets()
        {
        }
    }
}
