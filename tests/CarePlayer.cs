using System;
using System.Linq;
using DalteLix.Phyla;
using fwp.industries.facebook;
using selnelix.save;
using UnityEngine;

namespace Tests
{
	/// <summary>
	/// A player in the village with the care unlocked, at cycle 1: the show and freeze managers,
	/// the player's tiny selected, the guardian's landlords; then the cares the test places.
	/// </summary>
	public abstract class CarePlayer : WorldPlayer
	{
		protected BrainCritterTiny player;
		protected CareActivitiesShowManager shows;
		protected MerliesSpawnerTool spawner;
		protected GuardianData guardian;

		protected CarePlayer()
		{
			SaveMgr.runtimeBoot();
			GlobalVillageFeatures.Instance.featsVillage.unlock(GameplayFeatureVillage.villageCare);
			GlobalVillageFeatures.Instance.villageTimeCycle = 1;
		}

		protected void Village(Action place)
		{
			guardian = Guardian();
			guardian.landlords = ScriptableObject.CreateInstance<LifletSignatures>();
			EngineLoop.Set(guardian.landlords, "buffPages", new DataSignature[0]);
			EngineLoop.Load(() => {
				Add<TinySelector>("selector");
				Add<FmodWrapper>("fmod");
				shows = Add<CareActivitiesShowManager>("shows");
				Add<CareActivitiesFreezeManager>("freeze");
				spawner = Add<MerliesSpawnerTool>("spawner");
				player = Tiny("player", Vector2.zero);
				place();
			});
			TinySelector.instance.setControllableSelection(player);
			EngineLoop.Run(3);
		}

		/// <summary>A village object with its own serial.</summary>
		protected static T Placed<T>(string name, Transform parent = null) where T : TiniesMiomeObject
		{
			var o = Add<T>(name, parent);
			EngineLoop.Set(o, "serial", new MiomeSignature { miome = "village_common", instanceSuffix = name });
			return o;
		}

		/// <summary>A care with its minigame and its trigger (an activable tiny).</summary>
		protected static T Care<T>(string name, OisterMinigameVillage game = null, Transform parent = null) where T : VillageCareActivity
		{
			var care = Placed<T>(name, parent);
			EngineLoop.Set(care, "trigger", Add<OisterCareActivableTiny>("trigger", care.transform));
			if (game != null) EngineLoop.Set(care, "minigame", game);
			return care;
		}

		protected static CareActivityChores.ChoresSaveData Soil(CareActivityChores chore) => SaveMgr.SaveActive.getCoupleInstance<CareActivityChores.ChoresSaveData>(chore.GetSerialUid());

		protected static OisterTouchable Trigger(VillageCareActivity care) => EngineLoop.Get<OisterTouchable>(care, "trigger");

		/// <summary>
		/// The cleaning minigame: soil visuals for levels 1 to levels, one QTE on the south button,
		/// the player's start place at x 3, its effects.
		/// </summary>
		protected OisterMinigame_Cleanable Cleaning(string name, int levels)
		{
			var game = Add<OisterMinigame_Cleanable>(name + " game");
			var soils = Enumerable.Range(1, levels).Select(i => Node("soil-" + i, game.transform).gameObject).ToArray();
			foreach (var soil in soils) soil.SetActive(false);
			EngineLoop.Set(game, "soilVisual", soils);
			var sequence = Add<SequentialQTE>("sequence", game.transform);
			EngineLoop.Set(sequence, "steps", new[] { Add<QTE>("press", sequence.transform) });
			EngineLoop.Set(game, "sequentialQte", sequence);
			var start = Node("start", game.transform);
			start.position = new Vector3(3, 0, 0);
			EngineLoop.Set(game, "playerStartActPos", start);
			EngineLoop.Set(game, "merliesController", spawner);
			EngineLoop.Set(game, "cleanAnimation", OisterMinigame_Cleanable.CareCleanAnim.doing);
			foreach (var vfx in new[] { "cleaningVfx", "cleanedVfx", "sparkleVfx" })
				EngineLoop.Set(game, vfx, Add<ParticleSystem>(vfx, game.transform));
			return game;
		}

		protected static ParticleSystem Vfx(Component owner, string name) => EngineLoop.Get<ParticleSystem>(owner, name);

		/// <summary>The south button pressed then released.</summary>
		protected static void Press()
		{
			UnityEngine.InputSystem.Keyboard.current.spaceKey.Press();
			EngineLoop.Run(2);
			UnityEngine.InputSystem.Keyboard.current.spaceKey.Release();
			EngineLoop.Run(2);
		}

		protected static void NewCycle() => GlobalVillageFeatures.Instance.incrTimeCycleStep();

		protected void Arrive() => shows.onVillageNarrativeTunnelEnded(CareActivitiesShowManager.VillageNarrativeTunnel.NONE);
	}
}
