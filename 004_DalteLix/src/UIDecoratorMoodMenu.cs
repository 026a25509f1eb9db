/*
 * A mood menu decorator that lets the player toggle up to MAX_TOGGLE ornament variants for the
 * last selected village zone. Select locks the camera and turns on that zone's framing and grid;
 * Deselect clears the ghost preview and turns them off. Carousel moves and tab switches preview
 * the current variant as a ghost. A Valid from a toggle item packs the toggled slots into ornament
 * flags and applies them to the zone.
 */
using System.Collections.Generic;
using System.Linq;
using fwp.screens;
using UnityEngine;

using DalteLix.UIComponent;

public class UIDecoratorMoodMenu : UiDecoratorMenuTabs {
	const int MAX_TOGGLE = 3; // Limite maximale d'ornements actifs

	protected override bool isVerbose() {
		return base.isVerbose() || Terbosity.Construction;
	}

	// ---

	public UIComponentControllerInput selectInput;
	public UIComponentControllerInput resetInput;

	[Header("UI components")]
	[SerializeField, Tooltip("UI.Text: nom de l'objet hovered par le cursor")]
	private UIComponentText selectionName;

	[SerializeField, ReadOnly]
	private int currCarousselItemIndex;

	// ---

	protected UICanvasMood ActiveMoodTab => ActiveTab as UICanvasMood;



	#region LIFECYCLE
	/// <summary>
	/// A fixed footer of close, reset and select, with no base prompts.
	/// </summary>
	protected override UIComponentControllerInput[] GetInputs() {
		return new UIComponentControllerInput[] {
										footer.close,
										resetInput,
										selectInput
										};
	}

	public override void Init() {
		AddChild(selectionName);
		base.Init();
	}

	public override void Select() {
		base.Select();

		refreshSelectionName();
		SendNotification("LockCamera");
		toggleZoneEditing(true);


	}

	public override void Deselect() {
		base.Deselect();
		TiniesConstructionManager.instance.ClearGhostPreviewOfZoneSelected();
		toggleZoneEditing(false);
	}

	/// <summary>
	/// Does nothing when no zone has been selected.
	/// </summary>
	private void toggleZoneEditing(bool active) {
		var lastSelected = TiniesConstructionManager
			.instance
			.zones_moods
			.LastSelected_zone;

		if (lastSelected == null)
			return;

		
		lastSelected.ToggleFraming(active);
		lastSelected.ToggleGrid(active);


	}

	#endregion 

	#region INPUTS
	/// <summary>
	/// Locked slots are refused. An untoggled slot turns on only while fewer than MAX_TOGGLE are
	/// on, so with 3 on a fourth is refused, but an on slot can still turn off. Returns true even
	/// when nothing toggled.
	/// </summary>
	protected override bool processButtonReleased(InputButtons button) {
		if (UIComponentControllerInputBar.IsButton(button, selectInput)) {

			int activeCount = ActiveMoodTab.caroussel.CountToggled;

			var slot = ActiveMoodTab.caroussel.GetCurrentSlot() as UIComponentCarousselItemToggle;

			if (slot.IsLocked()) {
				Debug.LogWarning("carrous.slot: locked", this);
				return false;
			}

			if (slot.IsToggled || activeCount < MAX_TOGGLE) {
				slot.Toggle();
			}

			return true;
		}
		return base.processButtonReleased(button);
	}
	#endregion

	#region CHILD NOTIFs
	protected override bool reactNotif(UIComponent sender, string eventName) {

		switch (eventName) {

			case "Valid":

				// Valid is handled only when it comes from a toggle item; otherwise it falls
				// through to the base.
				if (sender as UIComponentCarousselItemToggle) {
					VillageOrnement ornementFlags = BuildOrnamentFlagFromSelectedItems(ActiveMoodTab.caroussel);

					SignatureOrnament.logFlag(ornementFlags);


					TiniesConstructionManager.instance
						.zones_moods
						.LastSelected_zone
						.UpdateOrnamentVisual(ActiveMoodTab.signature.OrnementType, ornementFlags);

					refreshSelectionName();
					return true;
				}

				break;

			case "TAB_SWITCHING":
			case "CHILD_SELECTION":

				currCarousselItemIndex = ActiveMoodTab.caroussel.GetCurrentItemIndex();
				refreshSelectionName();

				TiniesConstructionManager.instance
				.zones_moods
					.LastSelected_zone
						.PreviewGhostOrnament(ActiveMoodTab.signature.OrnementType, currCarousselItemIndex);

				return true;

			case "DESELECTION":

				// Leaving the tab resets the carousel and removes the ghost preview.
				ActiveMoodTab.caroussel.ResetCaroussel();
				TiniesConstructionManager.instance.ClearGhostPreviewOfZoneSelected();

				return true;
		}
		return base.reactNotif(sender, eventName);
	}
	#endregion

	#region utils

	// world controller save/edit behavior
	private void refreshSelectionName() {


		// :: 1/ Display name
		string UId = ActiveMoodTab.signature.localization_uid;
		// Example: with two toggled, the label reads the localized name followed by "(2 / 3)".
		this.selectionName.text.text = TiniesLocalizationQuery.extractLocalization(UId);

		this.selectionName.text.text += " (" + ActiveMoodTab.caroussel.CountToggled + " / " + MAX_TOGGLE + ")";

	}

	/// <summary>
	/// Slot i maps to bit i+1, leaving bit 0 free. For example, slots 0 and 2 selected give 2 | 8 =
	/// 10.
	/// </summary>
	VillageOrnement BuildOrnamentFlagFromSelectedItems(UIComponentCaroussel caroussel) {
		var slots = caroussel.getContents();
		VillageOrnement selectedFlags = VillageOrnement.none;

		for (int i = 0; i < slots.Length; i++) {
			if (slots[i].selected) {

				// ::( shl -1 => to bypass 'VillageOrnement.none => 0'
				selectedFlags |= (VillageOrnement)(1 << (i + 1));
			}
		}

		return selectedFlags;
	}
	int[] BuildVariantArray(VillageOrnement flags) {
		var variants = new List<int>();
		for (int bit = 1; bit <= 31; bit++) {
			VillageOrnement flag = (VillageOrnement)(1 << bit);
			if ((flags & flag) != 0) {
				variants.Add(bit - 1);
			}
		}
		return variants.ToArray();
	}

	#endregion

}
