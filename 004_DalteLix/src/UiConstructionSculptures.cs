/*
 * 
 * 
 * UICanvasConstruction child for sculptures
 * 
 * 
 */
public class UiConstructionSculptures : UICanvasConstruction {
	protected override MetaType GetMeta() {
		// Lists sculptures from the construction manager and presets.
		return MetaType.sculpture;
	}


	protected override bool CanChangeSlot() {
		// Sculpture slots move with the vertical stick, and a filled slot blocks placing.
		return true;
	}
	public override bool IsFeatureUnlocked() {
		// Follows the village sculptures feature.
		return GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageSculptures);
	}
}
