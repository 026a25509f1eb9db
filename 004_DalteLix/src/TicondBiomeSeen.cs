/*
 * Condition is met once the serialized biome counts as discovered in the event save view.
 */
using System;
using DalteLix.Tico;
using UnityEngine;
using static TicondUIHelp;

[Serializable]
public class TicondBiomeSeen : Ticond
{
    [SerializeField] TinyBiome biome;
    protected override bool EvalSatisfied(){
        return SaveViewEvents.HasDiscoveredBiome(biome);
    }
    /// <summary>
    /// Appends the live discovery result to the base debug text; it is queried again here rather
    /// than cached.
    /// </summary>
    public override string stringify(){
        return base.stringify() + " discovered?"+SaveViewEvents.HasDiscoveredBiome(biome).ToString();
    }
}
