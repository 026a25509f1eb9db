/*
 * Harvesting the flower adds a timed pause before the base pickup is counted. The picking brain is
 * locked, and both it and the flower shake for harvestDuration seconds.
 */
using System.Collections;
using UnityEngine;

public class MeldalinHarvestableFlower : MeldalinDiscoverable
{
    [SerializeField] float harvestDuration = 1; 

    protected override IEnumerator ExecPrePickup()
    {
        BrainBase brain = pickupCandidate;
        bool locked = true;
        // The lock lasts until locked is set false at the end of this coroutine.
        brain.LockUntil(()=> !locked);
        brain.Appearance.SetBool("shaking", true);
        Appearance.SetBool("shaking", true);
        FmodWrapper.Instance.playGlobalEmitter("harvest_seed");

        yield return new WaitForSeconds(harvestDuration);

        brain.Appearance.SetBool("shaking", false);
        Appearance.SetBool("shaking", false);
        locked = false;
    }
}
