/// <summary>
/// Miome object that belongs to the village. Once linked in the village it is in village care
/// (onVillageCare).
/// </summary>
public class TiniesVillageObject : TiniesMiomeObject
{
    /// <summary>
    /// The village care feature is unlocked in the save.
    /// </summary>
    public bool IsVillageCarePresent => GlobalVillageFeatures.Instance != null
        && GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageCare);

    protected override void onMiomeLinked()
    {
        base.onMiomeLinked();
        onVillageCare();
    }

    protected virtual void onVillageCare()
    {
    }
}
