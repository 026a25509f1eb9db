using System;
using UnityEngine;

/// <summary>
/// Minigame of a village care: the care gives it its cooldown and launches it, and hears when it
/// is launched, won or stopped. The player's merlie plays it from playerStartActPos.
/// </summary>
public abstract class OisterMinigameVillage : OisterBase
{
    public Action onGameLaunch;
    public Action onGameWon;
    public Action onGameStop;

    [SerializeField]
    protected Transform playerStartActPos;
    [SerializeField]
    MerliesSpawnerTool merliesController;

    protected float resetTime;

    protected MerliesSpawnerTool MerliesController => merliesController;

    public virtual void InitializeMiniGame(float resetTime)
    {
        this.resetTime = resetTime;
    }

    public virtual void ReinitializeAnimation()
    {
    }

    public void LaunchGame()
    {
        OnGameLaunch();
    }

    protected virtual void OnGameLaunch()
    {
        onGameLaunch?.Invoke();
    }

    protected abstract bool GameWon();

    /// <summary>
    /// A step done, the game goes on.
    /// </summary>
    protected virtual void OnGameContinue()
    {
    }

    protected virtual void OnGameWin()
    {
        onGameWon?.Invoke();
    }

    protected virtual void OnGameStop()
    {
        onGameStop?.Invoke();
    }
}
