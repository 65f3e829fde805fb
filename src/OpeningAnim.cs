/*
 * When AnimFinish is called, loads the main scene through Addressables, and makes it the active
 * scene once loading succeeds.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

public class OpeningAnim : MonoBehaviour
{
    public void AnimFinish()
    {
        // Single mode replaces the open scenes; the true flag activates the scene on load, with
        // priority 100.
        var handle = Addressables.LoadSceneAsync("Assets/Scenes/Main.unity", LoadSceneMode.Single, true, 100);
        handle.Completed += LoadMainSceneFinish;
    }

    private void LoadMainSceneFinish(AsyncOperationHandle<SceneInstance> handle)
    {
        // A failed load is ignored, with nothing logged.
        if (handle.Status == AsyncOperationStatus.Succeeded)
        {
            var scene = handle.Result.Scene;
            Framework.Log.Info("主场景加载完毕，进入游戏");
            SceneManager.SetActiveScene(scene);
        }
    }
}
