/*
 * Keeps village-wide progress in the save: flags for unlocked ornaments and village gameplay
 * features, plus a lantern counter and a time-cycle counter. Callers reach it through Instance,
 * which asks the save dispatcher for the current object. The counter methods mark the active save
 * dirty themselves. Flag unlocks reach setDirty only through callbacks that subUnlock attaches
 * when initMissingData runs in play mode. stringify builds a debug dump that also queries
 * population, idle and building counts from other systems.
 */
using DalteLix.Phyla;
using UnityEngine;

using selnelix.save;

namespace DalteLix.Phyla
{
    [System.Serializable]
    public class GlobalVillageFeatures : GlobalFeature
    {
        /// <summary>
        /// Looked up through SaveDispatcher.Fetch on every access rather than stored here, so it
        /// follows whichever save the dispatcher currently serves.
        /// </summary>
        public static GlobalVillageFeatures Instance => selnelix.save.SaveDispatcher.Fetch<GlobalVillageFeatures>();

        public EnumFlagPrime<VillageOrnement> ornements = new();
        public EnumFlagUnlock<GameplayFeatureVillage> featsVillage = new();

        public uint lanternCount;
        public uint villageTimeCycle;

        public void incrTimeCycleStep()
        {
            // Unsigned counter with no upper bound check.
            villageTimeCycle++;

            // With no active save the step is still counted in memory, but nothing is flagged for
            // writing.
            SaveMgr.SaveActive?.setDirty();
        }

        public uint getPopulousCount() => OisterActivityLantern.GetOisifCount();

        public int incrLanternStep()
        {
            lanternCount++;

            Terbosity.flow("lantern", $"++lantern, new count x{lanternCount}");
            // Unlike incrTimeCycleStep, a missing save here is reported as a warning rather than
            // skipped silently.
            if ( !SaveMgr.HasSave )
            {
                Debug.LogWarning($" ??? no save present when incr lantern step");
            }
            else
            {
                SaveMgr.SaveActive.setDirty();
            }

            // The unsigned count is cast to int; in the default unchecked context a count above
            // int.MaxValue comes back negative.
            return (int)lanternCount;
        }

        public override void initMissingData()
        {
            // This is the only place the unlock callbacks get attached, so flag changes mark the
            // save dirty only after this has run.
            subUnlock();
        }

        public override void resetData()
        {
            featsVillage.reset();
            ornements.reset();
        }

        private void subUnlock()
        {
            // In edit mode no callbacks are attached, so unlocks made outside play mode do not
            // mark anything dirty.
            if ( !Application.isPlaying )
            {
                return;
            }

            // The null test stops the handler from being added twice when initMissingData runs
            // again. It also skips subscribing when any other handler is already attached.
            if ( ornements.onUnlocked == null )
            {
                ornements.onUnlocked += onOrnementUnlocked;
            }

            if ( featsVillage.onUnlocked == null )
            {
                featsVillage.onUnlocked += onFeatureUnlocked;
            }
        }

        void onOrnementUnlocked(VillageOrnement v)
        {
            setDirty("ornements");
        }

        void onFeatureUnlocked(GameplayFeatureVillage feature)
        {
            Terbosity.flow("feature.unlock", $"village:{feature}");

            _ = feature;

            setDirty("village");
        }

        public override string stringify()
        {
            // Apart from the two flag sets and the two counters, every line reads live counts from
            // other systems, so the dump reflects the current game state and not only saved data.
            return base.stringify()
                + "\n" + featsVillage.stringify()
                + "\n" + ornements.stringify()
                + "\n lantern launched ? " + lanternCount
                + "\n timeCycle step x ? " + villageTimeCycle
                + "\n populous x ? " + SaveViewEvents.CountPopulationGiga()
                + "\n oisifs x ? " + SaveViewEvents.CountOisif()
                + "\n lantern pops ? " + OisterActivityLantern.GetOisifCount()
                + "\n constructed bats ? " + SaveViewEvents.GetConstructedBuildingsCount()
                + "\n lords x ? " + SaveViewEvents.CountPossibleLandlords()
                ;
        }
    }
}
