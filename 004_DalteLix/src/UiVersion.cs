using TMPro;
using UnityEngine;

/// <summary>
/// Label of the build version.
/// </summary>
public class UiVersion : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI label;

    /// <summary>
    /// Writes the version and shows the label.
    /// </summary>
    public void call()
    {
        if (label != null)
        {
            label.SetText(Application.version);
        }
        gameObject.SetActive(true);
    }
}
