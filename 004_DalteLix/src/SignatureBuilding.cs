/*
 * A buildable signature with building visuals, placement flags, a landlord and a set of localized
 * dialog keys. Presence in the world is checked first among OisterBuildable instances in the
 * TinyFacebook group, then through the factory browse by identity. The static getSignPower maps a
 * gameplay power to a building through GuardianData. It finds the sign for the power, then fetches
 * the building signature again by that sign's sub, and throws when no sub is available.
 */
using System;
using UnityEngine;


/// <summary>
/// for each type & upgrade, create a instance
/// 
/// 
///  #def11
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Signatures/building", order = 1)]
public class SignatureBuilding : SignatureBuildable
{
    [Header("visual design")]
    public Color tintDefault;
    public DataColorPalette palette;

    public bool HasColors => palette != null && palette.colors.Length != 0;

    public bool InstancePresence // un sign ne devrait pas etre sur un seul instance, mais archytectural simple
    {
        get
        {
            // A scene instance that references this asset is enough to return true.
            foreach (var instance in TinyFacebook.getGroup<OisterBuildable>() )
            {
                if (instance.signature == this) return true;
            }
            // Otherwise the result is true only when the factory for this identity's meta returns
            // an object.
            return SignatureFactory.browse(this.Identity) != null;
        }
    } 
    
    public Sprite icon;
    public SignatureVariant[] variants;
    
    [Header("placement")]
    public bool canBeRemoved;
    public bool canHaveMultipleInstances;

    [Header("village")]
    public string hintAfterConstruction;
    [Tooltip("le merlie landlord de ce bat")]
    public SignatureTiny landlord;

    [Header("dialogs:village")]
    public TinyActivity dialog_activity;

    

    [Serializable]
    public struct TinyActivity
    {
        /// <summary>
        /// Each field is a key for the chara localization sheet.
        /// </summary>
        [LocalizationAttribute(TiniesLanguages.SheetIdentity.chara)] public string stump_activity_prologue;
        [LocalizationAttribute(TiniesLanguages.SheetIdentity.chara)] public string stump_activity_first;
        [LocalizationAttribute(TiniesLanguages.SheetIdentity.chara)] public string stump_activity_no_content;
        [LocalizationAttribute(TiniesLanguages.SheetIdentity.chara)] public string stump_activity_intro;
        [LocalizationAttribute(TiniesLanguages.SheetIdentity.chara)] public string stump_activity;
        [LocalizationAttribute(TiniesLanguages.SheetIdentity.chara)] public string stump_activity_fail;
        [LocalizationAttribute(TiniesLanguages.SheetIdentity.chara)] public string stump_activity_exit;
        [LocalizationAttribute(TiniesLanguages.SheetIdentity.chara)] public string stump_activity_disabled;
        [LocalizationAttribute(TiniesLanguages.SheetIdentity.chara)] public string stump_activity_allCollected;
    }
    
    public static SignatureBuilding getSignPower(GameplayFeaturePower pwr)
    {
        string signSub = null;
        var sign = GuardianData.Instance.powers.GetBuildingSignByPower(pwr);
        // A missing sign is only logged here. signSub stays null, so the throw below still fires.
        if (sign == null)
        {
            Debug.LogError("no building signature found for pwr : " + pwr.ToString());
        }
        else
        {
            signSub = sign.IdentitySub;
        }

        if (string.IsNullOrEmpty(signSub)) throw new System.NotImplementedException("can't get buildling of pwr : " + pwr.ToString());

        return getSignatureBySub(signSub);
    }

    static SignatureBuilding getSignatureBySub(string sub)
    {
        // Looks the building up again under MetaType.building by its sub, rather than returning
        // the sign found above.
        return GuardianData.Instance.getSignature<SignatureBuilding>(MetaType.building, sub);
    }
}
