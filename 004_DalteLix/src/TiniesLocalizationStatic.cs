using fwp.localizator;
using UnityEngine;

/// <summary>
/// A fixed text of the scene, localized by its uid when enabled and again at each language change.
/// </summary>
public abstract class TiniesLocalizationStatic : MonoBehaviour, iLanguageChangeReact
{
    [SerializeField] private string uid;

    public string Content => TiniesLocalizationQuery.extractLocalization(uid);

    void OnEnable()
    {
        TiniesLanguages.subReact(this, true);
        onLocalization();
    }

    void OnDisable()
    {
        TiniesLanguages.subReact(this, false);
    }

    public void onLanguageChange(string lang) => onLocalization();

    public abstract void onLocalization();
}
