/// <summary>
/// Place of the world where a tiny saves the game.
/// </summary>
public class OisterCheckpoint : OisterTouchable
{
    public override void StartInteraction(BrainBase brain, string action)
    {
        base.StartInteraction(brain, action);
        SaveMgr.saveCheckpoint(this, action);
    }
}
