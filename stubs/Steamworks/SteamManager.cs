// Stand-in of the Steamworks.NET SteamManager (the sample component in the global namespace),
// written for this project: the one SteamManager initializes the Steam API when it wakes and shuts
// it down when destroyed. Reading Initialized creates it (kept across scenes) when none exists.
using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
	static SteamManager s_instance;
	bool m_bInitialized, tried;

	static SteamManager Instance {
		get {
			if (s_instance == null) {
				var m = new GameObject("SteamManager").AddComponent<SteamManager>();
				// Woken at once, unless a scene is being built (then it wakes at the end of it).
				if (s_instance == null) { s_instance = m; m.Init(); }
			}
			return s_instance;
		}
	}

	public static bool Initialized => Instance.m_bInitialized;

	void Awake()
	{
		if (s_instance != null && s_instance != this) {
			Destroy(gameObject);
			return;
		}
		s_instance = this;
		Init();
	}

	void Init()
	{
		if (tried) return;
		tried = true;
		DontDestroyOnLoad(gameObject);
		m_bInitialized = SteamAPI.Init();
		if (!m_bInitialized) Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed.", this);
	}

	void OnDestroy()
	{
		if (s_instance != this) return;
		s_instance = null;
		if (m_bInitialized) SteamAPI.Shutdown();
		m_bInitialized = false;
	}
}
