/*
 * Prompt button widget that shows the active controller's icon for an input mapping in a chosen
 * style, an optional label, and a visual state played through animator triggers. Its
 * TiniesControllerSwapper subscription follows visibility and is dropped on destroy.
 * doSwapControllerIcons looks the sprite up from inputSelector and inputStyle.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiInputGizmoButton : TinyObjectUi, TiniesControllerSwapper.iControllerSwapper {
    public Animator animator;
    public Image buttonIcon;
    public TextMeshProUGUI tmpLabel;
    
    /// <summary>
    /// Serialized only to show in the inspector; code changes it through State so the animator
    /// stays in step.
    /// </summary>
    [ReadOnly][SerializeField] private GizmoButtonState _state;

    [SerializeField] private InteractableInputSelector inputSelector;
    [SerializeField] private ActionVerb.Style inputStyle = ActionVerb.Style.white;

    protected override bool isVerbose() => base.isVerbose() || Terbosity.Input || Terbosity.Interactor;

    public enum GizmoButtonState {
        None,
        Hidden,
        Ghost,
        Normal,
        Disabled
    }

    /// <summary>
    /// Fires a trigger named after the value, so Ghost fires "Ghost"; the animator needs a trigger
    /// for each name that is used.
    /// </summary>
    GizmoButtonState State {
        get => _state;
        set {
            _state = value;
            animator.SetTrigger( _state.ToString() );
        }
    }

    protected override void setupInternal () {
        base.setupInternal();
    }
    public void setDisabled () { State = GizmoButtonState.Disabled; }
    public void setNormal () { State = GizmoButtonState.Normal; }
    public void setGhost () { State = GizmoButtonState.Ghost; }
    public void setHidden () { State = GizmoButtonState.Hidden; }

    /// <summary>
    /// Applies the new style to the icon at once, rather than waiting for a controller change.
    /// </summary>
    public void setStyle (ActionVerb.Style style) { 
        inputStyle = style;
        doSwapControllerIcons(); 
    }
    /// <summary>
    /// The label is optional; setting one also enables its text component.
    /// </summary>
    public void setLabel (string label) {
        if ( tmpLabel == null ) { return; }
        tmpLabel.SetText(label);
        tmpLabel.enabled = true;
    }

    protected override void applyVisiblity (bool visible) {
        base.applyVisiblity(visible);
        TiniesControllerSwapper.subReact(this ,visible);
    }

    public void setInteractivity(bool interactible){
        // Not interactive means hidden here, not the Disabled state.
        if ( interactible ) { setNormal(); } else { setHidden(); }
    }

    protected override void onDestroy() {
        base.onDestroy();
        TiniesControllerSwapper.subReact(this ,false);
    }

    /// <summary>
    /// Returns silently without a selector, and logs an error without an icon or an active
    /// controller.
    /// </summary>
    public void doSwapControllerIcons () {
        if ( inputSelector == null ) { return; }
        if ( buttonIcon == null ) {
            Debug.LogError($"input.gizmo swap/refresh: ISSUE no icon render ? {name}",this);
            return;
        }

        DataControllerBlueprint controller = TiniesControllerSwapper.GetActiveController();
        if ( controller == null ) {
            Debug.LogError($"input.gizmo.swap: ISSUE no preset possible ?");
            return;
        }

        buttonIcon.sprite = controller.getIconByMapping(inputSelector, inputStyle);
    }

    public override string stringifyOneLiner () {
        return base.stringifyOneLiner() + " STATE?" + State.ToString();
    }
}
