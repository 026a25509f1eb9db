using UnityEngine;

/// <summary>
/// The hints of the common UI: its children, each named after its uid.
/// </summary>
public class UiHintCardboards : MonoBehaviour
{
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
