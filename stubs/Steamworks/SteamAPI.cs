// Stand-in of Steamworks.NET (Steamworks.SteamAPI), written for this project: no Steam client is
// reached; the host says whether one is running (ClientRunning, on by default), and the API
// initializes only then.
namespace Steamworks
{
	public static class SteamAPI
	{
		/// <summary>Host: whether a Steam client runs beside the game. Switch it off to play without Steam.</summary>
		public static bool ClientRunning { get; set; } = true;

		internal static bool initialized;

		public static bool Init() => initialized = ClientRunning;
		public static void Shutdown() => initialized = false;
		public static bool IsSteamRunning() => ClientRunning;

		/// <summary>Whether calls to the user's stats can go through.</summary>
		internal static bool Live => initialized && ClientRunning;
	}
}
