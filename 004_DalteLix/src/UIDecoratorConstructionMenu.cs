/*
 * A construction menu decorator whose tabs are construction canvases. On LockCameraOnBuildable it
 * aligns the camera to the active tab's buildable through the overlay decorator, and passes other
 * notifications to the base.
 */
using UnityEngine;
using UnityEngine.Diagnostics;
using Cinemachine;
using fwp.screens;
using DalteLix.Singleton;

public class UIDecoratorConstructionMenu : UiDecoratorMenuTabs {
	public Transform buildablesAnchor;

	protected override bool isVerbose() {
		return base.isVerbose() || Terbosity.IsToggled(TerbositySection.construction);
	}

	public UICanvasConstruction ActiveTabBuild => ActiveTab as UICanvasConstruction;

	protected override bool reactNotif(DalteLix.UIComponent.UIComponent sender, string eventName) {

		if(eventName == "LockCameraOnBuildable") {
			ODecorator.alignCameraToBuildable(ActiveTabBuild.ActiveBuildable);
			return true;
		}

		return base.reactNotif(sender, eventName);
	}
}
