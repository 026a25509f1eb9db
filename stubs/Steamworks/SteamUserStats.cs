// Stand-in of Steamworks.NET (Steamworks.SteamUserStats), written for this project: the user's
// achievements, kept for the run. An achievement is known only once the host declares it (as the
// app's Steam configuration would); calls fail for unknown names and while the API is not live.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		static readonly Dictionary<string, bool> achieved = new Dictionary<string, bool>();

		/// <summary>Host: declares the API names of the achievements the app defines.</summary>
		public static void DefineAchievements(params string[] apiNames)
		{
			foreach (var n in apiNames)
				if (!achieved.ContainsKey(n)) achieved[n] = false;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = false;
			if (!SteamAPI.Live || pchName == null || !achieved.TryGetValue(pchName, out pbAchieved)) return false;
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			if (!SteamAPI.Live || pchName == null || !achieved.ContainsKey(pchName)) return false;
			achieved[pchName] = true;
			return true;
		}

		/// <summary>Sends the stats to the servers: nothing to send here, it succeeds while live.</summary>
		public static bool StoreStats() => SteamAPI.Live;

		public static bool ResetAllStats(bool bAchievementsToo)
		{
			if (!SteamAPI.Live) return false;
			if (bAchievementsToo)
				foreach (var n in new List<string>(achieved.Keys)) achieved[n] = false;
			return true;
		}
	}
}
