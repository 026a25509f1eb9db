/*
 * The main village view, driven by a camera cursor: each camera move looks up the unlocked mood
 * zone and the buildable under the cursor. The FocusedBuildable setter resizes the cursor, locks
 * the remove and customise prompts, and refreshes the top name and footer, so every focus change
 * goes through it. GetInputs builds the footer from the current focus or hovered zone. Button and
 * D-pad presses become notifications such as Teleport, ModifyItem, MoodMenu or ConstructionMenu,
 * except removal, which is handled here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

using UnityEngine.Diagnostics;

using static OisterBuilding;
using DalteLix.UIComponent;


public class UIDecoratorMainMenu : UIOverlaySubscreen, IUIDecoratorUpdatable {
	protected override bool isVerbose() {
		return base.isVerbose() || Terbosity.IsToggled(TerbositySection.construction);
	}

	[SerializeField]
	public UIComponentText topName;
	public ConstructionCursor cursor;
	

	[Header("inputs.specifics")]
	[SerializeField]
	private Inputs inputs;


	[Header("runtime")]

	[SerializeField, ReadOnly, Tooltip("current hovered zone by cursor")]
	private VillageZoneMood hoveredMood;
	public bool IsHoveringMood => hoveredMood;

	[SerializeField, ReadOnly]
	private OisterBuildable _focusedBuildable;
	public BoundingBoxBounds BuildableBox => FocusedBuildable?.getDecoratorCursorBox();
	public OisterBuildable FocusedBuildable {
		get {
			return _focusedBuildable;
		}
		// Ignores a repeated value. Otherwise it fits the cursor to the new bounds or resets it,
		// and locks remove and customise unless the buildable allows them; both stay locked with
		// no focus.
		private set {
			if(this._focusedBuildable == value)
				return;

			this._focusedBuildable = value;

			if(this._focusedBuildable != null) {
				cursor.SetSizeAndPositionToBBox(_focusedBuildable.getBbox());
			} else {
				cursor.ResetToDefaultSize();
			}

			inputs.input_remove.SetLocked(_focusedBuildable ? !_focusedBuildable.IsRemovable() : true);
			inputs.input_custom.SetLocked(_focusedBuildable ? !_focusedBuildable.IsCustomizable() : true);

			refreshTopName();
			footerRefresh();
		}
	}

	public override void Select() {
		base.Select();
		SendNotification("UnlockCamera");
	}

	/// <summary>
	/// Hides the hovered zone's grid and forgets the zone, so the grid is not left showing after
	/// leaving this menu.
	/// </summary>
	public override void Deselect() {
		base.Deselect();
		
		if (this.hoveredMood != null) {
			this.hoveredMood.ToggleGrid(false);
			this.hoveredMood = null;
		}

	}

	#region LIvecycle


	/// <summary>
	/// Build is added whenever it is assigned. With a focus, teleport needs a placed-spawn point;
	/// non-buildings get remove, and buildings get customise only when village colouring is
	/// unlocked and the building has colours. With no focus, mood needs the mood save flag and a
	/// hovered zone.
	/// </summary>
	protected override UIComponentControllerInput[] GetInputs() {
		List<UIComponentControllerInput> list_inputs = new List<UIComponentControllerInput>();

		list_inputs.AddRange(base.GetInputs());

		// :: construction mde
		if (inputs.input_build != null)
			list_inputs.Add(inputs.input_build);

		// :: buidable focus
		if(FocusedBuildable != null) {

			if (FocusedBuildable.onPlacedSpawn != null)
				list_inputs.Add(inputs.input_teleport);

			if (!FocusedBuildable.Is(MetaType.building)) {
				list_inputs.Add(inputs.input_remove);

			} else if(GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageColoring)) {
				if ((FocusedBuildable as OisterBuilding).BuildingSignature.HasColors) {
					list_inputs.Add(inputs.input_custom);
				}
			}
		// :: mood
		} else {
			if (SaveViewEvents.IsMoodUnlocked && IsHoveringMood)
				list_inputs.Add(inputs.input_mood);
		}

		return list_inputs.ToArray();
	}

	/// <summary>
	/// Customise starts locked until a focus enables it.
	/// </summary>
	public override void Init() {
		AddChild(topName);
		AddChild(cursor);
		
		base.Init();

		inputs.input_custom.SetLocked(true);
		refreshTopName();
	}

	/// <summary>
	/// Appearing resets focus and zone; the mood prompt is hidden while the mood feature is locked.
	/// </summary>
	public override void AppearInstantly() {
		base.AppearInstantly();

		FocusedBuildable = null;

		if (!GlobalVillageFeatures.Instance.featsVillage.isUnlock(GameplayFeatureVillage.villageMood))
			inputs.input_mood.DisappearInstantly();

		ClearZone();
	}

	public void ClearZone() {
		this.hoveredMood = null;

		refreshTopName();
		footerRefresh();
	}
	/// <summary>
	/// Only one zone shows its grid at a time: the old grid is turned off before the new one is
	/// turned on.
	/// </summary>
	public void SetZone(VillageZoneMood vZone) {

		if (this.hoveredMood == vZone)
			return;

		if(this.hoveredMood != null) {
			this.hoveredMood.ToggleGrid(false);
		}


		this.hoveredMood = vZone;

		if(this.hoveredMood != null) {
			this.hoveredMood.ToggleGrid(true);
		}

		refreshTopName();
		footerRefresh();
	}


	/// <summary>
	/// A focused buildable's name takes priority over the zone name, and the label hides when there
	/// is neither. The zone name is a localization key resolved here.
	/// </summary>
	private void refreshTopName() {

		if(FocusedBuildable != null) {
			this.topName.SetContent(FocusedBuildable.UiName);
			this.topName.AppearInstantly();
			return;
		}

		if(this.hoveredMood != null) {
			string localizationName = this.hoveredMood.UiName;
			this.topName.text.text = TiniesLocalizationQuery.extractLocalization(localizationName);
			this.topName.AppearInstantly();
			return;
		}

		this.topName.DisappearInstantly();
	}
	#endregion

	#region CAMERA EVENTS
	public void OnCameraPositionUpdated(Vector2 cursorPosition) {
		SetZone(TiniesConstructionManager.instance.zones_moods.getUnlockedZoneAtPosition(cursorPosition));
		refreshCameraFocusBuildable(cursorPosition);
	}

	/// <summary>
	/// Focus is sticky: a found buildable stays focused until the cursor leaves its decorator
	/// bounds, even over another buildable. The cursor then follows that box or the raw position.
	/// </summary>
	private void refreshCameraFocusBuildable(Vector2 cursorPosition) {
		if(FocusedBuildable == null) {
			var found = getBuildableAt(cursorPosition);
			if (found != null) {
				FocusedBuildable = found;
			}
		} else {

			if(!FocusedBuildable.DoDecoratorOverlap(cursorPosition)) {
				FocusedBuildable = null;
			}
		}

		if (FocusedBuildable != null) {
			cursor.SetSizeAndPositionToBBox(BuildableBox);
		} else {
			cursor.SetPosition(cursorPosition);
		}
	}

	/// <summary>
	/// Returns the first buildable in the group whose decorator contains the point, skipping null
	/// entries.
	/// </summary>
	private OisterBuildable getBuildableAt(Vector2 position) {
		var all = TinyFacebook.getGroup<OisterBuildable>();
		if (all.Count <= 0) {
			return null;
		}

		// :: detect overlaping
		foreach (OisterBuildable build in all) {
			if (build == null)
				continue;
			if(build.DoDecoratorOverlap(position)) {
				return build;
			}
		}

		return null;
	}
	#endregion

	#region COMMANDS

	/// <summary>
	/// Only constructed buildables are removed; afterwards focus is cleared and customise is
	/// locked.
	/// </summary>
	private void DeleteFocusedBuildable() {
		if (FocusedBuildable == null)
			return;

		if (!FocusedBuildable.signature.IsConstructed)
			return;

		FocusedBuildable?.Unplace();

		FocusedBuildable = null;
		cursor.ResetToDefaultSize();

		inputs.input_custom.SetLocked(true);
	}
	#endregion

	#region INPUTS

	//triggered on DPAD action group !
	public override bool processDpad(InputDPad dpad, bool status) {
		if (!CanInput()) return false;

		// Only presses are handled here; releases go to the base.
		if (status) {
			if (SaveViewEvents.IsMoodUnlocked && UIComponentControllerInputBar.IsButton(dpad, inputs.input_mood)) {
				SendNotification("MoodMenu");
				return true;
			}
			if(UIComponentControllerInputBar.IsButton(dpad, inputs.input_build)) {
				SendNotification("ConstructionMenu");
				return true;
			}
		}

		return base.processDpad(dpad, status);
	}


	protected override string GetCloseEvent() {
		return "Close";
	}
	/// <summary>
	/// Checks teleport, then customise, then remove; the first match consumes the release.
	/// </summary>
	protected override bool processButtonReleased(InputButtons button) {

		if (UIComponentControllerInputBar.IsButton(button, inputs.input_teleport)) {
			SendNotification("Teleport");
			return true;
		}

		if (UIComponentControllerInputBar.IsButton(button, inputs.input_custom)) {
			SendNotification("ModifyItem");
			return true;
		}

		if (UIComponentControllerInputBar.IsButton(button, inputs.input_remove)) {
			DeleteFocusedBuildable();
			return true;
		}

		return base.processButtonReleased(button);
	}
	#endregion

	#region INSPECTOR

	[Serializable]
	public struct Inputs {
		public UIComponentControllerInput input_nav_horiz;		// : to be set on subscreens themselves !
		public UIComponentControllerInput input_build;			// : to be set on subscreens themselves
		public UIComponentControllerInput input_mood;
		public UIComponentControllerInput input_remove;
		public UIComponentControllerInput input_custom;
		public UIComponentControllerInput input_teleport;
	}
	#endregion
}
