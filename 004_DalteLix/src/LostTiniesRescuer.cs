/*
 * Brings back team members that stray too far from the selected brain by having the selected brain
 * recruit them again. Each update checks every member against a squared distance threshold and
 * acts at once, with no timer. The component destroys itself at build time unless the
 * configuration asks for rescuing lost tinies.
 */
using DalteLix.Singleton;
using UnityEngine;
using static GameConfiguration;

public class LostTiniesRescuer : TiniesObjectUpdateOptIn
{
    [SerializeField, Min(0f)] private float maxDistanceFromSelected    = 60f;
    /// <summary>
    /// Compared against squared distances; the default 60 gives 3600.
    /// </summary>
    [SerializeField, Eval(nameof(maxDistanceFromSelected), "{}^2")] private float maxSqrDistanceFromSelected = 60f * 60f;

    private BrainSelector selectedGetter;

    protected override void build()
    {
        base.build();

        if(Game.config.lostTiniesTreatment != LostTiniesTreatment.Rescue)
        {
            DestroyImmediate(gameObject);
            return;
        }

        selectedGetter = new BrainSelector { selector = BrainSelector.SelectorType.Selected };
    }

    protected override void setupInternal()
    {
        base.setupInternal();
        SetActive(true);
    }

    public void SetActive(bool value)
    {
        if (value == IsOptInUpdate) return;

        if (value) optin_update();
        else optout_update();
    }

    protected override void optiUpdate()
    {
        base.optiUpdate();
        RescueTooFarAwayMember();
    }

    void RescueTooFarAwayMember()
    {
        foreach(var member in Singleton<TinyTeam>.instance)
        {
            if (!IsValid(member) || !IsTooFarAwayFromSelected(member)) continue;

            Rescue(member);
        }
    }

    bool IsValid(BrainBase brain)
    {
        var selected = selectedGetter.Get();
        // If the selected brain has no KappaCircusProxy, the null comparison is false and no
        // member is rescued. A member without a KappaToDie counts as alive.
        return selected is not null
               && brain != selected
               && selected.GetConcreteCapacityOfType<KappaCircusProxy>()?.Contains(brain) == false
               && brain.GetConcreteCapacityOfType<KappaToDie>()?.IsDead() != true;
    }

    bool IsTooFarAwayFromSelected(BrainBase brain)
    {
        return (selectedGetter.Get().position - brain.position).sqrMagnitude >= maxSqrDistanceFromSelected;
    }

    void Rescue(BrainBase member)
    {
        selectedGetter.Get().GetConcreteCapacityOfType<KappaToRecruit>()
            .Recruit(new BrainBase[] { member }, true);
    }   
}
