using System;
using System.Linq;
using DalteLix.Phyla;
using UnityEngine;

namespace Tests
{
	/// <summary>
	/// A player in the village with a save: the scene's construction manager, its places, the
	/// factories' guardian and the common UI, built in code; buildable templates in Resources.
	/// </summary>
	public abstract class VillagePlayer : CatalogPlayer
	{
		protected TiniesConstructionManager manager;
		protected ConstructionPresets presets;
		protected ConstructionPresetPosition housePlace;
		protected ConstructionPresetPosition[] flowerSlots, sculptureSlots;

		protected VillagePlayer()
		{
			SaveMgr.runtimeBoot();
		}

		protected static Transform Node(string name, Transform parent = null, float x = 0f)
		{
			var t = new GameObject(name).transform;
			t.SetParent(parent, false);
			t.localPosition = new Vector3(x, 0f, 0f);
			return t;
		}


		protected static S Buildable<S>(MetaType meta, string sub) where S : SignatureBuildable
		{
			var sign = Sign<S>(meta, sub);
			sign.ui = new SignatureUi { icons = new Sprite[0] };
			return sign;
		}

		/// <summary>
		/// What a buildable holds: its signature, its visual states (hidden, ghost valid or not
		/// allowed, constructing, active) and its box.
		/// </summary>
		protected static void Dress(OisterBuildable b, SignatureBuildable sign)
		{
			b.signature = sign;
			var visual = Node("Visual", b.transform);
			Node("state_hidden", visual);
			var ghost = Node("state_ghost", visual);
			Node("valid", ghost);
			Node("notallowed", ghost);
			Node("state_constructing", visual);
			Node("state_active", visual);
			EngineLoop.Set(b, "bbox", b.gameObject.AddComponent<BoundingBoxBounds>());
			EngineLoop.Set(b, "achievements", new DataAchievement[0]);
			if (b is OisterBuilding)
				EngineLoop.Set(b, "tintables", new System.Collections.Generic.List<SpriteRenderer>());
		}

		/// <summary>
		/// A buildable template at folder/sub.
		/// </summary>
		protected static T Template<T>(string folder, SignatureBuildable sign, Action<T> fill = null) where T : OisterBuildable
		{
			return Prefab<T>(folder + "/" + sign.IdentitySub, b => {
				Dress(b, sign);
				fill?.Invoke(b);
			});
		}

		/// <summary>
		/// What a flower holds more: its growth states under "Flower", its leaves under
		/// "FlowerLeaves", and its interactor.
		/// </summary>
		protected static void FlowerParts(OisterFlower f)
		{
			var visual = WrapperAppearanceVisual.getVisualPivot(f.transform);
			var growth = Node("Flower", visual);
			var leaves = Node("FlowerLeaves", visual);
			for (int i = 0; i <= 4; i++) {
				Node("growth-" + i, growth).gameObject.SetActive(false);
				Node("leaves-" + i, leaves).gameObject.SetActive(false);
			}
			var interactor = Add<OisterFlowerInteractor>("interactor", f.transform);
			EngineLoop.Set(interactor, "buildable", f);
			EngineLoop.Set(f, "interactor", interactor);
		}

		protected static OisterFlower FlowerTemplate(SignatureBuildable sign) => Template<OisterFlower>("flowers", sign, FlowerParts);

		/// <summary>
		/// Loads the buildable of that identity through its factory (a routine run by runner).
		/// </summary>
		protected static OisterBuildable Load(MonoBehaviour runner, TinyIdentity id)
		{
			OisterBuildable loaded = null;
			bool answered = false;
			runner.StartCoroutine(OisterBuildable.execLoad(id, b => { loaded = b; answered = true; }));
			Xunit.Assert.True(EngineLoop.RunUntil(() => answered, 20));
			return loaded;
		}

		/// <summary>
		/// The child of the visual shown (and under it, the one shown).
		/// </summary>
		protected static string Shown(OisterBuildable b)
		{
			var state = WrapperAppearanceVisual.getVisualPivot(b.transform).Cast<Transform>().Single(t => t.gameObject.activeSelf);
			var sub = state.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
			return state.name + (sub.Length == 1 ? "/" + sub[0] : string.Empty);
		}

		/// <summary>
		/// The village scene: the guardian with these books, the factories' guardian, the common UI,
		/// the construction manager and its places: one for the house, slots for flowers (at x 10,
		/// 20) and sculptures (at x 30, 40).
		/// </summary>
		protected void Village(params BookEncyclopedia[] books)
		{
			Guardian(books);
			EngineLoop.Load(() => {
				Add<GuardianFactory>("factory");
				Add<CommonUiMgr>("common ui").hints = Add<UiHintCardboards>("hints");
				presets = Add<ConstructionPresets>("presets");
				housePlace = Add<ConstructionPresetPosition>("house place", presets.transform);
				housePlace.transform.position = new Vector3(-5, 0, 0);
				housePlace.identity = new TinyIdentity { meta = MetaType.building, sub = "house" };
				flowerSlots = new[] { Slot("flower 0", 10), Slot("flower 1", 20) };
				sculptureSlots = new[] { Slot("sculpture 0", 30), Slot("sculpture 1", 40) };
				EngineLoop.Set(presets, "buildings", new[] { housePlace });
				EngineLoop.Set(presets, "metaSlots", new[] {
					new ConstructionPresets.MetaSlots { meta = MetaType.flower, slots = flowerSlots },
					new ConstructionPresets.MetaSlots { meta = MetaType.sculpture, slots = sculptureSlots },
				});
				manager = Add<TiniesConstructionManager>("construction");
				manager.presets = presets;
				manager.dataBasicMovement = ScriptableObject.CreateInstance<DataBasicMovement>();
			});
		}

		ConstructionPresetPosition Slot(string name, float x)
		{
			var slot = Add<ConstructionPresetPosition>(name, presets.transform);
			slot.transform.position = new Vector3(x, 0, 0);
			return slot;
		}

		protected static SignatureBuildable.BuildableSaveData Blob(SignatureBuildable sign) => SaveViewEncyclopedia.getBuildableBlob(sign);
	}
}
