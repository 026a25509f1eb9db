using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
 
/// <summary>
/// Slot set shared by the layers. Each layer overwrites only `key`, and the array index of a slot
/// is always its Pad value.
/// </summary>
public class Rebind
{
    // universal mapping for all players
    // abstract api to get/set keys based on PAD enumeration
    // enum for every pad button

    // only supports keyboard for the moment
    // physical keyboard -> pad   :  slots

    /// <summary>
    /// the recognized rebindable slots. order-dependent lookups use Pad values.
    /// </summary>
    public RebindHelper.Slot[] slots;

    /// <summary>
    /// These accessors index by Pad value. RebindHardcoded places each slot at its Pad index, so
    /// reordering the enum reorders the slots too.
    /// </summary>
    public RebindHelper.Slot start => slots[(int)RebindHelper.Pad.start];
    public RebindHelper.Slot back => slots[(int)RebindHelper.Pad.back];
    public RebindHelper.Slot bNorth => slots[(int)RebindHelper.Pad.bNorth];
    public RebindHelper.Slot bEast => slots[(int)RebindHelper.Pad.bEast];
    public RebindHelper.Slot bSouth => slots[(int)RebindHelper.Pad.bSouth];
    public RebindHelper.Slot bWest => slots[(int)RebindHelper.Pad.bWest];
    public RebindHelper.Slot dNorth => slots[(int)RebindHelper.Pad.dNorth];
    public RebindHelper.Slot dEast => slots[(int)RebindHelper.Pad.dEast];
    public RebindHelper.Slot dSouth => slots[(int)RebindHelper.Pad.dSouth];
    public RebindHelper.Slot dWest => slots[(int)RebindHelper.Pad.dWest];
    public RebindHelper.Slot joyLNorth => slots[(int)RebindHelper.Pad.joyLNorth];
    public RebindHelper.Slot joyLEast => slots[(int)RebindHelper.Pad.joyLEast];
    public RebindHelper.Slot joyLSouth => slots[(int)RebindHelper.Pad.joyLSouth];
    public RebindHelper.Slot joyLWest => slots[(int)RebindHelper.Pad.joyLWest];
    public RebindHelper.Slot triggerL => slots[(int)RebindHelper.Pad.triggerL];
    public RebindHelper.Slot triggerR => slots[(int)RebindHelper.Pad.triggerR];
    public RebindHelper.Slot bumperL => slots[(int)RebindHelper.Pad.bumperL];
    public RebindHelper.Slot bumperR => slots[(int)RebindHelper.Pad.bumperR];

    /// <summary>
    /// find a slot by its bind name. null if the build doesn't have it
    /// </summary>
    public RebindHelper.Slot get(string bind)
    {
        // Linear scan, first match wins. Bind names come from Pad.ToString(), so each name appears
        // once.
        foreach (var s in slots)
            if (s.bind == bind)
                return s;
        return null;
    }

    /// <summary>
    /// typed accessor. the enum order must match Slots order.
    /// </summary>
    public RebindHelper.Slot get(RebindHelper.Pad pad) => slots[(int)pad];

    /// <summary>
    /// reverse lookup - the first slot whose hardcoded key is this one.
    /// </summary>
    public RebindHelper.Slot get(Key hard)
    {
        // Keeps None from matching a slot whose hard key was never set.
        if (hard == Key.None)
            return null;
        foreach (var s in slots)
            if (s.hard == hard)
                return s;
        return null; // unbound
    }

    /// <summary> push every slot's key onto its digital action (Path is the binding) </summary>
    public void refresh()
    {
        foreach (var s in slots)
        {
            // Slots not yet wired by Rebinder have no action and are skipped.
            if (s.action != null)
                s.action.ApplyBindingOverride(s.index, s.Path);
        }
    }

    /// <summary>
    /// load bind=Key overrides onto the slots. the load half of a boot layer
    /// </summary>
    protected void apply(Dictionary<string, string> map)
    {
        foreach (var kv in map)
        {
            var slot = get(kv.Key); // unknown bind names are ignored
            if (slot == null)
                continue;

            // Key names are matched without regard to case, and digits may be written as numbers,
            // so "d", "D" and "3" all parse.
            var k = RebindHelper.parse(kv.Value);
            if (k != Key.None)
                slot.key = k; // a name this build doesn't know keeps the current key
        }
    }

    /// <summary>
    /// parse a file of bind=Key lines into a dictionary bind -> key name.
    /// blank lines and // comments are dropped.
    /// </summary>
    protected static Dictionary<string, string> read(string file)
    {
        var map = new Dictionary<string, string>();
        if (!File.Exists(file))
            return map; // no layer; the hardcoded defaults stand

        string[] lines;
        try
        {
            lines = File.ReadAllLines(file);
        }
        catch (Exception)
        {
            return map; // unreadable: keep the current keys rather than throw
        }

        foreach (var raw in lines)
        {
            var line = raw;

            // The comment is cut before the '=' is searched. This lets a saved line "dNorth=W //
            // W" read back as dNorth -> W.
            var cut = line.IndexOf("//", StringComparison.Ordinal);
            if (cut >= 0)
                line = line.Substring(0, cut);
            line = line.Trim();

            if (line.Length == 0)
                continue;

            var eq = line.IndexOf('=');
            // Zero also rejects a line that starts with '=', since it has no bind name.
            if (eq <= 0)
                continue; // no '=' or nothing before it

            var bind = line.Substring(0, eq).Trim();
            var key = line.Substring(eq + 1).Trim();
            if (key.Length == 0)
                continue;

            // A repeated bind name keeps the last line's key.
            map[bind] = key;
        }

        return map;
    }

    /// <summary>all slots as one readable block. for logging / debug menus.</summary>
    public virtual string stringify()
    {
        var b = new System.Text.StringBuilder();
        b.AppendLine($"{GetType().Name} ({slots?.Length ?? 0} slots)");
        // A null slot array still yields the header line, with a count of 0.
        if (slots == null)
            return b.ToString();
        foreach (var s in slots)
        {
            var path = s.action != null ? $"{s.action.name}[{s.index}]" : "no action";
            b.AppendLine($"  {s.bind} = {s.key} ({s.Display}) | hard {s.hard} | {s.Path} | {path}");
        }
        return b.ToString();
    }


    /// <summary>copies the keys of slots that exist in both</summary>
    public void copyFrom(Rebind other)
    {
        // Only keys are copied. Slots missing from `other` keep their key, and action and index
        // are left alone.
        foreach (var mine in slots)
        {
            var theirs = other.get(mine.bind);
            if (theirs != null)
                mine.key = theirs.key;
        }
    }
}


/// <summary>
/// writable user layer on top of the defaults, stored in the persistent data folder. never shipped
/// </summary>
public class RebindCustom : RebindDefault
{
    /// <summary> absolute path of the user layer </summary>
    public static string UserFile => Path.Combine(Application.persistentDataPath, fileName);
    public static bool HasFile => File.Exists(UserFile);

    /// <summary>
    /// Layer order: the base applies the shipped file over the hardcoded keys, then the user file
    /// goes on top, so the user file wins per bind.
    /// </summary>
    public override void load()
    {
        base.load();

        if (!HasFile)
            return;

        var map = read(UserFile);

        apply(map);
    }

    public override string stringify()
    {
        return $"user file: {UserFile}{(HasFile ? "" : " (missing)")}\n{base.stringify()}";
    }

    /// <summary>
    /// persist the current keys of every slot to the user file
    /// </summary>
    public void save()
    {
        // The header starts with "//", so read() drops it when loading.
        var lines = new List<string>
        {
            "// user bindings, bind=Key (physical, QWERTY names) // label on saving keyboard",
        };

        foreach (var s in slots)
            lines.Add($"{s.bind}={s.key} // {s.Display}");

        // Write errors are swallowed. The keys stay in memory but will not survive the next load.
        try
        {
            File.WriteAllLines(UserFile, lines);
        }
        catch (Exception)
        {
        }
    }

    /// <summary> drop the user layer and take the given defaults</summary>
    public void reset(Rebind defaults)
    {
        try
        {
            // If the delete fails, the in-memory keys still revert, but the leftover file is
            // applied again on the next load().
            if (HasFile)
                File.Delete(UserFile);
        }
        catch (Exception)
        {
        }
        // Takes whatever keys `defaults` holds, so it should already have been loaded.
        copyFrom(defaults);
    }
}

/// <summary>
/// shipped defaults layer, read from the streaming assets
/// </summary>
public class RebindDefault : RebindHardcoded
{
    /// <summary>
    /// The same file name is used for both layers: streaming assets for the shipped layer,
    /// persistent data for the user layer.
    /// </summary>
    public const string fileName = "bindings.keys";
    /// <summary>
    /// absolute path of the file
    /// </summary>
    public static string DefaultFile => Path.Combine(Application.streamingAssetsPath, fileName);

    public override string stringify()
    {
        return $"SA file: {DefaultFile}{(System.IO.File.Exists(DefaultFile) ? "" : " (missing)")}\n{base.stringify()}";
    }
    
    public virtual void load()
    {
        // A missing or unreadable file gives an empty map, leaving the hardcoded keys as they are.
        var map = read(DefaultFile);
        _ = map.Count;

        apply(map);
    }
}

/// <summary>
/// hardcoded keys. the base that the file layers override
/// </summary>
public class RebindHardcoded : Rebind
{
    public RebindHardcoded()
    {
        // Sized to the Pad count. Every Pad value needs a set() call below, otherwise its entry
        // stays null and the loops over slots would dereference it.
        slots = new RebindHelper.Slot[System.Enum.GetValues(typeof(RebindHelper.Pad)).Length];

        set(RebindHelper.Pad.start,   Key.Escape);
        set(RebindHelper.Pad.back,    Key.Tab);

        set(RebindHelper.Pad.bNorth,  Key.V);
        set(RebindHelper.Pad.bEast,   Key.X);
        set(RebindHelper.Pad.bSouth, Key.Space);
        set(RebindHelper.Pad.bWest,   Key.C);

        set(RebindHelper.Pad.dNorth,  Key.W);
        set(RebindHelper.Pad.dEast,   Key.D);
        set(RebindHelper.Pad.dSouth,  Key.S);
        set(RebindHelper.Pad.dWest,   Key.A);

        set(RebindHelper.Pad.joyLNorth,  Key.UpArrow);
        set(RebindHelper.Pad.joyLEast,   Key.RightArrow);
        set(RebindHelper.Pad.joyLSouth,  Key.DownArrow);
        set(RebindHelper.Pad.joyLWest,   Key.LeftArrow);

        set(RebindHelper.Pad.triggerL, Key.Q);
        set(RebindHelper.Pad.triggerR, Key.E);

        set(RebindHelper.Pad.bumperL, Key.T);
        set(RebindHelper.Pad.bumperR, Key.R);

        for (int i = 0; i < slots.Length; i++)
        {
            var s = slots[i];
        }
    }
    /// <summary>
    /// `bind` is the enum name, which is the name used in the files. `hard` and `key` start out
    /// equal, so IsModified is false until a rebind.
    /// </summary>
    void set(RebindHelper.Pad p, Key k) => slots[(int)p] = new RebindHelper.Slot { bind = p.ToString(), hard = k, key = k };
}

/// <summary>
/// Pure path &lt;-> enum translation. No actions, no state.
/// <para>
/// Bindings are by Key (a Keyboard.current[key] control), never by scancode.
/// <see cref="IsAzerty"/> tells whether the current keyboard is laid out as AZERTY.
/// </para>
/// </summary>
public class RebindHelper
{
    public enum Pad
    {
        start,    // Escape
        back,     // Tab
        bNorth,   // V   button North (Y / Triangle)
        bEast,    // X   button East  (B / Circle)
        bSouth,   // Space button South (A / Cross)
        bWest,    // C   button West  (X / Square)
        dNorth,   // W   d north      (D-pad up)
        dEast,    // D   d east       (D-pad right)
        dSouth,   // S   d south      (D-pad down)
        dWest,    // A   d west       (D-pad left)
        joyLNorth, // Up Arrow
        joyLEast,  // Right Arrow
        joyLSouth, // Down Arrow
        joyLWest,  // Left Arrow
        triggerL, // Q
        triggerR, // E
        bumperL, // T
        bumperR, // R
    }

    /// <summary>
    /// One rebindable pad input: its name in the files, its fixed default, its live key, and where
    /// it sits among the action's bindings.
    /// </summary>
    public class Slot
    {
        public string bind; // bind name, "start". used in the files
        public Key hard; // hardcoded key, never changes
        public Key key; // the currently assigned key. the only part allowed to change
        public InputAction action; // the action it is bound on - several slots share one, hence the index
        public int index; // binding index in the action

        // the device key this slot currently uses, labelled for display.
        public string Path => path(key);
        public string Display => label(key);
    }

    /// <summary>
    /// the control path of a key, null for None
    /// </summary>
    public static string path(Key k)
    {
        if (k == Key.None)
            return null;
        // Key.W gives "<Keyboard>/w" and Key.Digit3 gives "<Keyboard>/3".
        return "<Keyboard>/" + controlName(k);
    }

    /// <summary>the control path segment for a Key (digits as numbers, the meta and rightAlt names, OEMn punctuation)</summary>
    public static string controlName(Key k)
    {
        // Relies on Digit1..Digit9 being consecutive: Digit3 - Digit1 + 1 = 3. Digit0 lies outside
        // this range and is checked separately.
        if (k >= Key.Digit1 && k <= Key.Digit9)
            return ((int)k - (int)Key.Digit1 + 1).ToString();
        if (k == Key.Digit0)
            return "0";
        if (k == Key.LeftMeta)
            return "leftMeta";
        if (k == Key.RightMeta)
            return "rightMeta";
        if (k == Key.RightAlt)
            return "rightAlt";

        var n = k.ToString();
        // OEM1 gives "oem1". Only the prefix is lowercased.
        if (n.StartsWith("OEM"))
            return "oem" + n.Substring(3);

        // Lowercases the first letter only: LeftArrow gives "leftArrow" and Space gives "space".
        return char.ToLowerInvariant(n[0]) + n.Substring(1);
    }

    /// <summary>the key's display name on the current keyboard, else the enum name</summary>
    public static string label(Key k)
    {
        if (k == Key.None)
            return "";

        try {
            // With no keyboard this yields null, and a key the device lacks can throw. Both cases
            // fall back to the enum name.
            var name = Keyboard.current?[k]?.displayName;
            if (!string.IsNullOrEmpty(name))
                return name;
        }
        catch (ArgumentOutOfRangeException) { }

        return k.ToString();
    }

    /// <summary>
    /// parses a Key name (case-insensitive) or a single digit 0-9 back to Key. anything else is None
    /// </summary>
    public static Key parse(string s)
    {
        if (string.IsNullOrEmpty(s))
            return Key.None;

        // "3" gives Digit3, mirroring controlName, so a file can write digits the way control
        // paths do.
        if (s.Length == 1 && s[0] >= '1' && s[0] <= '9')
            return (Key)((int)Key.Digit1 + (s[0] - '1'));
        if (s == "0")
            return Key.Digit0;

        // any other number is rejected
        if (char.IsDigit(s[0]) || s[0] == '-')
            return Key.None;

        if (!Enum.TryParse(s, true, out Key found))
            return Key.None;
        // TryParse also accepts comma-joined names and combines their values. IsDefined refuses a
        // result that is not a single Key.
        return Enum.IsDefined(typeof(Key), found) ? found : Key.None;
    }

    /// <summary>the Key that produced an event control, or None for mouse/other controls</summary>
    public static Key fromControl(InputControl c)
    {
        // Mouse buttons and other non-key controls give None, which callers treat as "nothing
        // picked".
        return c is KeyControl k ? k.keyCode : Key.None;
    }

    /// <summary>true when the current keyboard labels its Q key "A"</summary>
    public static bool IsAzerty => Keyboard.current != null
        && Keyboard.current.qKey.displayName == "A";


    /// <summary>
    /// Calls compile out outside the editor.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public static void log(string msg, bool warning = false)
    {
        msg = "[rebinder] " + msg;

        if (warning)
			UnityEngine.Debug.LogWarning(msg);
        else
            UnityEngine.Debug.Log(msg);
    }
}
