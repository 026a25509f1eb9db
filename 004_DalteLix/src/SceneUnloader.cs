using UnityEngine;
using UnityEngine.SceneManagement;

namespace fwp.scenes
{
    /// <summary>
    /// Unloads a loaded scene; nothing when it is not loaded.
    /// </summary>
    public static class SceneUnloader
    {
        public static AsyncOperation unloadScene(string name)
        {
            return SceneManager.GetSceneByName(name).isLoaded ? SceneManager.UnloadSceneAsync(name) : null;
        }
    }
}
