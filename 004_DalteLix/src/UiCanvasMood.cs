/*
 * A mood tab for one ornament signature. On Select it builds one carousel item per VillageOrnement
 * name except the first. Each item takes its icon and background colour from the signature, its
 * unlock state from the global ornament features, and its selected state from the zone's current
 * flags for this ornament type. The left stick steps through the carousel.
 */
using System;
using System.Linq;
using fwp.screens;
using UnityEngine;

public class UICanvasMood : UIOverlaySubscreen {
	protected override bool isVerbose() {
		return base.isVerbose() || Terbosity.Construction;
	}


	[Header("UI Components")]
	public UIComponentCaroussel caroussel;
	public UIComponentControllerInput resetInput;
	public SignatureOrnament signature;



	protected override UIComponentControllerInput[] GetInputs() {
		return new UIComponentControllerInput[] {
				footer.close,
				resetInput,
				footer.valid
			};
	}

	public override void Init() {
		AddChild(caroussel);
		base.Init();
		caroussel.SetMediator(this);
	}

	public override void Select() {
		base.Select();
		InitializeItemCaroussel();
	}


	private void InitializeItemCaroussel() {
		if (TiniesConstructionManager.instance == null) {
			Debug.LogError("can't init caroussel if constructor manager is null");
			return;
		}

		var zone = TiniesConstructionManager.instance.zones_moods.LastSelected_zone;

		VillageOrnement srclist = VillageOrnement.none;


		// A zone with no ornament data starts with nothing selected.
		if (zone.Ornements != null) {
			srclist = zone.Ornements.get(this.signature.OrnementType);
		}


		// :extracts single flags from eache item content found in flags
		// this supposes that VillageOrnement is incremented by i+1 eachtime she is defined (aka : 1 << track ) with a first none => 0
		var names = Enum.GetNames(typeof(VillageOrnement));
		// One item fewer than the enum names, because the first name is skipped.
		CarousselItemContent[] contents = new CarousselItemContent[names.Length - 1];


		for (int i = 0; i < contents.Length; i++) {
			// :: 1 << i + 1 : start count at 1 !
			VillageOrnement flag = (VillageOrnement)(1 << (i + 1));

			// :: use features to fech idenity0
			var markedUnlock = GlobalVillageFeatures.Instance.ornements.isUnlock(flag);

			// :: src list iteration by flag
			var selected = srclist.HasFlag(flag);

			// Item i matches flag bit i+1; item 0 is bit 1 (value 2), the same mapping the mood
			// menu uses when packing selections.
			contents[i] = new CarousselItemContent(signature.getIconForVariant(i), Color.white, signature.getUIBgColorForVariant(i), markedUnlock);
			contents[i].selected = selected;
			contents[i].debug = "item#" + flag.ToString();

		}
		caroussel.SetContent(contents);
	}


	public override bool processInputHorizontal(InputJoystickSide joy, int direction) {

		// Only the left stick is handled, and it returns true for any direction, zero included.
		if (joy == InputJoystickSide.LEFT) {
			if (direction == 1) {
				caroussel.MoveNext(1);
			} if (direction == -1) {
				caroussel.MovePrev(-1);
			}
			return true;
		}

		return false;
	}
}
