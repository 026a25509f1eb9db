using UnityEngine.SceneManagement;

public partial class OverlayBenchmark
{
    /// <summary>
    /// Shows or hides the roots of the loaded layer scenes named with that key ("forest_02_bg").
    /// </summary>
    private void toggleRoots(string key, bool value)
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            var scene = SceneManager.GetSceneAt(i);
            if (!scene.name.EndsWith(key)) continue;
            foreach (var root in scene.GetRootGameObjects()) root.SetActive(value);
        }
    }
}
