/*
 * Ornament signature whose variants are built by FactoryOrnament from a variant sub path. The
 * ornament kind is not stored; it is read from the suffix of the asset name. Per-variant icon,
 * encyclopedia entry and background colour come from arrays indexed by the same variant index.
 * logFlag is a debug helper that prints the set bits of a VillageOrnement value.
 */
using System;
using UnityEngine;

/// <summary>
/// UID REF of all ornaments and variant.
/// Of types : Mobiles, Garlands, Lamps, ...
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Signatures/ornaments", order = 1)]
public class SignatureOrnament : SignatureRandomPool
{
    [Serializable]
    public enum OrnamentType { none, mobiles, garlands, lamps }
    [LocalizationAttribute(TiniesLanguages.SheetIdentity.ui)]
    public string localization_uid;
    
    //LOD
    public SignatureEncyclopedia[] ornamentsSignatures;
    
    //UI
    public Color[] uiBgColors;
    

    /// <summary>
    /// Returns the first enum value, in value order starting with none, whose name ends the asset
    /// name. For example, an asset named "x_lamps" gives lamps. With no matching suffix it logs an
    /// error and returns none.
    /// </summary>
    public OrnamentType OrnementType
    {
        get
        {
            var ornamentTypes = (OrnamentType[])Enum.GetValues(typeof(OrnamentType));
            foreach(OrnamentType ot in ornamentTypes)
            {
                bool isIt = name.EndsWith(ot.ToString());
                if (isIt)
                    return ot;
            }
            
            Debug.LogError("none ornement type ??");
            return OrnamentType.none;
        }
    }

    public bool match(OrnamentType ot)
    {
        return name.EndsWith(ot.ToString());
    }

    public override IFactoryRandomPoolObject extractRandom()
    {
        string path = getSubPathForRandomVariant();
        return FactoryOrnament.get().extract(path);
    }

    public override IFactoryRandomPoolObject extractSpecific(int index)
    {
       return FactoryOrnament.get().extract(getSubPathForVariant(index));
    }

    public Sprite getIconForVariant(int variantIndex)
    {
        // The index must be valid for ornamentsSignatures. The sprite follows that entry's UI
        // default-icon fallback.
        return ornamentsSignatures[variantIndex].ui.getDefaultIcon();
    }
    
    public Color getUIBgColorForVariant(int variantIndex)
    {
        // Uses the same variant index as ornamentsSignatures, so both arrays are read in variant
        // order.
        return uiBgColors[variantIndex];
    }

    public SignatureEncyclopedia getEncycloSignatureForVariant(int variantIndex)
    {
        return ornamentsSignatures[variantIndex];
    }

    public static void logFlag(VillageOrnement o)
    {
        string str = typeof(VillageOrnement).ToString()+":";
        // Treats VillageOrnement as flags, testing bit i for each i from 0 to the value count
        // minus one. For example, with bits 0 and 2 set, two ",name" parts are appended.
        for (int i = 0; i < Enum.GetValues(typeof(VillageOrnement)).Length; i++)
        {
            VillageOrnement type = (VillageOrnement)(1 << i);
            bool fl = o.HasFlag(type);
            str += fl ? ","+type.ToString() : "";
        }
        
        Debug.Log(str);
    }

}
