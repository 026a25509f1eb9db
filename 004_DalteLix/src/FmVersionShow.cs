using UnityEngine;

/// <summary>
/// The version of the sound banks the build holds.
/// </summary>
public class FmVersionShow : MonoBehaviour
{
    public string fmVersion;
}
