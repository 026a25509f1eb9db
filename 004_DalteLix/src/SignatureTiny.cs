/*
 * Signature for a merlie: its building, power icons, localized texts, optional recipe and
 * portrait. Its identity sub also serves as its job. overrideJob rewrites that identity, and
 * browse finds a live critter by that job. The class also serves as a selector item by returning
 * itself and its UI data.
 */
using UnityEngine;

/// <summary>
/// instance of merlie scriptable
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Signatures/tiny", order = 1)]
public class SignatureTiny : SignatureAnimal, iSelectorItem
{
    [Header("job/bat")]
    public SignatureBuilding building;

    [Header("power unlock & upgrade")]
    public Sprite fb_unlock_power_icon;
    public Sprite fb_upgrade_power_icon;

    [SerializeField]
    [Localization(TiniesLanguages.SheetIdentity.none)]
    [Tooltip("when upgrade power of this merlie")]
    private string power_upgrade_uid;

    public string Power_Upgrade_Desc
    {
        // Resolved through the localization query on every read, with no caching.
        get => TiniesLocalizationQuery.extractParsed(power_upgrade_uid);
    }
    [Header("Vestiaire")] 
    public bool vestiaire;
    public Sprite ui_icon_job;

    [Header("Recipe")]
    [SerializeField]
    private SignatureRecipe _recipe;
    public SignatureRecipe recipe => _recipe;

    /// <summary>
    /// A deprecated recipe counts as no recipe.
    /// </summary>
    public bool HasRecipe => recipe != null && !recipe.IsDeprecated;

    [Header("UI")]
    [SerializeField] private GameObject _portrait;
    public GameObject portrait => _portrait;
    

    [Header("village")]
    [Localization(TiniesLanguages.SheetIdentity.chara)]
    [Tooltip("when merlie is homeless")]
    public string talk_waiting_homeless;
    [Localization(TiniesLanguages.SheetIdentity.chara)]
    [Tooltip("first time talking to this merlie")]
    public string talk_meeting_first;
    

    /// <summary>
    /// Overwrites both meta and sub, so the signature's identity changes along with its job.
    /// </summary>
    public void overrideJob(string job)
    {
        identity.meta = MetaType.tiny;
        identity.sub = job;
    }

    public DataSignature getSignature()
    {
        return this;
    }

    public SignatureUi getUiData()
    {
        return ui;
    }

    public bool isJob(string job)
    {
        // The job is compared through isSub, the same field that overrideJob writes.
        return isSub(job);
    }

    public static SignatureTiny GetDataBySub(string sub)
    {
        // Looks the sub up among tiny-meta signatures through GuardianData.
        return GuardianData.Instance.getSignature<SignatureTiny>(MetaType.tiny, sub);
    }
    
    public static BrainCritterTiny browse(string job)
    {
        // Returns the first critter in the tiny group whose signature matches the job, or null
        // when none does.
        foreach(var t in TinyFacebook.getGroup<BrainCritterTiny>())
        {
            if (t.signature.isJob(job))
                return t;
        }
        return null;
    }
}
