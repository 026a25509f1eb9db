using System;

/// <summary>
/// A game played on the spot. Once launched it runs until it stops, won or not: those who listen
/// are told it stopped, then that it was won.
/// </summary>
public class MeldalinMinigame : TiniesObject
{
    public event Action onGameStop;
    public event Action onGameWon;

    public bool IsPlaying { get; private set; }

    public void LaunchGame()
    {
        IsPlaying = true;
    }

    public void StopGame(bool won)
    {
        if (!IsPlaying) return;
        IsPlaying = false;
        onGameStop?.Invoke();
        if (won) onGameWon?.Invoke();
    }
}
