/*
 * Keeps the music phase for each sound biome and drives FMOD global parameters through
 * FmodWrapper. The biomes list holds one entry per FMODBiome; it is saved as a blob under
 * sndBiomeSuid and rebuilt when its count no longer matches the enum. Entering a biome sets the
 * biome parameter, applies that biome's stored phase (after any power override) and records the
 * discovery. Phase changes for other biomes are stored but sent to FMOD only for the active biome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.SceneManagement;
using static SdStatics;
using Object = UnityEngine.Object;

[Serializable]
public class SndBiomes : iTinyBlob
{
   
    //backup
    [SerializeField]
    public List<BiomeAssoc> biomes = new List<BiomeAssoc>();
    
    [Serializable]
    public class BiomeAssoc
    {
        public FMODBiome biome;
        public FMODBiomeState phase;

        public bool isBiome(FMODBiome o)
        {
            return biome == o;
        }

        public override string ToString()
        {
            return biome.ToString() + " > " + phase.ToString();
        }
    }

    
    public const string sndBiomeSuid = "snd#BGM";
    /// <summary>
    /// Set by playBiome; setBiomePhase compares against it to decide whether to send the phase
    /// parameter.
    /// </summary>
    private FMODBiome active;

    public int CountBiomes
    {
        // Number of declared enum values, used to detect a stored list built from a different
        // biome set.
        get => Enum.GetValues(typeof(FMODBiome)).Length;
    }

    public int getBiomeIndex(string biomeName)
    {
        for (int i = 0; i < biomes.Count; i++)
        {
            // Returns the first entry whose lowercased biome name contains the given text, or -1
            // when none does.
            if (biomes[i].biome.ToString().ToLower().Contains(biomeName) )
                return i;
        }
        return -1;
    }

    public SndBiomes()
    {
        // A new instance starts with every biome at intro, then registers itself as a blob with
        // the active save if one exists.
        resetData();
        SaveMgr.SaveActive?.injectBlob(this);
    }

    public string GetSerialUid()
    {
        return sndBiomeSuid;
    }

    public FMODUnity.StudioEventEmitter musicEmitter
    {
        get => FmodWrapper.Instance.musicEmitter;
    }

    public FmodTrackerGlobalParameter mute_music
    {
        get => FmodWrapper.Instance.mute_music;
    }

    public FmodTrackerGlobalParameter fmBiomes
    {
        get => FmodWrapper.Instance.fmBiomes;
    }
    
    public FmodTrackerGlobalParameter fmBiomePhases
    {
        get => FmodWrapper.Instance.fmBiomePhases;
    }
    

    public void mute(bool mute)
    {
        // Sends 1 to mute and 0 to unmute through the mute parameter.
        mute_music.setValue(mute ? 1 : 0);
    }

    /// <summary>
    /// switch biome
    /// </summary>
    public void onEnterBiome(InfoConnector conn)
    {
        // Destinations that are not region miomes leave the music unchanged: the editor logs a
        // warning, a build logs an error.
        if (!BiomeHandle.isRegionMiome(conn.Destination))
        {
            if (Application.isEditor)
            { Debug.LogWarning("can't solve sound biome in non-regions scenes : " + conn.Destination); }
            else
            { Debug.LogError("can't solve sound biome for non-regions destination ? " + conn.Destination); }
            return;
        }
        
        BiomeHandle handle = MiomesStreamer.getMiomeHandleByMiomeUid(conn.Destination);
        // The biome is first guessed from the connector's biome text. A connector sound biome
        // other than prologue overrides that guess, so prologue means no override.
        FMODBiome biomeFromConnector = getSdBiomeFromConnector(conn);
        if (conn.sound.biome != FMODBiome.prologue)
        {
            biomeFromConnector = conn.sound.biome;
        }
        onEnterBiome(biomeFromConnector);
    }

    public void onEnterBiome(FMODBiome biome)
    {
        playBiome(biome);
        // The discovery is recorded even when playBiome returns early because no emitter exists.
        SaveViewEvents.discoverBiome(SdStatics.convert(biome));
    }

    private void playBiome(FMODBiome biome)
    {
        // Without a music emitter nothing changes, not even active.
        if (musicEmitter == null)
        {
            return;
        }

        active = biome;

        int index = getBiomeIndex(biome.ToString());
        BiomeAssoc biomeRef = biomes[index];

        //play param per track
        fmBiomes.setValue(biome.ToString());
        // Re-applies the stored phase through setBiomePhase so power overrides are checked;
        // because active was just set, the phase is also sent.
        setBiomePhase(biomeRef.biome, biomeRef.phase);
        DebugFmod.logEmitterEvent("biome:["+biome.ToString()+"] phase:["+biomeRef.phase.ToString()+"]", musicEmitter);
    }

    public void setBiomePhase(FmodWrapper.MusicParams param)
    {
        setBiomePhase(param.biomeName, param.biomeState);
    }

    private void setBiomePhase(FMODBiome biome, FMODBiomeState phase)
    {
        int index = getBiomeIndex(biome.ToString());
        BiomeAssoc biomeRef = biomes[index];
        // The overridden phase is the one stored, so it persists for later visits to this biome.
        biomeRef.phase = checkOverridePhase(biome,phase);
        if (biomeRef.isBiome(active))
        {
            fmBiomePhases.setValue(biomeRef.phase.ToString());
            DebugFmod.logEmitterEvent("biome:["+biome.ToString()+"] phase:["+biomeRef.phase.ToString()+"]", musicEmitter);
        }
    }
    
    //merlie powers overrides
    private FMODBiomeState checkOverridePhase(FMODBiome biome, FMODBiomeState phase)
    {
        // Without GlobalGameplayFeatures the requested phase passes through unchanged.
        if (GlobalGameplayFeatures.Instance == null) return phase;
        
        //checkout 
        switch (biome)
        {
                
            // Desert is forced to phase_1 once powerMiner is unlocked, and canopy to phase_2 once
            // powerGrappler is. Other biomes keep the requested phase; for example, canopy intro
            // with grappler unlocked becomes phase_2.
            case FMODBiome.desert:
                if (GlobalGameplayFeatures.Instance.featsJobs.isUnlock(GameplayFeaturePower.powerMiner))
                    phase = FMODBiomeState.phase_1;
                break;
            case FMODBiome.canopy:
                if (GlobalGameplayFeatures.Instance.featsJobs.isUnlock(GameplayFeaturePower.powerGrappler))
                    phase = FMODBiomeState.phase_2;
                break;
        }
        
        return phase;
    }

    public void debugData()
    {
        if (biomes.Count != CountBiomes)
        {
            resetData();
        }
    }

    public void reactDeserialization()
    {
        // After loading, a count mismatch resets every phase to intro; a matching count keeps the
        // loaded phases.
        if (biomes.Count != CountBiomes)
        {
            resetData();
        }
    }

    public void resetData()
    {
        //BIOMES
        biomes.Clear();
        string[] biomesNames = Enum.GetNames(typeof(FMODBiome));
        for (int i = 0; i < biomesNames.Length; i++)
        {
            biomes.Add(new BiomeAssoc()
            {
                biome = (FMODBiome)i,
                phase = FMODBiomeState.intro
            });
        }
    }

    public string stringify(bool refresh)
    {
        // Debug text: the count and the active biome first, then one "biome@phase" line per entry.
        string vw = "BGMs x" + biomes.Count;
        vw += "\t(ACTIVE)" + active.ToString();
        foreach (var b in biomes)
        {
            vw += "\n  " + b.biome.ToString() + "@" + b.phase.ToString() + "";
        }

        return vw;
    }

    public FMODBiome getSdBiomeFromConnector(InfoConnector conn)
    {
        string[] biomesNames = Enum.GetNames(typeof(FMODBiome));
        for (int i = 0; i < biomesNames.Length; i++)
        {
            // Returns the first enum name, in declaration order, found inside the lowercased
            // connector biome text, or prologue if none is. For example, "Desert_North" contains
            // "desert".
            if (conn.Biome.ToLower().Contains(biomesNames[i]))
                return (FMODBiome)i;
        }

        return FMODBiome.prologue;
    }

    public FMODBiome getSdBiomeFromScene( Scene sc )
    {
        string[] biomesNames = Enum.GetNames(typeof(FMODBiome));
        for (int i = 0; i < biomesNames.Length; i++)
        {
            // Same matching as for connectors, applied to the lowercased scene name.
            if (sc.name.ToLower().Contains(biomesNames[i]))
                return (FMODBiome)i;
        }

        return FMODBiome.prologue;
    }
}
