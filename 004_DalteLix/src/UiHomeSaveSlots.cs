/*
 * Runs the save-slot picker overlay for both starting a new game and continuing. feedNewgame or
 * feedContinue sets the intent, refreshes every slot from SaveSlots, then appears and selects,
 * which focuses a default slot. Left-stick input moves focus across slots that canFocus accepts.
 * Validation either starts or resumes through the parent ScreenHomeMenu, or applies a pending
 * copy. The copy and delete buttons drive a mode held in slot_to_copy. Overwrites and deletes go
 * through a shared confirmation popup, and input is refused while confirmPopup is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;

/**
 * child overlay subscreen
 */

public class UiHomeSaveSlots : UIOverlaySubscreen {

    /// <summary>
    /// Chooses the default slot and whether empty slots may take focus.
    /// </summary>
    private enum Intent {
        newgame,
        resume
    }

    private const string luid_prompt_erase = "psave_rem_save";

    [Serializable]
    public struct Localization {
        [Localization(TiniesLanguages.SheetIdentity.ui)] public string title;
        [Localization(TiniesLanguages.SheetIdentity.ui)] public string slot_header;
    }

    [SerializeField] private Localization localization;
    [SerializeField] private TextMeshProUGUI txt_title;
    private Intent intent;
    /// <summary>
    /// Looked up again on each access with GetComponentInParent.
    /// </summary>
    private ScreenHomeMenu Home => GetComponentInParent<ScreenHomeMenu>();

    private UiConfirmationWindow confirmPopup;

    [SerializeField] private UiHomeSaveSlot[] slots;
    /// <summary>
    /// Currently focused slot, or null when nothing can be focused.
    /// </summary>
    private UiHomeSaveSlot slot_active;

    // input
    public UIComponentControllerInput input_copy, input_delete;
    /// <summary>
    /// Non-null means copy mode, holding the source slot.
    /// </summary>
    private UiHomeSaveSlot slot_to_copy;

    public void feedNewgame () {
        intent = Intent.newgame;
        feed();
    }
    public void feedContinue () {
        intent = Intent.resume;
        feed();
    }

    /// <summary>
    /// Callers set intent first, because canFocus and getDefaultSlot read it here. Any pending copy
    /// is dropped before the slots are reloaded.
    /// </summary>
    private void feed () {
        slot_to_copy = null;
        txt_title.SetText( TiniesLocalizationQuery.extractParsed(localization.title) );
        foreach ( UiHomeSaveSlot slot in slots ) {
            slot.setSlotActive(false);
            slot.setSlotDetail( SaveSlots.getSave(slot.SaveSlotIndex) );
            slot.setSlotLocalization(localization);
        }
        refreshSelectable();

        // The appear task is not awaited, so selection happens at once.
        Appear().Forget();
        Select();
    }

    public override void Select () {
        base.Select();
        focus( getDefaultSlot() );
    }

    public override void Deselect() {
        base.Deselect();
        focus( null );
    }

    /// <summary>
    /// confirmPopup stays set from openConfirm until the question is answered.
    /// </summary>
    public override bool CanInput() {
        if ( confirmPopup != null ) { return false; }
        return base.CanInput();
    }

    /// <summary>
    /// Adds the copy and delete inputs after the base ones.
    /// </summary>
    protected override UIComponentControllerInput[] GetInputs() {
        List<UIComponentControllerInput> res = new List<UIComponentControllerInput>();

        res.AddRange( base.GetInputs() );
        res.Add( input_copy );
        res.Add( input_delete );

        return res.ToArray();
    }

    /// <summary>
    /// Example for continue with LastSlot 2 and slot 2 empty: the first loop finds nothing, so the
    /// first selectable slot wins. It returns null only on the continue path, when no slot is
    /// selectable.
    /// </summary>
    private UiHomeSaveSlot getDefaultSlot () {
        //  - new game : empty slot >> unselectable >> any slot
        //  - continue : last played slot >> default could not have data
        if ( intent == Intent.newgame ) {
            foreach ( UiHomeSaveSlot slot in slots ) {
                if ( !SaveSlots.hasFile(slot.SaveSlotIndex) ) { return slot; }
            }
            return slots[0];
        } else {
            foreach ( UiHomeSaveSlot slot in slots ) {
                if ( slot.IsSelectable && slot.SaveSlotIndex == SaveSlots.LastSlot ) { return slot; }
            }
            foreach ( UiHomeSaveSlot slot in slots ) {
                if ( slot.IsSelectable ) { return slot; }
            }
        }

        return null;
    }
    private bool canFocus (UiHomeSaveSlot slot) {
        // when copying, cant focus self
        if ( slot_to_copy != null ) {
            return slot != slot_to_copy;
        }

        // when resuming, no empty files
        return intent == Intent.newgame || slot.IsSelectable;
    }
    private void refreshSelectable () {
        foreach ( UiHomeSaveSlot slot in slots ) {
            slot.setSlotSelectable(canFocus(slot));
        }
    }

    /// <summary>
    /// When focus leaves the copy source, its toCopy look is put back, since setSlotActive(false)
    /// cleared it.
    /// </summary>
    private void focus (UiHomeSaveSlot slot) {
        if ( slot_active != null ) {
            slot_active.setSlotActive(false);
            if ( slot_active == slot_to_copy ) {
                slot_active.setCopyOrigin();
            }
        }
        slot_active = slot;
        if ( slot_active != null ) {
            slot_active.setSlotActive(true);
        }
    }
    /// <summary>
    /// Keeps the current focus if it is still allowed, otherwise falls back to the default slot.
    /// </summary>
    private void refocus () {
        if ( slot_active != null && canFocus(slot_active) ) { return; }
        focus( getDefaultSlot() );
    }

    public override bool processInputHorizontal(InputJoystickSide joy, int direction){
        if ( !CanInput() ) { return false; }

        // Any nonzero left-stick direction is consumed, even when move finds no target.
        if ( joy == InputJoystickSide.LEFT && direction != 0 ) {
            move(direction);
            return true;
        }

        return base.processInputHorizontal(joy, direction);
    }

    private bool move (int direction) {
        // Starts at the neighbour of slot_active and steps by direction until the array ends,
        // skipping slots canFocus rejects. Example: four slots, active 1, direction +1, slot 2 is
        // the copy source, so it checks 2 and then lands on 3. With no active slot, IndexOf gives
        // -1, so +1 starts at slot 0.
        for( int i = Array.IndexOf(slots, slot_active) + direction ; i >= 0 && i < slots.Length ; i += direction ) {
            if ( canFocus(slots[i]) ) {
                focus(slots[i]);
                return true;
            }
        }
        return false;
    }

    protected override bool onInputValidation() {
        if ( slot_active == null ) { return false; }

        // when coying, validation applies
        if ( slot_to_copy != null ) {
            tryApplyCopy();
            return true;
        }

        // when neweing, validation start game
        if ( intent == Intent.newgame ) {
            // New game accepts any focused slot, filled or not.
            Home.pressNewGame( slot_active.SaveSlotIndex );
        } else {
            // same as default focus : check for continueable - should be redondant to canFocus
            if ( slot_active.IsSelectable ) { 
                Home.pressContinue( slot_active.SaveSlotIndex );
            }
        }

        return true;
    }

    /// <summary>
    /// In copy mode, closing cancels the copy instead of leaving the overlay.
    /// </summary>
    protected override bool onInputClose() {
        if ( slot_to_copy != null ) {
            cancelCopy();
            return true;
        }
        return base.onInputClose();
    }

    private void tryStartCopy () {
        // Only a slot with loaded details and a file can be a copy source.
        if ( slot_active == null || !slot_active.IsSelectable ) { return; }

        slot_to_copy = slot_active;
        slot_to_copy.setCopyOrigin();
        refreshSelectable();

        // If no other slot can take focus either way, focus stays on the source, which
        // tryApplyCopy then ignores.
        if ( !move(1) ) { move(-1); } // if cant focus right, focus left
    }
    private void tryApplyCopy () {
        if ( slot_active == null || slot_active == slot_to_copy ) { return ; }

        // Overwriting an existing file asks for confirmation first; an empty target is copied at
        // once.
        if ( SaveSlots.hasFile(slot_active.SaveSlotIndex) ) {
            openConfirm(applyCopy);
            return;
        }
        applyCopy();
    }
    private void applyCopy () {
        slot_active.applyCopy(slot_to_copy);
        cancelCopy();
    }
    /// <summary>
    /// The source's flag is cleared first so refreshSelectable and refocus see normal mode. The
    /// source then shows as active only if it still holds focus.
    /// </summary>
    private void cancelCopy() {
        UiHomeSaveSlot copy_origin = slot_to_copy;
        slot_to_copy = null;
        copy_origin.setSlotActive( copy_origin == slot_active );
        refreshSelectable();
        refocus();
    }

    private void tryDelete () {
        // Delete is ignored in copy mode and on empty slots.
        if ( slot_to_copy != null ) { return; }
        if ( slot_active == null || !SaveSlots.hasFile(slot_active.SaveSlotIndex) ) { return; }
        openConfirm(() => {
            slot_active.doDelete();
            refreshSelectable();
            refocus();
            // no data anymore on currently selected : home no more slot
            if ( slot_active == null ) {
                doClose();
            }
        });
    }

    /// <summary>
    /// Takes the home screen out of the selector queue while the popup is open and puts it back on
    /// any answer. The popup is cleared before onValid runs, so the callback already sees input
    /// allowed. The prompt text is the same for copy overwrites and deletes.
    /// </summary>
    private void openConfirm (Action onValid) {
        ScreenHomeMenu home = Home;
        TinySelector.instance.unqueueSelection(home);

        confirmPopup = CommonUiMgr.instance.newGameConfirmWindow;
        confirmPopup.SetPrompt( TiniesLocalizationQuery.extractParsed(luid_prompt_erase) );
        confirmPopup.OpenQuestion(
            (bool answer) => {
                confirmPopup.hide();
                confirmPopup = null;
                TinySelector.instance.queueSelection(home, true);

                if ( answer ) {
                    onValid();
                }
            }
        );
    }

    protected override bool processButtonReleased (InputButtons button) {
        if ( input_copy.matchInput(button) ) {
            // The copy button toggles: the first press picks the source, the second applies it to
            // the focused slot.
            if ( slot_to_copy == null ) { tryStartCopy(); } else { tryApplyCopy(); }
            return true;
        }

        if ( input_delete.matchInput(button) ) {
            tryDelete();
            return true;
        }
        return base.processButtonReleased(button);
    }
}
