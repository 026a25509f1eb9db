/*
 * 
 * 
 * UICanvasConstruction child for flowers
 * 
 * 
 */
public class UiConstructionFlowers : UICanvasConstruction {
	protected override MetaType GetMeta() {
		// Lists flowers from the construction manager and presets.
		return MetaType.flower;
	}

	protected override bool CanChangeSlot() {
		// Flower slots move with the vertical stick, and a filled slot blocks placing.
		return true;
	}

	public override bool IsFeatureUnlocked() {
		// Follows the village flowers feature.
		return GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageFlowers);
	}
}
