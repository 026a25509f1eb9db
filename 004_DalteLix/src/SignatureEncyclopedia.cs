using System.Collections.Generic;
using UnityEngine;

/**
 * recueillage des métiers (signature assoc) 2.0.26
 *
 * autre suggestion
 * petite couleur vert pour le slot avec metamorghose / artefact validé
 * documentation -> doc scroll / englyph
 * le doc peut servir dans plusieur devise // glyphe - texture // scroll
solution propsée : train de message ( ici, dans un doc (englyph/scroll))
 * 
 * artefact valider -> à quoi vais servir ; différent pour chaque
 * 
 * combine->debloque artefact le jouet, pour les autres
 * debloque l'esprit gourmand, tournover le merlie moltitude.
 *
 * les docs peuvent debloquer des outils
 * chercheur el gentil (voir wallet)
 * comme la powercharge se tombe,comem le son de l'officiant
 'le menu de visu de l'encyclo sert pour les flowers, 
 le son d'achievement peut etre quelquesoit le resultat'
 */



/*   # TINIES WORLD #  
 *         FILE       
 * 
 *  signature encyclopedia
 * 
 *  are dossiers for collectables in game items|things.
 *  they are references for book items and name of file are utilized for
 *  saves files when new things are collected.
 */
public abstract class SignatureEncyclopedia : SignatureFactory
{
    /// <summary>
    /// Private and only serialized. No member of this class reads it.
    /// </summary>
    [SerializeField]
    [TextArea]
    private string comment;
    public SignatureUi ui;
    public TinyBiome biome;

    // if used as dependency item while unlocking, if true, number is added
    // use this property to count-max on big codex (eg gewixx monitor III)
    // this property can be also use (to other purposes) on codex object as it does not carry dependencies itself
    [SerializeField]
    private int unlockQuantity = 1;
    /// <summary>
    /// When false, doUnlockDependencies adds nothing even if unlockedItems is filled.
    /// </summary>
    public bool autoAddDependenciesItems = true;
    /// <summary>
    /// Items added to the encyclopedia along with this one.
    /// </summary>
    public List<SignatureEncyclopedia> unlockedItems = new List<SignatureEncyclopedia>();
    /// <summary>
    /// either quantity (identity tinies)
    /// it can be count (identity objects)
    /// 
    /// a super tiny brings sometime many specials
    /// 
    /// this value shouldnt be here? it would be better to be on the item asset as UnlockQuantity
    /// </summary>
    public int UnlockQuantity
    {
        // Read-only in code. It is set only through the serialized field.
        get { return this.unlockQuantity; }
    }

    /// <summary>
    /// Both of these read identity.meta, so the name is the enum name.
    /// </summary>
    public virtual string getDiscoveryTypeName()
    {
        return this.identity.meta.ToString();
    }

    public virtual MetaType getDiscoveryType()
    {
        return this.identity.meta;
    }

    /// <summary>
    /// True once at least one entry is listed, null entries included.
    /// </summary>
    public bool HasUnlockDependencies
    {
        get
        {
            if (unlockedItems.Count <= 0) return false;
            return this.unlockedItems.Count > 0;
        }
    }

    public bool hasDependency(SignatureEncyclopedia sign)
    {
        if (this.unlockedItems == null) return false;
        foreach (SignatureEncyclopedia depend in this.unlockedItems)
        {
            if (depend == sign) return true;
        }

        return false;
    }

    /// <summary>
    /// Adds only the direct entries. Null entries are warned about and skipped. A self reference is
    /// logged as an error and skipped, so it cannot loop here.
    /// </summary>
    public void doUnlockDependencies()
    {
        if (!this.HasUnlockDependencies) return;
        if (!this.autoAddDependenciesItems) return; // some codex does not auto add dependencies
        foreach (SignatureEncyclopedia item in this.unlockedItems)
        {
            if (item == null)
            {
                Debug.LogWarning("item is null in unlockedItems[] ? " + this, this);
                continue;
            }
            if (item == this) Debug.LogError("INFLOOP, remove self ref in dependencies", this);
            else
            {
                Encyclopedia.Instance.AddItem(item);
            }
        }
    }

    /// <summary>
    /// Sealed, so the factory type always comes from the meta.
    /// </summary>
    public sealed override System.Type getFactoryType()
    {
        return this.getFactoryTypeFromMeta();
    }

    /// <summary>
    /// compare deux signature based
    /// normalement intancer, on devrait avoir même pointage
    /// </summary>
    /// <param name="sign"></param>
    /// <returns></returns>
    public bool compare(SignatureEncyclopedia sign)
    {
        // Matches the same asset or an equal identity. sign must not be null.
        if (sign == this) return true;
        if (sign.identity.compare(this.identity)) return true;
        return false;
    }



}
