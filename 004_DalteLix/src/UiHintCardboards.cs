using UnityEngine;

/// <summary>
/// The hints of the common UI: its children, each named after its uid.
/// </summary>
public class UiHintCardboards : MonoBehaviour
{
    /// <summary>
    /// Null (logged) when no child hint has this uid.
    /// </summary>
    public UiHintCardboard getHint(string uid)
    {
        foreach (var hint in GetComponentsInChildren<UiHintCardboard>(true))
        {
            if (hint.name == uid)
            {
                return hint;
            }
        }
        Debug.LogWarning("hints : no hint " + uid, this);
        return null;
    }
}
