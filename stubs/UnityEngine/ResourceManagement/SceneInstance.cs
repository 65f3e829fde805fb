// Stand-in for UnityEngine.ResourceManagement.ResourceProviders.SceneInstance (Addressables): the scene a LoadSceneAsync loaded.
using UnityEngine.SceneManagement;

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance
    {
        public Scene Scene;
    }
}
