/*
 * Shows the active controller's icon for one action verb on a SpriteRenderer, a UI Image, or both.
 * It subscribes itself to TiniesControllerSwapper while enabled and unsubscribes when disabled.
 * doSwapControllerIcons, the interface callback, reads the active controller each time it runs.
 */
using System;
using UnityEngine;

/**
 * to render a vern icon from controller/keyboard
 */
[Obsolete("only use interface and subcription")]
public class UiInputControllerSwapper : TiniesObject, TiniesControllerSwapper.iControllerSwapper {

    [SerializeField] private SpriteRenderer renderSprite;
    [SerializeField] private UnityEngine.UI.Image renderImage;

    [SerializeField] private InteractableInputSelector inputSelector;
    [SerializeField] private ActionVerb verb;

    protected override void onEnabled () {
        base.onEnabled();
        TiniesControllerSwapper.subReact(this, true);
    }
    protected override void onDisabled () {
        base.onDisabled();
        TiniesControllerSwapper.subReact(this, false);
    }

    /// <summary>
    /// Either renderer may be unset; each one that is set gets the same verb sprite.
    /// </summary>
    public void doSwapControllerIcons () {
        DataControllerBlueprint controller = TiniesControllerSwapper.GetActiveController();
        if ( renderSprite != null ) { renderSprite.sprite = controller.getIconByVerb(verb); }
        if ( renderImage != null ) { renderImage.sprite = controller.getIconByVerb(verb); }
    }
}
