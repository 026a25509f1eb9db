using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A snapshot of what the running game costs: frame, frame time, screen, scenes loaded and live
/// brains. Taken when made, and again on refresh.
/// </summary>
public class BenchmarkView
{
    private string snapshot;

    public BenchmarkView()
    {
        refresh();
    }

    public void refresh()
    {
        snapshot = "frame " + Time.frameCount
            + "\ndt " + Time.unscaledDeltaTime + " (x" + Time.timeScale + ")"
            + "\nscreen " + Screen.width + "x" + Screen.height
            + "\nscenes x" + SceneManager.sceneCount
            + "\nbrains x" + Object.FindObjectsByType<BrainBase>(FindObjectsSortMode.None).Length;
    }

    public string stringify() => snapshot;
}
