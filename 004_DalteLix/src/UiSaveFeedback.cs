using UnityEngine;

/// <summary>
/// The mark shown while the game saves.
/// </summary>
public class UiSaveFeedback : MonoBehaviour
{
    private float timer;

    /// <summary>
    /// Shows the mark for that many seconds (unscaled); a call while shown restarts the time.
    /// </summary>
    public void call(float seconds)
    {
        timer = seconds;
        gameObject.SetActive(true);
    }

    private void Update()
    {
        if (timer <= 0f)
        {
            return;
        }
        timer -= Time.unscaledDeltaTime;
        if (timer <= 0f)
        {
            gameObject.SetActive(false);
        }
    }
}
