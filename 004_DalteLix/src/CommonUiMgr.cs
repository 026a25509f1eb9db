using System;
using DalteLix.Singleton;
using UnityEngine;

/// <summary>
/// The UI shared by every screen of the game: the confirmation window, the save mark.
/// </summary>
public class CommonUiMgr : SingletonMono<CommonUiMgr>
{
    public UiConfirmationWindow newGameConfirmWindow;
    public UiSaveFeedback saveFeedback;
    public UiDiscoveryFeedback discoveryFeedback;
    public UiHintCardboards hints;

    /// <summary>
    /// Raised by onReevalUi: what the UI shows is to be worked out again.
    /// </summary>
    public event Action reevaluated;

    /// <summary>
    /// Back on the main menu: no question left open, no save mark.
    /// </summary>
    public void onMainMenu()
    {
        if (newGameConfirmWindow != null)
        {
            newGameConfirmWindow.hide();
        }
        if (saveFeedback != null)
        {
            saveFeedback.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The game changed (a building was built…): the UI that depends on it works itself out again.
    /// </summary>
    public void onReevalUi()
    {
        reevaluated?.Invoke();
    }
}
