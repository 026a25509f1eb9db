/*
 * Links game achievements to Steam user stats. Instance is set only while Steam is initialized and
 * the client is running. prime sets it at Start, and checkLive clears it when a later check fails.
 * unlock reads the current state before setting and storing, so an already unlocked achievement
 * returns true without any store call.
 */
using Steamworks;
using UnityEngine;

public class SteamAchievements : MonoBehaviour
{
    public static SteamAchievements Instance { get; private set; }

    private void Awake()
    {
        SteamAchievements[] array = FindObjectsByType<SteamAchievements>(FindObjectsInactive.Include, FindObjectsSortMode.None);
    }

    private void Start()
    {
        prime();
    }

    public static bool evalSteam(bool logFail = true)
    {
        // Requires both SteamManager initialization and a running Steam client; logFail only
        // controls the warnings.
        if (!SteamManager.Initialized)
        {
            if (logFail) Debug.LogWarning("[NOK] steam not initialized");
            return false;
        }
        if (!SteamAPI.IsSteamRunning())
        {
            if (logFail) Debug.LogWarning("[NOK] steam client not running");
            return false;
        }
        return true;
    }
    
    public bool prime( bool logFail=true )
    {
        // Cleared first so that a failed prime leaves no stale instance.
        Instance = null;
        if ( evalSteam(logFail) ) 
            Instance = this;
        
        if ( Instance != null ) 
            Terbosity.flow("achievements","[OK] steam is connected");
        else if ( logFail ) 
            Terbosity.flow("achievements","[NOK] tracking has issue(s)");
        
        return Instance != null;
    }

    private bool checkLive(string context)
    {
        if (evalSteam()) return true;

        // A failed guard also clears Instance, so code reading it sees Steam as gone.
        logFail(context + " | steam not live, bridge disabled");
        Instance = null;
        return false;
    }

    public bool resetAll()
    {
        if (!checkLive("reset")) return false;

        log("reset hard");
        // The true argument makes Steamworks reset achievements as well as stats.
        if (!SteamUserStats.ResetAllStats(true))
        {
            logFail("reset | ResetAllStats failed");
            return false;
        }
        return true;
    }

    public bool isUnlock(DataAchievement dat)
    {
        // The identity UID is used as the Steam API name; a failed read is logged and treated as
        // locked.
        string id = dat.identity.UID;

        bool unlocked;
        if (!SteamUserStats.GetAchievement(id, out unlocked))
        {
            logFail("isUnlock:" + id + " | GetAchievement failed (unknown api name?)");
            return false;
        }
        return unlocked;
    }

    public bool unlock(DataAchievement dat)
    {
        string id = dat.identity.UID;
        if (!checkLive("unlock:" + id)) return false;

        bool already;
        if (!SteamUserStats.GetAchievement(id, out already)) return false;
        if (already)
        {
            log("unlock.already: " + id);
            return true;
        }

        // SetAchievement only changes the local state and StoreStats uploads it; either failing
        // returns false without logging.
        if (!SteamUserStats.SetAchievement(id)) return false;
        if (!SteamUserStats.StoreStats()) return false;

        log("unlock:" + id);
        return true;
    }
    
    
    public static void log(string msg)
    {
        // Normal messages go through the shared achievements logger, while failures go to a Unity
        // warning.
        TiniesAchievements.log("[steam]"+msg);
    }
    private static void logFail(string msg)
    {
        Debug.LogWarning("[tinies.achievements][steam][NOK] " + msg);
    }
}
