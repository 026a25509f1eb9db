using UnityEngine;

/// <summary>
/// Village minigame played as a QTE sequence: a succeeded QTE wins the game once GameWon holds
/// (else the game goes on), a failed one stops it.
/// </summary>
public abstract class OisterMinigameVillageQte : OisterMinigameVillage
{
    [SerializeField]
    SequentialQTE sequentialQte;

    public SequentialQTE GetSequentialQTEController() => sequentialQte;

    protected virtual void LaunchQTE()
    {
        sequentialQte.Launch();
    }

    protected virtual void OnQteSuccess()
    {
        if (!GameWon())
        {
            OnGameContinue();
            return;
        }
        OnGameWin();
        OnGameStop();
    }

    protected virtual void OnQteFail()
    {
        OnGameStop();
    }
}
