using System;
using UnityEngine;

/// <summary>
/// Lantern steps of the village: each step opens once enough buildings house their landlord.
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Village/lantern unlocks", order = 1)]
public class DataLanternUnlocks : TiniesScriptable
{
    public UnlockStep[] unlockSteps = new UnlockStep[0];

    [Serializable]
    public struct UnlockStep
    {
        public uint numBuildingsToUnlockStep;
    }
}
