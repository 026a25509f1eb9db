/*
 * Tracks team members that stray too far from the selected brain and kills them if they stay lost
 * long enough. Each update re-classifies every member as lost or reunited, then counts down the
 * lost members' timers scaled by the Chronos time scale. Lost members are made unselectable and
 * reported through onTeamMemberLoss. Reunited ones become selectable again through
 * onTeamMemberReunion, and kills go out through onTeamMemberDeath. The component destroys itself
 * at build time unless the configuration asks for killing lost tinies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using DalteLix.Chronos;
using DalteLix.PubSub;
using DalteLix.Singleton;
using static TiniesCoreLogs;

public class LostTiniesKiller : TiniesObjectUpdateOptIn, IChronide
{
    [SerializeField, Min(0f)] private float maxDistanceFromSelected = 60f;
    /// <summary>
    /// Compared against squared distances, so no square root is needed; the default 60 gives 3600.
    /// </summary>
    [SerializeField, Eval(nameof(maxDistanceFromSelected), "{}^2")] private float maxSqrDistanceFromSelected = 60f * 60f;
    [SerializeField, Min(0f)] private float timeBeforeDeathWhenLost = 10f;

    private BrainSelector selectedGetter;
    /// <summary>
    /// Maps each lost member to its remaining seconds, and being a key here is what marks a member
    /// as lost.
    /// </summary>
    private Dictionary<BrainBase, float> deathTimers;
    /// <summary>
    /// UpdateDeathTimers fills this second buffer and swaps it with deathTimers. The live map is
    /// never changed while it is enumerated, and no new dictionary is allocated each frame.
    /// </summary>
    private Dictionary<BrainBase, float> deathTimersCopy;
    private float timeScale = 1f;

    public event Action<BrainBase, float> onTeamMemberLoss;
    public event Action<BrainBase> onTeamMemberReunion;
    public event Action<BrainBase> onTeamMemberDeath;

    protected override void build()
    {
        base.build();

        if (Game.config.lostTiniesTreatment != GameConfiguration.LostTiniesTreatment.Kill)
        {
            DestroyImmediate(gameObject);
            // Returning here means the selector and dictionaries are never created.
            return;
        }

        selectedGetter = new BrainSelector { selector = BrainSelector.SelectorType.Selected };
        deathTimers = new Dictionary<BrainBase, float>();
        deathTimersCopy = new Dictionary<BrainBase, float>();
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();

        SetActive(true);
        SingletonMono<Chronos>.instance.Subscribe(this);
        Singleton<TinyTeam>.instance.teamMemberRemoved += OnTeamMemberRemoved;         
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        SingletonMono<Chronos>.instance.Unsubscribe(this);
        Singleton<TinyTeam>.instance.teamMemberRemoved -= OnTeamMemberRemoved;
    }

    void OnTeamMemberRemoved(BrainCritterTiny member)
    {
        if (KnownAsLost(member)) OnTeamMemberReunion(member);
    }

    public void SetActive(bool value)
    {
        if (value == IsOptInUpdate) return;

        if(value) optin_update();
        else optout_update();

        // Turning off releases every lost member, making them selectable again and firing reunion
        // events.
        if (!value) ResetAll();
    }

    void ResetAll()
    {
        if(deathTimers.Count == 0) return;
        // Keys are copied first because each reunion removes its entry from deathTimers.
        foreach(var brain in deathTimers.Keys.ToArray()) OnTeamMemberReunion(brain);
    }

    void IChronide.SetTimeScale(float value, float variationRate)
    {
        timeScale = value;
    }

    protected override void optiUpdate()
    {
        base.optiUpdate();
        CheckForTooFarAwayMembers();
        UpdateDeathTimers();
    }

    void CheckForTooFarAwayMembers()
    {
        foreach (var member in Singleton<TinyTeam>.instance)
        {
            // Members that cannot get lost right now are released if they were lost. This covers
            // no selection, the selected brain itself, members of its circus and the dead.
            if (!CanGetLost(member))
            {
                if (KnownAsLost(member)) OnTeamMemberReunion(member);
            }
            else
            {
                if (IsTooFarAwayFromSelected(member))
                {
                    if (!KnownAsLost(member)) OnTeamMemberLoss(member);
                }
                else
                {
                    if (KnownAsLost(member)) OnTeamMemberReunion(member);
                }
            }
        }
    }

    bool CanGetLost(BrainBase brain)
    {
        var selected = selectedGetter.Get();
        // Missing capacities count as outside the circus and alive.
        bool InSelectedCircus() => selected.GetConcreteCapacityOfType<KappaCircusProxy>()?.Contains(brain) ?? false;
        bool IsAlive() => !(brain.GetConcreteCapacityOfType<KappaToDie>()?.IsDead() ?? false);

        return selected != null
               && brain != selected 
               && !InSelectedCircus()
               && IsAlive();
    }

    bool IsTooFarAwayFromSelected(BrainBase brain)
    {
        return (selectedGetter.Get().position - brain.position).sqrMagnitude >= maxSqrDistanceFromSelected;
    }

    bool KnownAsLost(BrainBase brain)
    {
        return deathTimers.ContainsKey(brain);
    }

    void OnTeamMemberLoss(BrainBase brain)
    {
        bool distancePluginActive = GlobalGameplayFeatures.Instance.featsExplo.isUnlock(GameplayFeatureExplo.distanceDeath);

        // With the distance death feature locked, float.MaxValue keeps the timer from reaching
        // zero in practice, and listeners get -1 to show there is no countdown.
        deathTimers.Add(brain, distancePluginActive ? timeBeforeDeathWhenLost : float.MaxValue);

        brain.SetSelectable(false);

        onTeamMemberLoss?.Invoke(brain, distancePluginActive ? timeBeforeDeathWhenLost : -1f);
    }

    void OnTeamMemberReunion(BrainBase brain)
    {
        if (deathTimers.ContainsKey(brain)) deathTimers.Remove(brain);

        brain.SetSelectable(true);

        onTeamMemberReunion?.Invoke(brain);
    }

    void UpdateDeathTimers()
    {
        deathTimersCopy.Clear();

        foreach (var kv in deathTimers)
        {
            float timer = kv.Value;
            // Example: at timeScale 0.5, a 10 second timer lasts 20 real seconds.
            timer -= Time.deltaTime * timeScale;

            // A killed member is not copied into the next map, so it drops out without the reunion
            // path: it stays unselectable and gets no reunion event.
            if (timer <= 0f) Kill(kv.Key);
            else deathTimersCopy.Add(kv.Key, timer);
        }

        var tmp = deathTimers;
        deathTimers = deathTimersCopy;
        deathTimersCopy = tmp;
    }

    void Kill(BrainBase brain)
    {
        BrainUtility.Kill(brain);
        onTeamMemberDeath?.Invoke(brain);
    }

    public override string stringify()
    {
        return base.stringify();
    }
}
