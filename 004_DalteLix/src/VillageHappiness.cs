using System;
using selnelix.save;
using UnityEngine;

/// <summary>
/// Happiness of the village: a bar that fills level after level as the tinies are cared for.
/// </summary>
public class VillageHappiness : MonoBehaviour
{
    [Serializable]
    public class HappinessSaveData : SaveBlobBase
    {
        public float currentHappinessBar;
        public int currentHappinessLvl;

        public HappinessSaveData() : base(nameof(HappinessSaveData)) { }
    }
}
