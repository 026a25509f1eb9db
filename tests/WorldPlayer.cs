using System.IO;
using System.Linq;
using DalteLix.Phyla;
using DalteLix.Tico;
using fwp.localizator;
using UnityEngine;

namespace Tests
{
	/// <summary>
	/// A player in the world after a launch: the objects a scene holds, built in code, a save, the
	/// dialogs' texts, and a fresh dialog manager for each test.
	/// </summary>
	public abstract class WorldPlayer : CatalogPlayer
	{
		/// <summary>A condition of the inspector that holds or not.</summary>
		protected class Holds : Ticond
		{
			public bool value;
			protected override bool EvalSatisfied() => value;
		}

		public override void Dispose()
		{
			base.Dispose();
			new SheetsMind();
		}

		protected static Transform Node(string name, Transform parent = null)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			return go.transform;
		}


		/// <summary>An overlay as the scene holds it: switched off, under the name openOverlay looks for.</summary>
		protected static void HeldOverlay<T>(TiniesOverlays which, System.Action<T> build = null) where T : UI.Runtime.TiniesOverlay
		{
			EngineLoop.Load(() => {
				var overlay = Add<T>("overlay_" + which);
				build?.Invoke(overlay);
				overlay.gameObject.SetActive(false);
			});
		}

		/// <summary>An animator under the "Visual" child of the owner, with these parameters.</summary>
		protected static Animator Visual(Transform owner, params (string name, AnimatorControllerParameterType type)[] parameters)
		{
			var animator = Add<Animator>("Visual", owner);
			var controller = new RuntimeAnimatorController();
			controller.parameterList.AddRange(parameters.Select(p => new AnimatorControllerParameter { name = p.name, type = p.type }));
			animator.runtimeAnimatorController = controller;
			return animator;
		}

		protected static FMODUnity.StudioEventEmitter Emitter(string name, Transform parent)
		{
			var emitter = Add<FMODUnity.StudioEventEmitter>(name, parent);
			emitter.EventReference = FMODUnity.EventReference.Find("event:/" + name);
			return emitter;
		}

		/// <summary>A tiny of the team, its look under "Visual".</summary>
		protected static BrainCritterTiny Tiny(string name, Vector2 at)
		{
			var tiny = Add<BrainCritterTiny>(name);
			tiny.transform.position = at;
			Visual(tiny.transform, ("shaking", AnimatorControllerParameterType.Bool), ("override_pickUp", AnimatorControllerParameterType.Trigger),
				("doing", AnimatorControllerParameterType.Bool), ("sideSitting", AnimatorControllerParameterType.Bool));
			Add<KappaToExpress>("express", tiny.transform);
			return tiny;
		}

		/// <summary>The lines of the dialogs, in the sheets of the game (english).</summary>
		protected static void Lines(params (string uid, string text)[] rows)
		{
			var folder = Path.Combine(Application.streamingAssetsPath, SheetsMind.folder);
			Directory.CreateDirectory(folder);
			File.WriteAllLines(Path.Combine(folder, "dialogs" + SheetsMind.extension), new[] { "uid\ten" }.Concat(rows.Select(r => r.uid + "\t" + r.text)));
			TiniesLocalizatorMinds.Presence();
			new SheetsMind();
			LocalizatorMinds.Languages.setLanguage(IsoLanguages.en, false);
		}

		/// <summary>Validates the line on screen (space pressed then released).</summary>
		protected static void Validate()
		{
			UnityEngine.InputSystem.Keyboard.current.spaceKey.Press();
			EngineLoop.Run(2);
			UnityEngine.InputSystem.Keyboard.current.spaceKey.Release();
			EngineLoop.Run(2);
		}

		protected static T Blob<T>(OisterBase owner) where T : class, selnelix.save.iSaveBlob => SaveMgr.SaveActive.getCoupleInstance<T>(owner.GetSerialUid());
	}
}
