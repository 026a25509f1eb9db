/*
 * Shows one save slot on the home menu. Its index comes from the GameObject name, its counters
 * from a save's encyclopedia, and its look (selected, copy source, dimmed) from animator booleans
 * and canvas group alpha. The parent list fills it through setSlotDetail, setSlotLocalization and
 * the state setters. doDelete and applyCopy change storage through SaveSlots first, and refresh
 * the counters only when that call returns true.
 */
using System;
using DalteLix.UIComponent;
using TMPro;
using UnityEngine;

/**
 * it extends component in case of interaction (select/valid/delete/copy)
 */
public class UiHomeSaveSlot : UIComponent {
    /// <summary>
    /// Takes the number after the last underscore of the object name and makes it zero-based, so a
    /// name ending in "_3" gives 2. A name without a numeric suffix makes int.Parse throw.
    /// </summary>
    public int SaveSlotIndex {
        get {
            string[] split = name.Split("_");
            return int.Parse(split[split.Length - 1]) - 1;
        }
    }

    /// <summary>
    /// One-based number shown in the header text.
    /// </summary>
    public int SlotIndex => SaveSlotIndex + 1;

    /// <summary>
    /// Needs both loaded details from the latest setSlotDetail call and a file on disk for this
    /// index.
    /// </summary>
    public bool IsSelectable
        => has_details
        && SaveSlots.hasFile(SaveSlotIndex);

    [SerializeField] private Animator animator;
    [SerializeField] private CanvasGroup group;
    [SerializeField] private TextMeshProUGUI txt_header;
    [SerializeField] private TextMeshProUGUI txt_merlies_count, txt_artifacts_count;

    private const string txt_empty = "-";
    private const float alpha_unselectable = 0.75f;

    public enum State {
        normal,
        active,
        toCopy
    }

    private bool has_details;

    public void setSlotActive(bool active) {
        setSlotState(active ? State.active : State.normal);
    }

    public void setSlotSelectable(bool selectable) {
        group.alpha = selectable ? 1f: alpha_unselectable;
    }

    public void setCopyOrigin() {
        setSlotState(State.toCopy);
    }

    /// <summary>
    /// active sets only "selected"; toCopy sets both bools; normal clears both. That is why leaving
    /// the copy source with setSlotActive(false) also drops its copied look.
    /// </summary>
    private void setSlotState(State state){
        switch (state) {
            case State.active:
                animator.SetBool("selected", true);
                animator.SetBool("copied", false);
                break;
            case State.toCopy:
                animator.SetBool("selected", true);
                animator.SetBool("copied", true);
                break;
            default:
                animator.SetBool("selected", false);
                animator.SetBool("copied", false);
                break;
        }
    }

    public void setSlotDetail (TiniesSaveDispatcher save) {
        // A null save, or one without spawn details, leaves has_details false, so both counters
        // show "-".
        has_details = save != null && save.HasSpawnDeets;
        Encyclopedia enc = has_details ? save.getCoupleInstance<Encyclopedia>() : null;

        txt_merlies_count.text    = enc != null ? enc.Count(MetaType.tiny).ToString() : txt_empty;
        txt_artifacts_count.text  = enc != null ? enc.Count(MetaType.artefact).ToString() : txt_empty;
    }
    public void setSlotLocalization(UiHomeSaveSlots.Localization loca){
        // decorum exemption : no need to loca "slot" only "x"
        txt_header.SetText( TiniesLocalizationQuery.extractParsed(loca.slot_header) + " " + SlotIndex );
    }

    public void doDelete () {
        // The counters are cleared only when the delete reports success.
        if ( !SaveSlots.delete(SaveSlotIndex) ) { return; }
        setSlotDetail(null);
    }
    public void applyCopy (UiHomeSaveSlot other) {
        // Copies other's save into this slot's index, then reloads this slot's own save to show
        // the new counts.
        if ( !SaveSlots.copy(other.SaveSlotIndex, SaveSlotIndex) ) { return; }
        setSlotDetail( SaveSlots.getSave(SaveSlotIndex) );
    }
}
