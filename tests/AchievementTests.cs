/*
 * Tests that each achievement kind unlocks once its rule holds, that the unlock is raised through
 * TiniesAchievements.onUnlock and sent to Steam's user stats, and that a reset clears both the
 * local list and Steam. Every test builds its achievements with a per-run UID suffix, registers
 * those names with SteamUserStats, then loads them into a scene beside the Steam tracker and runs
 * one frame. The constructor subscribes raised to onUnlock. Dispose undoes that, turns the Steam
 * client back on and clears the TiniesAchievements singleton, so one test never sees another's
 * unlocks.
 */
using System.Collections.Generic;
using DalteLix.Phyla;
using DalteLix.Tico;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class AchievementTests : CatalogPlayer
	{
		/// <summary>
		/// A kind whose rule is only the ok field, so a test can make it hold whenever it likes.
		/// </summary>
		class Flag : DataAchievement
		{
			public bool ok;
			public override bool isSatisfied() => ok;
		}

		readonly List<DataAchievement> raised = new List<DataAchievement>();
		// Steam keeps the user's achievements from run to run: each test declares its own names
		readonly string run = System.Guid.NewGuid().ToString("N");

		public AchievementTests()
		{
			TiniesAchievements.onUnlock += raised.Add;
		}

		public override void Dispose()
		{
			TiniesAchievements.onUnlock -= raised.Add;
			// The second test turns the client off. Putting it back here keeps later tests talking
			// to Steam, and clearing Instance means the next test's TiniesAchievements finds no
			// instance left over.
			SteamAPI.ClientRunning = true;
			typeof(TiniesAchievements).GetProperty(nameof(TiniesAchievements.Instance)).SetValue(null, null);
			base.Dispose();
		}

		T Achievement<T>(string uid) where T : DataAchievement
		{
			var a = ScriptableObject.CreateInstance<T>();
			a.identity = new DataAchievement.Identity { UID = uid + "_" + run };
			SteamUserStats.DefineAchievements(a.identity.UID);
			return a;
		}

		/// <summary>The achievements object and the Steam tracker of the scenes, with the list as the scene holds it.</summary>
		static TiniesAchievements Achievements(params DataAchievement[] list)
		{
			var database = ScriptableObject.CreateInstance<DataAchievements>();
			database.achievements.AddRange(list);
			TiniesAchievements achievements = null;
			EngineLoop.Load(() => {
				new GameObject("sdk-steam").AddComponent<SteamAchievements>();
				achievements = new GameObject("achievements").AddComponent<TiniesAchievements>();
				EngineLoop.Set(achievements, "database", database);
			});
			EngineLoop.Frame();
			return achievements;
		}

		/// <summary>
		/// True only when Steam knows the name and reports it as achieved.
		/// </summary>
		static bool OnSteam(DataAchievement a) => SteamUserStats.GetAchievement(a.identity.UID, out var done) && done;

		[Fact]
		public void EachKindUnlocksOnceWhenItsRuleHoldsAndGoesToSteam()
		{
			SaveMgr.runtimeBoot();
			var shell = Sign<SignatureTreasure>(MetaType.treasure, "shell");
			var pearl = Sign<SignatureTreasure>(MetaType.treasure, "pearl");
			var check = Achievement<TachievementCheck>("check");
			check.ticonds = new Ticond[] { new TicondHasEncyclopedicItem { signature = shell } };
			var book = Achievement<TachievementBook>("book");
			book.book = Book<BookEncyclopedia>(MetaType.treasure, shell, pearl);
			var tracking = Achievement<TachievementTracking>("tracking");
			tracking.feature = GameplayFeatureVillage.villageConstruction;
			var animatic = ScriptableObject.CreateInstance<DataAnimatic>();
			EngineLoop.Set(animatic, "uid", "intro");
			var visit = Achievement<TachievementVisit>("visit");
			visit.condev = ScriptableObject.CreateInstance<DataConditionnalEvent>();
			visit.condev.conditions = new Ticond[] { new TicondAnimaticSeen { animatic = animatic } };
			// never gets no rule and must stay locked through every check below.
			var never = Achievement<TachievementCond>("never");
			var achievements = Achievements(check, book, tracking, visit, never);

			achievements.precheck();
			Assert.Empty(achievements.AllUnlocked);

			Encyclopedia.Instance.AddItem(shell);
			// The shell alone satisfies check, while book still lacks the pearl, so only check
			// unlocks once the save finishes; RunUntil allows that up to 600 frames.
			SaveMgr.saveCheckpoint(new GameObject("cp").AddComponent<OisterCheckpoint>(), "entered");
			Assert.True(EngineLoop.RunUntil(() => !SaveMgr.IsSaving, 600));
			Assert.Equal(new DataAchievement[] { check }, achievements.AllUnlocked);
			Assert.True(OnSteam(check));
			Assert.True(Logged("{" + check + "} +unlock: " + check));

			Encyclopedia.Instance.AddItem(pearl);
			GlobalVillageFeatures.Instance.featsVillage.unlock(GameplayFeatureVillage.villageConstruction);
			// Marking the intro postcard as seen satisfies visit's TicondAnimaticSeen for the
			// animatic whose uid is intro.
			SaveViewEvents.PostCine.sendPostcard("intro", true);
			achievements.precheck();
			achievements.checkAll();
			Assert.Equal(new DataAchievement[] { check, book, tracking, visit }, achievements.AllUnlocked);
			// raised matching the list shows that check, unlocked earlier, is not raised a second
			// time.
			Assert.Equal(achievements.AllUnlocked, raised);
			Assert.True(OnSteam(visit));
			Assert.False(OnSteam(never));
		}

		[Fact]
		public void SendsWaitForSteamAndAResetClearsBothSides()
		{
			var flag = Achievement<Flag>("flag");
			flag.ok = true;
			var achievements = Achievements(flag);
			Assert.NotNull(SteamAchievements.Instance);

			SteamAPI.ClientRunning = false;
			// With the client off, the unlock still lands in the local list, and the Steam tracker
			// drops its instance.
			achievements.checkAll();
			Assert.Equal(new[] { flag }, achievements.AllUnlocked);
			Assert.Null(SteamAchievements.Instance);
			achievements.resetAll();
			Assert.True(Logged("reset.skipped (steam not live)"));
			Assert.Single(achievements.AllUnlocked);

			SteamAPI.ClientRunning = true;
			Assert.False(OnSteam(flag));
			achievements.checkAll();
			Assert.True(OnSteam(flag));
			// This check sends the pending unlock to Steam without raising it again.
			Assert.Single(raised);

			achievements.resetAll();
			Assert.Empty(achievements.AllUnlocked);
			Assert.False(OnSteam(flag));
			achievements.checkAll();
			Assert.True(OnSteam(flag));
			Assert.Equal(2, raised.Count);
		}

		[Fact]
		public void KindsHoldOnlyOnTheirWholeRule()
		{
			var check = ScriptableObject.CreateInstance<TachievementCheck>();
			Assert.False(check.isSatisfied());
			check.ticonds = new Ticond[0];
			Assert.False(check.isSatisfied());
			var feature = new TicondHasUnlockFeature { featVillage = GameplayFeatureVillage.villageMood };
			// The null entry is skipped, but the TicondDisplayJob must still hold, so check stays
			// false further down until that condition is removed.
			check.ticonds = new Ticond[] { null, feature, new TicondDisplayJob() };
			var tracking = ScriptableObject.CreateInstance<TachievementTracking>();
			tracking.feature = GameplayFeatureVillage.villageMood;
			var book = ScriptableObject.CreateInstance<TachievementBook>();
			Assert.False(tracking.isSatisfied());

			SaveMgr.runtimeBoot();
			Assert.False(book.isSatisfied());
			book.book = Book<BookEncyclopedia>(MetaType.treasure);
			Assert.False(book.isSatisfied());
			GlobalVillageFeatures.Instance.featsVillage.unlock(GameplayFeatureVillage.villageMood);
			Assert.True(feature.IsSatisfied());
			Assert.False(check.isSatisfied());
			check.ticonds = new Ticond[] { null, feature };
			Assert.True(check.isSatisfied());
			Assert.False(tracking.isSatisfied());
			// Unlocking villageMood alone is not enough for tracking; it holds once every ornement
			// is unlocked, and never for UNDEFINED.
			GlobalVillageFeatures.Instance.ornements.unlockAll();
			Assert.True(tracking.isSatisfied());
			tracking.feature = GameplayFeatureVillage.UNDEFINED;
			Assert.False(tracking.isSatisfied());
		}
	}
}
