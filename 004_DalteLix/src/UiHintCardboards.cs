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

    /// <summary>
    /// A hint is on screen.
    /// </summary>
    public bool AnyHintVisible
    {
        get
        {
            foreach (Transform hint in transform)
            {
                if (hint.gameObject.activeSelf)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
