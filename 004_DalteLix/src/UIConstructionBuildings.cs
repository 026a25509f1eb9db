/*
 * 
 * 
 * UICanvasConstruction child for building's type construction
 * 
 * 
 */

using static OisterBuilding;

using UnityEngine;
using DalteLix.UIComponent;
using fwp.screens;

/// <summary>
/// Each building has its own preset slot, looked up from its signature identity, so input never
/// changes the slot.
/// </summary>
public class UIConstructionBuildings : UICanvasConstruction {
	protected override MetaType GetMeta() {
		return MetaType.building;
	}

	public OisterBuilding ActiveBuilding => ActiveBuildable as OisterBuilding;
	protected override bool CanChangeSlot() {
		return false;
	}
	public override bool IsFeatureUnlocked() {
		return true;
	}

	/// <summary>
	/// Returns null with no manager or no active building; FocusBuilder then logs an error and
	/// hides the buildable.
	/// </summary>
	protected override ConstructionPresetPosition solveAvailableSlot() {
		if(TiniesConstructionManager.instance != null && ActiveBuilding != null) {
			return TiniesConstructionManager.instance.presets.getBuildingPreset(ActiveBuilding.BuildingSignature.Identity);
		}
		return null;
	}

	protected override bool reactNotif(UIComponent sender, string eventName) {
		if(base.reactNotif(sender, eventName)) {
			return true;
		}

		return false;
	}

}
