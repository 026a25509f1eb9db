using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// tinies face of the achievements system.
/// accumulates game-side unlocks, pushes them to steam, logs the flow.
/// </summary>
public class TiniesAchievements : MonoBehaviour
{
	[SerializeField]
	[Tooltip("all unlocked achievements this session (game side)")]
	private List<DataAchievement> allUnlocked = new List<DataAchievement>();

	[SerializeField]
	[Tooltip("unlocks confirmed by steam this session")]
	private List<DataAchievement> allSent = new List<DataAchievement>();

	[SerializeField]
	private DataAchievements database;

	private bool steamFailReported;

	public static TiniesAchievements Instance { get; private set; }

	public IReadOnlyList<DataAchievement> AllUnlocked => allUnlocked;

	/// <summary>
	/// fired once per achievement when it first unlocks (game side, before sdk confirm).
	/// debug vitrine subscribes here so it sees exactly the session unlocks.
	/// </summary>
	public static event System.Action<DataAchievement> onUnlock;

	private void Awake()
	{
		// The last Awake wins the Instance.
		Instance = this;
		// The debug overlay is added only in debug builds and only once per object.
		if (TiniesStatics.IsDebug && GetComponent<AchievementDebug>() == null)
		{
			gameObject.AddComponent<AchievementDebug>();
		}
		log("ready");
	}

	/// <summary>
	/// primes steam, then evaluates every achievement of the database.
	/// </summary>
	public void precheck()
	{
		// Steam is primed before the walk so the first sends can reach it.
		primeSteam();
		log("precheck");
		database.checkAll(verbose: true);
	}

	/// <summary>
	/// finds the steam tracker among loaded scenes (cross-scene ref) and primes it.
	/// returns true once steam is live. warns only once until it recovers.
	/// </summary>
	bool primeSteam()
	{
		SteamAchievements steam = FindAnyObjectByType<SteamAchievements>();
		// After a failure, warnings are suppressed until a prime succeeds, so repeated failures
		// warn once.
		bool wantLog = !steamFailReported;
		if (steam != null && steam.prime(wantLog))
		{
			if (steamFailReported)
			{
				log("steam tracking is live again");
			}
			steamFailReported = false;
			return true;
		}
		if (wantLog)
		{
			if (steam == null)
			{
				Debug.LogWarning("[tinies.achievements] steam tracker not found (sdk-steam scene missing?)");
			}else{
				Debug.LogWarning("[tinies.achievements] tracker failed to prime");
			}
		}
		steamFailReported = true;
		return false;
	}

	/// <summary>
	/// db-driven: walks the precheck list.
	/// anything satisfied but not yet taken by steam is sent again.
	/// </summary>
	public void checkAll()
	{
		// Does nothing at edit time.
		if (!Application.isPlaying)
		{
			return;
		}
		log("check.all");
		database.checkAll();
	}

	/// <summary>
	/// one design state is evaluated. log the verdict, unlock on satisfied.
	/// logFlow also mirrors the verdict to the flow log.
	/// </summary>
	public void check(DataAchievement a, bool logFlow = false)
	{
		if (a == null)
		{
			return;
		}
		bool ok = a.isSatisfied();
		string verdict = "achievement.check: <b>" + a + "</b> ? ";
		verdict += ok ? "<color=green>UNLOCKED" : "<color=red>LOCKED";
		verdict += "</color>";
		log(verdict, a);
		if (logFlow)
		{
			Terbosity.flow("achievements", verdict);
		}
		// A false verdict never removes an earlier unlock.
		if (ok)
		{
			unlock(a);
		}
	}

	/// <summary>
	/// design entry from the existing animatic seen-once flow.
	/// </summary>
	public void on_animatic(DataAnimatic animatic)
	{
		TachievementVisit match = database.GetAnimatic(animatic);
		// The animatic path unlocks directly, without asking isSatisfied.
		if (match != null)
		{
			unlock(match);
		}
	}

	/// <summary>
	/// game-side claim. registers the session truth, then pushes to steam.
	/// </summary>
	void unlock(DataAchievement dat)
	{
		if (dat == null)
		{
			return;
		}
		// onUnlock fires once per achievement until resetAll clears the list.
		if (!allUnlocked.Contains(dat))
		{
			allUnlocked.Add(dat);
			log("+unlock: " + dat, dat);
			onUnlock?.Invoke(dat);
		}
		// Sending runs even for known unlocks, so an earlier failed send is retried.
		send(dat);
	}

	/// <summary>
	/// a failed send is not recorded in allSent, so the next unlock call re-pushes it.
	/// </summary>
	void send(DataAchievement dat)
	{
		if (allSent.Contains(dat))
		{
			return;
		}
		// Tries to prime before giving up on a missing instance.
		if (SteamAchievements.Instance == null)
		{
			primeSteam();
		}
		SteamAchievements steam = SteamAchievements.Instance;
		if (steam == null)
		{
			log("sdk.send.skipped (steam not live): " + dat, dat);
			return;
		}
		log("+sdk.send: " + dat);
		// Only a confirmed unlock is recorded.
		if (steam.unlock(dat))
		{
			allSent.Add(dat);
		}
	}

	/// <summary>
	/// dev shortcut. wipes both lists local + steam, debug only.
	/// skips if steam is not live, clears local state only if steam reset succeeded.
	/// </summary>
	public void resetAll()
	{
		if (!TiniesStatics.IsDebug)
		{
			return;
		}
		SteamAchievements steam = SteamAchievements.Instance;
		if (steam == null)
		{
			log("reset.skipped (steam not live)");
			return;
		}
		log("reset");
		// Local lists survive a failed steam reset, so both sides stay aligned.
		if (!steam.resetAll())
		{
			return;
		}
		allUnlocked.Clear();
		allSent.Clear();
	}

	public static void log(string msg, Object tar = null)
	{
		if (tar != null)
		{
			msg = "{" + tar + "} " + msg;
		}
		Debug.Log("[tinies.achievements] " + msg, tar);
	}
}
