/*
 * Lets the player pick one buildable of a single meta category from a carousel, preview it as a
 * ghost on a preset slot, and place it. Select clears the slot and refills the carousel from the
 * construction manager's list. Each carousel CHILD_SELECTION starts an async load, and
 * FocusBuilder ghosts the loaded result onto the slot chosen by solveAvailableSlot. The place
 * input runs execPlacing on the mediator, which waits for construction before closing or reloading
 * the tab. _loadRequest is a generation counter shared by Deselect and the load callbacks, so a
 * late load never takes focus. Subclasses supply the meta and the slot rules.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class UICanvasConstruction : UIOverlaySubscreen {
	/// <summary>
	/// Null when the overlay is of some other type.
	/// </summary>
	public OverlayDecorator ODecorator => Overlay as OverlayDecorator;

	[Header("UI Components")]
	public UIComponentCaroussel itemsCaroussel;
	public DalteLix.UIComponent.UIComponentText itemName;
	public DalteLix.UIComponent.UIComponentText unlockedItemsCounter;

	/// <summary>
	/// Holds the carousel entries in the same order, so a carousel index maps directly to an entry
	/// here; it is refilled on every Select.
	/// </summary>
	private List<SignatureBuildable> _unlocked = new List<SignatureBuildable>();


	/// <summary>
	/// Incremented on each carousel load and on Deselect. A load callback compares its captured
	/// value with this one to tell whether it is stale.
	/// </summary>
	private int _loadRequest = 0;
	/// <summary>
	/// Signature of the latest load request. A stale callback leaves its object focused when the
	/// object's signature matches this one.
	/// </summary>
	private SignatureEncyclopedia _loadingSign;

	[Header("inputs.specifics")]
	public UIComponentControllerInput input_place;
	public UIComponentControllerInput input_change_carr;
	public UIComponentControllerInput input_change_slots;

	protected override bool isVerbose() {
		return base.isVerbose() || Terbosity.IsToggled(TerbositySection.construction);
	}

	/// <summary>
	/// Chooses which buildables, library book and slot presets this tab works with.
	/// </summary>
	protected abstract MetaType GetMeta();
	/// <summary>
	/// When false, IsActiveSlotFree ignores whether the slot is filled, and the vertical stick
	/// leaves slot choice to the base class.
	/// </summary>
	protected abstract bool CanChangeSlot();
	public bool IsMeta(MetaType meta) {
		return GetMeta() == meta;
	}

	[ReadOnly, SerializeField]
	private OisterBuildable buildable_current;
	public OisterBuildable ActiveBuildable => buildable_current;

	public bool HasActiveSelection => buildable_current != null;

	private ConstructionPresetPosition slot_current;

	/// <summary>
	/// True when a slot is selected and either slots are fixed or the selected slot is not filled.
	/// For example, a movable-slot tab on a filled slot gives false, which hides the place prompt
	/// and makes PlaceSelection return false.
	/// </summary>
	private bool IsActiveSlotFree {
		get {
			if (slot_current == null)
				return false;

			if (!CanChangeSlot())
				return true;

			if (slot_current.IsFilled)
				return false;

			return true;
		}
	}

	/// <summary>
	/// Every child reports to this subscreen, so carousel notifications reach reactNotif here
	/// rather than the outer mediator.
	/// </summary>
	public override void SetMediator(DalteLix.UIComponent.IUIComponentMediator mediator) {
		base.SetMediator(mediator);
		foreach (var child in Children) {
			child.SetMediator(this);
		}
	}

	public abstract bool IsFeatureUnlocked();

	/// <summary>
	/// The carousel joins the children before base.Init runs, and its mediator is then pointed at
	/// this subscreen.
	/// </summary>
	public override void Init() {
		AddChild(itemsCaroussel);
		base.Init();
		itemsCaroussel.SetMediator(this);
	}

	#region DATAS

	/// <summary>
	/// Replaces _unlocked with the manager's buildable list for this meta. With no manager the list
	/// stays empty and only warnings are logged.
	/// </summary>
	private void FetchUnlockedBuildables() {
		var meta = GetMeta();
		this._unlocked.Clear();

		if (TiniesConstructionManager.instance == null) {
			Debug.LogWarning("can't : no construction manager presence ?");
		} else {
			var available = TiniesConstructionManager.instance.GetAvailablesToBeBuilt(meta);
			this._unlocked.AddRange(available);
		}

		if (this._unlocked.Count <= 0) {
			Debug.LogWarning("can't : <b>nothing unlocked</b> to populate carr");
		}
	}

	#endregion


	#region INPUTS

	protected override UIComponentControllerInput[] GetInputs() {
		List<UIComponentControllerInput> inputs = new List<UIComponentControllerInput>(base.GetInputs());

		if (IsActiveSlotFree)
			inputs.Add(input_place);

		inputs.Add(input_change_carr);

		if (CanChangeSlot())
			inputs.Add(input_change_slots);

		return inputs.ToArray();
	}
	#endregion

	#region LIFECYCLE
	/// <summary>
	/// Drops the previous slot before rebuilding the carousel, so a fresh selection starts with no
	/// ghosted slot.
	/// </summary>
	public override void Select() {
		selectSlot(null);
		InitializeItemCaroussel();
		base.Select();
	}

	/// <summary>
	/// Creates one enabled, white-tinted item per unlocked buildable. An empty list shows a
	/// placeholder name.
	/// </summary>
	private void InitializeItemCaroussel() {
		FetchUnlockedBuildables();
		solveUnlockCount();

		CarousselItemContent[] contents = new CarousselItemContent[_unlocked.Count];

		for (int i = 0; i < contents.Length; i++) {
			var sign = _unlocked[i];
			contents[i] = new CarousselItemContent(sign.ui.getDefaultIcon(), Color.white, Color.white, true);
		}

		itemsCaroussel.SetContent(contents);

		if (contents.Length == 0) {
			this.itemName.SetContent("---");
		}

		this.itemName.AppearInstantly();
		this.itemsCaroussel.AppearInstantly();
	}

	/// <summary>
	/// Shows the count of unlocked signatures against the total in this meta's library book. For
	/// example, 3 of 8 reads "3/8". Skipped when the counter is missing or inactive.
	/// </summary>
	private void solveUnlockCount() {
		if (this.unlockedItemsCounter != null && this.unlockedItemsCounter.gameObject.activeSelf) {
			var meta = GetMeta();
			var book = GuardianData.Library.getBookByMeta(meta);
			if (book == null) {
				Debug.LogError("no book meta ? of type : " + meta);
				return;
			}

			var signatures = book.getSignatures();
			if(signatures == null) {
				Debug.LogError("signatures[] null from book of meta ?");
				return;
			}

			this.unlockedItemsCounter.SetContent($"{_unlocked.Count}/{signatures.Length}");
		}
	}

	/// <summary>
	/// Bumping _loadRequest makes any load still in flight stale before focus and slot are
	/// released.
	/// </summary>
	public override void Deselect() {
		base.Deselect();

		_loadRequest++;
		_loadingSign = null;

		UnfocusBuilder();
		clearSlot();
	}
	private void clearSlot() {
		if (this.slot_current != null) {
			slot_current.clear();
			slot_current = null;
		}
	}

	/// <summary>
	/// Clears the old slot only when the slot actually changes. The new slot is ghosted with the
	/// current buildable unless that buildable is mid-construction, and then the camera lock is
	/// requested.
	/// </summary>
	protected void selectSlot(ConstructionPresetPosition preset) {
		if (this.slot_current != preset) {
			clearSlot();
		}

		this.slot_current = preset;

		if (this.slot_current != null) {
			// merlie ghosting..
			if (buildable_current != null && !this.buildable_current.IsConstructionBusy) {
				this.slot_current.ghostTo(buildable_current);

			}
			lockCameraOnBuildable();
		}
		footerRefresh();
	}

	private void lockCameraOnBuildable() {
		base.SendNotification("LockCameraOnBuildable");
	}

	#endregion

	#region SELECTION LOAD + GHOSTING
	/// <summary>
	/// Runs from a load callback. A busy buildable gets no slot. Otherwise a missing slot hides the
	/// buildable and a found slot ghosts it there. A missing slot is logged as an error only for
	/// fixed-slot tabs.
	/// </summary>
	private void FocusBuilder(OisterBuildable ob) {

		if (ob != null && ob != this.buildable_current) {
			UnfocusBuilder();
		}
		this.buildable_current = ob;

		if (buildable_current != null) {
			this.itemName.SetContent(this.buildable_current.signature.ui.DisplayNameLocalized);
			if (buildable_current.IsConstructionBusy) {
				selectSlot(null);

			} else {

				var slot = solveAvailableSlot();
				if (slot == null) {
					if (!CanChangeSlot()) {
						Debug.LogError("no preset slot for building : " + this.buildable_current);
					}
					buildable_current.setStateHidden();
					selectSlot(null);
				} else {
					buildable_current.setStateGhosting(true);
					selectSlot(slot);
				}
			}
		}
		footerRefresh();
	}

	/// <summary>
	/// Keeps the current slot, and asks the presets for the first slot of this meta only when none
	/// is set.
	/// </summary>
	protected virtual ConstructionPresetPosition solveAvailableSlot() {
		if (slot_current == null) {
			slot_current = TiniesConstructionManager.instance.presets.getFirst(GetMeta());
		}

		return slot_current;
	}
	/// <summary>
	/// direction comes from the vertical stick; the presets return the next available slot relative
	/// to the current one.
	/// </summary>
	protected virtual ConstructionPresetPosition solveNextSlot(int direction) {
		return TiniesConstructionManager.instance.presets.getNextAvailable(GetMeta(), direction, slot_current);
	}

	/// <summary>
	/// Buildables under construction are left as they are; any other buildable is unfocused before
	/// the reference is cleared.
	/// </summary>
	private void UnfocusBuilder() {

		if (buildable_current == null)
			return;

		if (!this.buildable_current.IsConstructionBusy) {
			buildable_current.Unfocus();
		}

		this.buildable_current = null;
	}
	#endregion

	#region UI DISPLAY
	protected void UpdateItemDisplay(OisterBuildable buildable) {
		if (buildable == null) {
			Debug.LogWarning("construction: can't update UI, item param is null (no selection ?)", this);
			return;
		}
		this.itemName.SetContent(buildable.signature.ui.DisplayNameLocalized);
	}

	#endregion

	#region PLACING
	/// <summary>
	/// Returns true only when the placement coroutine was started: a selection exists, it is not
	/// busy, and the slot is free. The coroutine runs on the mediator rather than on this
	/// subscreen.
	/// </summary>
	public bool PlaceSelection() {

		if (buildable_current == null) {
			Debug.LogError("can't : place null ghost, no active selection");
			return false;
		}
		if (buildable_current.IsConstructionBusy) {
			return false;
		}


		if (!IsActiveSlotFree) {
			return false;
		}
		GetMediator().StartCoroutine(execPlacing(buildable_current));
		return true;
	}

	/// <summary>
	/// Places the buildable in the slot, starts construction, checks dependencies, and hides the
	/// overlay until construction and the appear animation finish. It stops if the overlay has
	/// closed by then. Once hints clear, a building closes the overlay and anything else reloads
	/// the tab behind a short input lock.
	/// </summary>
	private IEnumerator execPlacing(OisterBuildable oBuildable) {
		if (oBuildable == null) {
			Debug.LogError("no building focused to place ?");
			yield break;
		}

		if (slot_current == null) {
			Debug.LogError("no slot focused to place ?");
			yield break;
		}

		slot_current.placeTo(oBuildable);

		oBuildable.setConstructing();

		TiniesConstructionManager.instance?.checkBuildingDeps(oBuildable);

		this.SendNotification("HideAndLock");

		yield return new WaitUntil(() => oBuildable.IsStateConstructed);

		yield return oBuildable.execWaitVisibleAnim(true);



		ODecorator.alignActiveMerlieToBuilder(oBuildable);

		if (!this.Overlay.isOpened()) {
			yield break;
		}

		yield return new WaitUntil(() => !CommonUiMgr.instance.hints.AnyHintVisible);

		if (oBuildable.IsBuilding) {
			SendNotification("Close");
			yield break;
		}

		// Clearing the reference first keeps Deselect from unfocusing the buildable that was just
		// placed.
		this.buildable_current = null;
		this.Deselect();
		this.Select();
		
		SendNotification("ShowAndUnlock");

		ODecorator.SetNoInputTime(.3f);
	}

	private IEnumerator execWaitConstructed(OisterBuildable building) {

		if (building.IsStateConstructed) {
			Debug.LogWarning(building?.ToString() + "\talready constructed ?", building);
			yield break;
		}


		this.SendNotification("HideAndLock");
		var time = Time.time;
		float previousDt = 0;
		while (!building.IsStateConstructed) {
			float dt = Time.time - time;
			if (((int)previousDt) != ((int)dt)) {
				Debug.Log(" ... " + dt, this);
			}
			previousDt = dt;
			yield return null;
		}

		yield return null;
	}

	#endregion

	#region UNPLACING
	/// <summary>
	/// Expects an active selection. Reverts it, shows the place prompt, and hides and disables the
	/// carousel.
	/// </summary>
	public void UnplaceBuildable() {
		buildable_current.Unplace();

		input_place.SetLocked(false);

		this.input_place.AppearInstantly();

		this.itemsCaroussel.Disable();
		this.itemsCaroussel.DisappearInstantly();
	}
	#endregion 

	#region INPUTS

	/// <summary>
	/// Input is refused until a loaded buildable is focused.
	/// </summary>
	public override bool CanInput() {
		if (!HasActiveSelection)
			return false;
		return base.CanInput();
	}

	/// <summary>
	/// The place button is checked only when a footer bar exists, and its result tells the caller
	/// whether the release was handled.
	/// </summary>
	protected override bool processButtonReleased(InputButtons button) {

		if(this.footer.bar != null && UIComponentControllerInputBar.IsButton(button, input_place)) {
			return PlaceSelection();
		}

		return base.processButtonReleased(button);
	}

	public override bool processInputHorizontal(InputJoystickSide joy, int direction) {

		if (joy == InputJoystickSide.LEFT) {
			if (direction == 1) {
				itemsCaroussel.MoveNext(1);
			} else if (direction == -1) {
				itemsCaroussel.MovePrev(-1);
			} else {
				return false;
			}

			return true;

		}

		return base.processInputHorizontal(joy, direction);
	}

	/// <summary>
	/// If the presets return the same slot, the input falls through to the base class.
	/// </summary>
	public override bool processInputVertical(InputJoystickSide joy, int direction) {
		if (joy == InputJoystickSide.LEFT && CanChangeSlot()) {
			var slot = solveNextSlot(direction);
			if (slot != this.slot_current) {
				selectSlot(slot);
				return true;
			}
		}
		return base.processInputVertical(joy, direction);
	}
	#endregion

	#region CHILD NOTIFICATIONS

	protected override bool reactNotif(DalteLix.UIComponent.UIComponent sender, string eventName) {

		if (sender == itemsCaroussel) {
			if (eventName == "CHILD_SELECTION") {
				reactCarrousselItemChange();
				return true;
			}
		}

		return base.reactNotif(sender, eventName);
	}

	/// <summary>
	/// Example: picking index 2 with three unlocked buildables loads _unlocked[2] under a new
	/// request number. If the player moves on first, the callback sees a newer number and unfocuses
	/// the loaded object unless it is current, busy, or matches the latest signature.
	/// </summary>
	private void reactCarrousselItemChange() {
		if (itemsCaroussel.IsEmpty())
			return;

		UnfocusBuilder();

		var index = itemsCaroussel.GetCurrentItemIndex();
		if(index >= _unlocked.Count) {
			Debug.LogError("notif.CHILD_SELECTION: /! not enought unlocked buildables for carroussel");
			Debug.LogError(" > selected index #" + index + " | unlocked items x" + _unlocked.Count);
			return;
		}

		var sign = _unlocked[index];
		var request = ++_loadRequest;
		this._loadingSign = sign;


		StartCoroutine(OisterBuildable.execLoad(sign.Identity, (o) => {
			if (o == null) {
				return;
			}

			if (request != _loadRequest) {
				if (o != buildable_current && !o.IsConstructionBusy && o.signature != _loadingSign) {
					o.Unfocus();
				}
				return;
			}

			FocusBuilder(o);
			UpdateItemDisplay(o);
		}));
	}


	#endregion
}
