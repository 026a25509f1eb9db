/*
 * Launches a minigame from an interaction and records a win in a TaveUnlockable blob. The launcher
 * hides itself while the game runs and reappears when it stops. After a win, or whenever the blob
 * is already won at materialize, it stays hidden unless it is replayable.
 */
using UnityEngine;
using selnelix.save;
using fwp.industries.facebook;
using UnityEngine.Serialization;
using Cysharp.Threading.Tasks;

public class MeldalinMinigameLauncher : MeldalinTouchable, iTiniesSavable, iSaveSignature, iTiniesFacebook
{
    [SerializeField] [FormerlySerializedAs("harvestGame")] MeldalinMinigame minigame;
    [SerializeField] bool replayable;

    #region save
    TaveUnlockable save => SaveBlob as TaveUnlockable;
    #endregion

    public override iTinyBlob createBlob() { return new TaveUnlockable(this); }
    public bool IsWon { get { return save.IsUnlock; } }

    #region reaction

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        // Only a blob that is not yet won keeps the launcher selectable here, even for a
        // replayable launcher.
        SetFindable(MinigameMustBeAvailable());
    }
    protected virtual bool MinigameMustBeAvailable()
    {
        if (IsWon) return false;
        return true;
    }
    #endregion

    #region interaction 
    /// INTERACTION ///
    public override void StartInteraction(BrainBase brain, string action)
    {
        // Handlers are subscribed on each launch and removed after the game stops.
        minigame.onGameStop += OnGameStop;
        minigame.onGameWon += OnGameWon;
        minigame.LaunchGame();
        SetFindable(false);
    }

    void OnGameStop() 
    {
        SetFindable(true);
        // The removal is deferred to PreLateUpdate rather than done inside the stop callback
        // itself.
        OnGameStopAsync();
    }

    async UniTaskVoid OnGameStopAsync()
    {
        await UniTask.Yield(PlayerLoopTiming.PreLateUpdate);
        minigame.onGameStop -= OnGameStop;
        minigame.onGameWon -= OnGameWon;
    }
    protected virtual void OnGameWon()
    {
        save.Set(true);
        if (!replayable)
        {
            // OnGameStop sets findable back to true, so this call alone keeps a non-replayable
            // launcher hidden only if it runs after that stop handler.
            SetFindable(false);
        }
    }
    #endregion
}
