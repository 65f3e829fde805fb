// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): loads the scenes the host registered (PlayerHost.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            PlayerHost.LoadScene(sceneName, mode == LoadSceneMode.Single);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(PlayerHost.s_ActiveScene);
        }

        public static bool SetActiveScene(Scene scene)
        {
            // Only a non-empty name is required here; Unity also returns false for a scene that is
            // not loaded.
            if (!scene.IsValid())
            {
                return false;
            }
            PlayerHost.s_ActiveScene = scene.name;
            return true;
        }
    }
}
