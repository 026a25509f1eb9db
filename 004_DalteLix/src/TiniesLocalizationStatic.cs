using TMPro;
using UnityEngine;

/// <summary>
/// A text of the scene in the player's language: the localization of its uid.
/// </summary>
public class TiniesLocalizationStatic : MonoBehaviour
{
    [SerializeField] string uid;

    public string Content => TiniesLocalizationQuery.extractLocalization(uid);

    /// <summary>
    /// Writes the text into the text of its object.
    /// </summary>
    public virtual void onLocalization()
    {
        var txt = GetComponent<TMP_Text>();
        if (txt != null) txt.SetText(Content);
    }
}
