using System.Collections.Generic;
using FMODUnity;
using selnelix.save;
using UnityEngine;

/// <summary>
/// The game's sound. Its global emitters are the StudioEventEmitter of its children, called by
/// the name of their object. One lives for the whole run (made bare when the scenes hold none).
/// </summary>
public class FmodWrapper : MonoBehaviour
{
    private static FmodWrapper instance;

    public static FmodWrapper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindAnyObjectByType<FmodWrapper>(FindObjectsInactive.Include);
            }
            if (instance == null)
            {
                instance = new GameObject(nameof(FmodWrapper)).AddComponent<FmodWrapper>();
            }
            return instance;
        }
    }

    /// <summary>
    /// The music layers of the village events.
    /// </summary>
    public enum VillageEvents
    {
        None,
        CO10,
    }

    private VillageEvents villageEvent;
    public struct MusicParams
    {
        public FMODBiome biomeName;
        public FMODBiomeState biomeState;
    }

    public FmodTrackerGlobalParameter mute_music = new("mute_music"), fmBiomes = new("biome"), fmBiomePhases = new("biome_phase"),
        isTinyMoving = new("is_tiny_moving"), mute_ambience = new("mute_ambience"), ambience = new("ambience"),
        happiness_progress = new("happiness_progress"), biome_change_by_foot = new("biome_change_by_foot"),
        giga_presence = new("giga_presence"), umbrella = new("umbrella"), is_sliding = new("is_sliding"),
        is_diving = new("is_diving"), is_underground = new("is_underground"), is_grappling = new("is_grappling"),
        redcar = new("redcar"), fridge = new("fridge");

    public FmodTrackerGlobalParameter[] globalSpecials = new FmodTrackerGlobalParameter[0];
    public string musicParamCircus = "circus";

    /// <summary>
    /// The music emitter: the global emitter "music", null when the scenes hold none.
    /// </summary>
    public StudioEventEmitter musicEmitter => emitters.TryGetValue("music", out var emitter) && emitter != null ? emitter : null;

    /// <summary>
    /// The music phases of the biomes, kept in the active save; null without one.
    /// </summary>
    public SndBiomes Biomes => SaveDispatcher.Fetch<SndBiomes>();

    public void setIsTinyMoving(int moving)
    {
        isTinyMoving.setValue(moving);
    }

    private readonly Dictionary<string, StudioEventEmitter> emitters = new Dictionary<string, StudioEventEmitter>();

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        refresh();
    }

    /// <summary>
    /// Reads the global emitters again from the children.
    /// </summary>
    public void refresh()
    {
        emitters.Clear();
        foreach (var emitter in GetComponentsInChildren<StudioEventEmitter>(true))
        {
            emitters[emitter.gameObject.name] = emitter;
        }
    }

    /// <summary>
    /// Every global emitter that plays stops.
    /// </summary>
    public void SetupSilence()
    {
        foreach (var emitter in emitters.Values)
        {
            if (emitter != null && emitter.IsPlaying())
            {
                emitter.Stop();
            }
        }
    }

    /// <summary>
    /// The village music plays the layer of that event (None: the village's own).
    /// </summary>
    public void SetVillageEvent(VillageEvents ev)
    {
        villageEvent = ev;
    }

    public void playGlobalEmitter(string uid)
    {
        var emitter = getGlobalEmitter(uid);
        if (emitter != null)
        {
            emitter.Play();
        }
    }

    /// <summary>
    /// Plays an emitter of the scene (a local one); uid names it in the warning when there is none.
    /// </summary>
    public static void sfx_jingles_village_feature()
    {
        Instance.playGlobalEmitter("jingles_village_feature");
    }

    public void stopGlobalEmitter(string uid)
    {
        var emitter = getGlobalEmitter(uid);
        if (emitter != null)
        {
            emitter.Stop();
        }
    }

    /// <summary>
    /// Plays an emitter of the scenes rather than a global one; context tells the log who asked.
    /// </summary>
    public void playSpecificEmitter(StudioEventEmitter emitter, string context)
    {
        if (emitter == null)
        {
            Debug.LogWarning("fmod : no emitter to play " + context, this);
            return;
        }
        emitter.Play();
    }

    public void playEmitterSFX(StudioEventEmitter emitter, string context) => playSpecificEmitter(emitter, context);

    public void stopSpecificEmitter(StudioEventEmitter emitter, string context)
    {
        if (emitter == null)
        {
            Debug.LogWarning("fmod : no emitter to stop " + context, this);
            return;
        }
        emitter.Stop();
    }

    private StudioEventEmitter getGlobalEmitter(string uid)
    {
        if (emitters.TryGetValue(uid, out var emitter) && emitter != null)
        {
            return emitter;
        }
        Debug.LogWarning("fmod : no global emitter " + uid, this);
        return null;
    }
}
