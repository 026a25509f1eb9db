using UnityEngine;

/// <summary>
/// Smallest game component: builds itself on Awake, validates its references from the editor,
/// tells its state as text and reacts to its destruction. No setup chain (see TiniesObject).
/// </summary>
public abstract class TiniesAtom : MonoBehaviour, iDebugSelection
{
    [SerializeField]
    bool verbose;

    bool _destroyed;

    /// <summary>
    /// True from the moment the component is being destroyed.
    /// </summary>
    protected bool IsGameObjectDestroyed => _destroyed;

    protected virtual bool isVerbose() => verbose;

    /// <summary>
    /// The verbose flag of this component alone.
    /// </summary>
    public bool Verbosity { get => verbose; set => verbose = value; }

    public bool IsLocalVerbose => verbose;

    /// <summary>
    /// Editor guides only help while editing: they take no part in the runtime build.
    /// </summary>
    protected virtual bool isGuide() => false;

    void Awake()
    {
        if (isGuide())
        {
            return;
        }
        build();
    }

    /// <summary>
    /// Runtime construction of the component, once, on Awake.
    /// </summary>
    protected virtual void build()
    {
    }

    void OnValidate()
    {
        validate(false);
    }

    /// <summary>
    /// Fills the references that can be found around the component. force looks them up again
    /// even when they are set.
    /// </summary>
    protected virtual void validate(bool force = false)
    {
        validateSource(force);
        validateInstance(force);
    }

    /// <summary>
    /// What the prefab holds by itself.
    /// </summary>
    protected virtual void validateSource(bool force)
    {
    }

    /// <summary>
    /// What this placed instance holds.
    /// </summary>
    protected virtual void validateInstance(bool force = false)
    {
    }

    /// <summary>
    /// Flags the component as changed by validation, so the editor keeps the change.
    /// </summary>
    protected void setDirty(string context = "", bool log = true)
    {
        if (log && isVerbose())
        {
            Debug.Log(getStamp() + " dirty " + context, this);
        }
    }

    /// <summary>
    /// Flags another object changed by the validation of this one.
    /// </summary>
    protected void setSpecificDirty(Object target)
    {
        if (isVerbose())
        {
            Debug.Log(getStamp() + " dirty " + target, target);
        }
    }

    void OnDestroy()
    {
        _destroyed = true;
        if (isVerbose())
        {
            var sanity = onDestroySanityCheck();
            if (!string.IsNullOrEmpty(sanity))
            {
                Debug.LogWarning(getStamp() + " destroyed with" + sanity, this);
            }
        }
        onDestroy();
    }

    protected virtual void onDestroy()
    {
    }

    /// <summary>
    /// What is still up when the component goes away; empty when nothing is.
    /// </summary>
    protected virtual string onDestroySanityCheck() => string.Empty;

    void OnDrawGizmosSelected()
    {
        drawGizSelec();
    }

    protected virtual void drawGizSelec()
    {
    }

    void OnDrawGizmos()
    {
        drawGiz();
    }

    protected virtual void drawGiz()
    {
    }

    protected virtual string getStampColorHex() => "9acd32";

    protected virtual string nameofColoredTextStamp() => GetType().Name;

    /// <summary>
    /// Log prefix: the coloured kind of the component, then the object name.
    /// </summary>
    protected virtual string getStamp()
    {
        return "<color=#" + getStampColorHex() + ">" + nameofColoredTextStamp() + "</color>:" + name;
    }

    protected static string stringifyFormatStatus(bool state, string label)
    {
        return "\n" + (state ? "[+] " : "[-] ") + label;
    }

    /// <summary>
    /// What the component is, in a few words, for the editor.
    /// </summary>
    public virtual string Summary() => string.Empty;

    public virtual string stringifyOneLiner() => GetType().Name + ":" + name;

    public virtual string stringify()
    {
        return stringifyOneLiner() + stringifyFormatStatus(isVerbose(), "verbose");
    }
}
