using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Layouts;

/// <summary>
/// runtime layer over the <see cref="RebindHelper.Slot"/> set: wires the slots onto the actions,
/// maps physical keys, runs interactive rebinds and persists them to disk.
/// </summary>
public class Rebinder
{
    private TiniesInputUniversalMapping.CritterActions actions;

    /// <summary>
    /// A separate shipped-only layer, so IsRebound can compare against it. `current` carries the
    /// user file on top of the same defaults.
    /// </summary>
    readonly public RebindDefault defaults = new();
    readonly public RebindCustom current = new();

    public RebindHelper.Slot[] Slots => current.slots;
    public bool HasCustom => RebindCustom.HasFile;

    // action maps this rebinder has wired
    static readonly HashSet<InputActionMap> assigned = new();

    // rebind state (null when idle)
    InputActionRebindingExtensions.RebindingOperation op;

    // hard -> key, indexed by Key value (None where no slot has that hard key).
    UnityEngine.InputSystem.Key[] table;

    public Rebinder(TiniesInputUniversalMapping.CritterActions c)
    {
        actions = c;

        // current.load() also reapplies the shipped file, because RebindCustom derives from
        // RebindDefault.
        defaults.load();
        current.load();

        // the map is disabled while bindings are added
        var map = actions.buttonStart.actionMap;
        assigned.Add(map);
        // The map's prior enabled state is restored once the bindings are added.
        var enabled = map.enabled;
        if (enabled) map.Disable();

        // this is an other layer, that simply remaps the slots to actions
        assign();
        buildLookup();

        if (enabled) map.Enable();
    }

    /// <summary>the slot of a pad button</summary>
    public RebindHelper.Slot get(RebindHelper.Pad pad) => current.get(pad);

    public RebindHelper.Slot get(UnityEngine.InputSystem.Key hard) => current.get(hard);

    /// <summary>
    /// Map a hardcoded key to the key its slot currently uses.
    /// <para>
    /// Returns <see cref="UnityEngine.InputSystem.Key.None"/> when no
    /// slot has that hardcoded key - the caller does the neutral handling.
    /// </para>
    /// </summary>
    public UnityEngine.InputSystem.Key lookup(UnityEngine.InputSystem.Key hard)
    {
        var i = (int)hard;
        // Zero is None, and out-of-range values cannot index the table. Both give None.
        if (table == null || i <= 0 || i >= table.Length)
            return UnityEngine.InputSystem.Key.None;
        return table[i];
    }

    /// <summary> display label of the key standing in for this hardcoded key. "" for unbound. </summary>
    public string label(UnityEngine.InputSystem.Key hard)
    {
        return RebindHelper.label(lookup(hard));
    }

    /// <summary>rebuilds the hard -> key map from the current slots</summary>
    void buildLookup()
    {
        // Sized once to the largest Key value and reused on every rebuild. Hard keys that no slot
        // owns stay None after the clear.
        int max = 0;
        foreach (Key k in Enum.GetValues(typeof(Key)))
            max = Math.Max(max, (int)k);
        table ??= new Key[max + 1];

        Array.Clear(table, 0, table.Length);

        foreach (var s in Slots)
        {
            if (s.hard == Key.None)
                continue;
            table[(int)s.hard] = s.key;
        }
    }

    /// <summary> does this slot's key differ from the shipped defaults ? </summary>
    public bool IsRebound(RebindHelper.Slot s)
    {
        var def = defaults.get(s.bind);
        // A bind that the defaults lack counts as not rebound.
        return def != null && def.key != s.key;
    }

    /// <summary> has the player moved it off its hardcoded key ? </summary>
    public bool IsModified(RebindHelper.Slot s) => s.key != s.hard;


    /// <summary>back to the defaults : delete the user layer and re-apply the keys </summary>
    public void resetToDefaults()
    {
        // Cancelling first lets a pending operation restore its key and re-enable the map before
        // the keys change.
        cancelRebind();
        current.reset(defaults);
        // Pushes the restored keys onto the actions as overrides. The lookup is then rebuilt from
        // those keys.
        current.refresh();
        buildLookup();
    }

    /// <summary>
    /// runs the interactive rebind for whichever action currently owns this key
    /// </summary>
    public void rebind(Key hard, System.Action onDone = null) => rebind(current.get(hard), hard.ToString(), onDone);
    public void rebind(RebindHelper.Pad pad, System.Action onDone = null) => rebind(current.get(pad), pad.ToString(), onDone);
    void rebind(RebindHelper.Slot s, string what, System.Action onDone)
    {
        if (s == null || s.action == null)
            return;

        cancelRebind();

        var map = s.action.actionMap;
        var enabled = map.enabled;
        // The action is disabled while rebinding. end() re-enables it only if it was enabled
        // before.
        map.Disable();

        // Captured before the pick, so a conflicting slot can take it over.
        var oldKey = s.key;
        op = s.action.PerformInteractiveRebinding(s.index)
            .WithControlsHavingToMatchPath("<Keyboard>")
            // we have anyKey for whatever reason in universal input
            .WithControlsExcluding("<Keyboard>/anyKey")
            // escape cancels without rebinding
            .WithCancelingThrough("<Keyboard>/escape")
            .OnMatchWaitForAnother(0.1f)
            .OnComplete(o =>
            {
                var picked = RebindHelper.fromControl(o.selectedControl);
                if (picked == Key.None)
                {
                    // no key picked - restore the key it replaced
                    s.action.ApplyBindingOverride(s.index, s.Path);
                    end(map, enabled, onDone);
                    return;
                }

                // a slot already holding the picked key
                foreach (var claim in Slots)
                {
                    // Swap: with dNorth=W and dEast=D, picking D for dNorth gives dEast W and
                    // dNorth D.
                    if (claim != s && claim.key == picked)
                    {
                        claim.key = oldKey; // hand it over : the other slot takes ours, both stay bound

                        // A claim without an action only has its key changed.
                        var target = claim.action;
                        if(target != null)
                            claim.action.ApplyBindingOverride(claim.index, claim.Path);
                    }
                }

                // apply the new key to the changed pads
                s.key = picked;
                s.action.ApplyBindingOverride(s.index, s.Path);

                // persist right away
                current.save();
                buildLookup();

                end(map, enabled, onDone);
            })
            .OnCancel(o =>
            {
                // escape : restore the key it replaced
                s.action.ApplyBindingOverride(s.index, s.Path);
                end(map, enabled, onDone);
            })
            .Start();
    }


    /// <summary>
    /// Cancel runs OnCancel, which calls end() and sets op back to null.
    /// </summary>
    public void cancelRebind() => op?.Cancel();

    void end(InputActionMap map, bool wasEnabled, System.Action onDone)
    {
        op.Dispose();
        op = null;

        if (wasEnabled)
            map.Enable(); // restore

        onDone?.Invoke();
    }

    /// <summary>
    /// Wires every slot onto its action as an added binding; the left stick is one 2D vector composite.
    /// </summary>
    void assign()
    {
        var c = current;

        // single buttons: Path is the binding unchanged
        add(c.start, actions.buttonStart);
        add(c.back, actions.buttonBack);

        add(c.bNorth, actions.buttonNorth);
        add(c.bEast,  actions.buttonEast);
        add(c.bSouth, actions.buttonSouth);
        add(c.bWest,  actions.buttonWest);
        add(c.dNorth, actions.dPadNorth);
        add(c.dEast,  actions.dPadEast);
        add(c.dSouth, actions.dPadSouth);
        add(c.dWest,  actions.dPadWest);
        
        // one composite; its parts follow the composite's binding index in Up/Down/Left/Right order
        var joy = actions.joyLeft;
        // The composite gets index idx0, and its parts follow at idx0+1..idx0+4 in the order of
        // the With calls.
        var idx0 = joy.bindings.Count;
        var composite = joy
            .AddCompositeBinding("2DVector")
            .With("Up", c.joyLNorth.Path)
            .With("Down", c.joyLSouth.Path)
            .With("Left", c.joyLWest.Path)
            .With("Right", c.joyLEast.Path);

        part(c.joyLNorth, joy, idx0 + 1);
        part(c.joyLSouth, joy, idx0 + 2);
        part(c.joyLWest, joy, idx0 + 3);
        part(c.joyLEast, joy, idx0 + 4);

        add(c.triggerL, actions.triggerL);
        add(c.triggerR, actions.triggerR);
        add(c.bumperL, actions.bumperL);
        add(c.bumperR, actions.bumperR);
    }

    static void add(RebindHelper.Slot s, InputAction a)
    {
        // The index is read before AddBinding, so it equals the index of the binding about to be
        // added.
        part(s, a, a.bindings.Count); 
        a.AddBinding(s.Path); // "<Keyboard>/w"
    }

    static void part(RebindHelper.Slot s, InputAction a, int index)
    {
        s.action = a;
        s.index = index;
    }
}
