using UnityEngine;
using UnityEngine.SceneManagement;

namespace fwp.scenes
{
    /// <summary>
    /// Loads a scene beside the ones loaded.
    /// </summary>
    public static class SceneLoader
    {
        public static AsyncOperation loadScene(string name) => SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
    }
}
