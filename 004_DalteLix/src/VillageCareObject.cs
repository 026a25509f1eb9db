using DalteLix.MagicAttributes;
using UnityEngine;

/// <summary>
/// Classe abstraite commune à tous les Care Object de Tinies Tales.
/// 
/// Ces Care Object sont tous liés de près à TiniesVillageObject et servent désormais d'Activités
/// </summary>
public abstract class VillageCareObject : TiniesVillageObject
{
    [Header("CareObject Common")]


    [Tooltip("Indique la nature de cet object")]
    [SerializeField, ReadOnly]
    protected string activityType = "Care_";


    [Tooltip("Indique si ce Care est actuellement actif dans le village ou non")]
    [SerializeField, ReadOnly]
    protected bool isVillageActive = false;


    //FIELDS         
    private bool _initialized;

    /// <summary>
    /// True whenever no village care is present. Subclasses return early from setupInternalEarly on
    /// it.
    /// </summary>
    public bool HardLock => !IsVillageCarePresent;

    //METHODS

    private void QueueInitialize()
    {
        // Initialize runs at most once per instance, on the first MakeAvailable. Later calls only
        // set the flag again.
        if (!_initialized)
            Initialize();

        _initialized = true;
    }

    protected virtual void Initialize()
    {
    }

    /// <summary>
    /// Joins the facebook group of the cares of the village.
    /// </summary>
    protected void sub() => TinyFacebook.sub(this);

    public virtual bool IsVillageActive() 
    {
        return isVillageActive;
    }

    public virtual void MakeAvailable() 
    {
        QueueInitialize();
        isVillageActive = true;
    }

    public virtual void MakeUnavailable() 
    {
        isVillageActive = false;
    }

    /// <summary>
    /// Freeze and UnFreeze only report isVillageActive here. Overrides act only when it is true.
    /// </summary>
    public virtual bool Freeze() 
    {
        return isVillageActive;
    }

    public virtual bool UnFreeze()
    {
        return isVillageActive;
    }

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.care);
    } 

    public override string stringify()
    {
        var final = base.stringify();

        // HardLock is the negation of IsVillageCarePresent, so exactly one of these two lines is
        // appended.
        if (HardLock)
            final += $"\nTHIS CARE OBJECT IS HARD LOCK";

        if (IsVillageCarePresent)
            final += $"\nVillage Care object is not lock";

        final += "\nActivityType: " + activityType;
        final += stringifyFormatStatus(isVillageActive, "village.active");

        return final;
    } 
}
