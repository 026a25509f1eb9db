/*
 * Keeps one inspector record per guardian power and answers questions about it. Each record ties a
 * power value to a tiny signature, which supplies its building, and to the fossils that go with
 * it. A power is ready to unlock only when its feature job is unlocked and every one of its
 * fossils is in the encyclopedia. stringify gathers the basic and upgraded save state, the kappa
 * capacity and the fossil progress into one debug text.
 */
using System;
using System.Linq;
using selnelix.save;
using UnityEngine;

public class GuardianPowers : MonoBehaviour
{

    [Header("pouvoirs v2")]
    public PowerV2[] powersV2;

    /// <summary>
    /// Goes through getPowerDetails, so it returns null when no record holds this exact power.
    /// </summary>
    public SignatureBuilding GetBuildingSignByPower(GameplayFeaturePower power)
    {
        var powerDetails = getPowerDetails(power);
        if (powerDetails != null)
        {
            return powerDetails.building;
        }
        return null;
    }
    
    /// <summary>
    /// A linear scan with exact equality, not HasFlag. The first matching record wins, so any later
    /// duplicate is never returned. Returns null on no match.
    /// </summary>
    public PowerV2 getPowerDetails(GameplayFeaturePower power)
    {
        foreach (var pp in powersV2)
        {
            if (pp.power == power)
            {
                return pp;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same first-match scan as getPowerDetails. A power with no record reads as not
    /// available instead of null.
    /// </summary>
    public bool isAvailableForUnlock(GameplayFeaturePower power)
    {

        foreach (var pp in powersV2)
        {
            if (pp.power == power)
            {
                return pp.HasEverythingToUnlock;
            }
        }


        return false;
    }


    [Serializable]
    public class PowerV2
    {
        public GameplayFeaturePower power;
        public SignatureTiny tiny;
        public SignatureFossil[] fossils;

        public SignatureBuilding building
        {
            get => tiny.building;
        }
        
        public bool IsUnlocked => SaveViewEvents.isPowerV2Unlocked(power);

        /// <summary>
        /// Finds the brain through the tiny's IdentitySub and returns false when it isn't a
        /// BrainCritterTiny. Flags are tested in the order umbrella, grappler, miner, diver, and
        /// the first set flag decides. For example, umbrella plus miner only checks
        /// KappaToUseUmbrella2.
        /// </summary>
        public bool HasKappaUpg
        {
            get
            {
                BrainCritterTiny tbrain = SignatureTiny.browse(tiny.IdentitySub) as BrainCritterTiny;
                if (tbrain == null)
                {
                    return false;
                }

                if (power.HasFlag(GameplayFeaturePower.powerUmbrella))
                {
                    return tbrain.HasCapacityOfType<KappaToUseUmbrella2>();
                }

                if (power.HasFlag(GameplayFeaturePower.powerGrappler))
                {
                    return tbrain.HasCapacityOfType<KappaToSwing2>();
                }

                if (power.HasFlag(GameplayFeaturePower.powerMiner))
                {
                    return tbrain.HasCapacityOfType<KappaToMine2>();
                }

                if (power.HasFlag(GameplayFeaturePower.powerDiver))
                {
                    return tbrain.HasCapacityOfType<KappaToDive2>();
                }

                return false;
            }
        }

        /// <summary>
        /// Every check must hold. A failed job unlock stops the check before any fossil is looked
        /// at.
        /// </summary>
        public bool HasEverythingToUnlock
        {
            get
            {
                var features = GlobalGameplayFeatures.Instance;
                if (!features.featsJobs.isUnlock(power))
                {
                    return false;
                }

                // Without this guard, an empty fossil array would pass the loop and count as
                // unlockable. Here it never does.
                if (this.fossils.Length == 0)
                {
                    return false;
                }
                foreach (var fb in this.fossils)
                {
                    if(!Encyclopedia.Instance.Contains(fb))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public string stringify()
        {
            string r=string.Empty;

            r+="power:"+power;

            bool isBasic = SaveViewEvents.isPowerUnlocked(power);
            r+="\n";
            r+=(isBasic?"✓":"×")+" BASIC";
            

            bool isUpgraded = SaveViewEvents.isPowerV2Unlocked(power);
            r+="\n";
            r+=(isUpgraded?"✓":"×")+" UPGRADED";
            r+="\nKappaUpgraded attached? "+this.HasKappaUpg;

            // The fossil list is only shown while the upgrade is still locked.
            if (isUpgraded == false)
            {
                r+="\n[fossils to find] x"+fossils.Length;
                foreach (var sf in fossils)
                {
                    bool hasIt = Encyclopedia.Instance.Contains(sf);
                    r+="\n - "+sf+" : "+(hasIt?"COLLECTED":"UNKNONW");
                }
            }
            return r;
        }
    }

}
