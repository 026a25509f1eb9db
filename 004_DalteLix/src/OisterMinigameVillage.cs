using System;

/// <summary>
/// Minigame of a village care: the care gives it its cooldown and launches it, and hears when it
/// is launched, won or stopped.
/// </summary>
public abstract class OisterMinigameVillage : OisterBase
{
    public Action onGameLaunch;
    public Action onGameWon;
    public Action onGameStop;

    protected float resetTime;

    public virtual void InitializeMiniGame(float resetTime)
    {
        this.resetTime = resetTime;
    }

    public virtual void ReinitializeAnimation()
    {
    }

    public void LaunchGame()
    {
        onGameLaunch?.Invoke();
    }
}
