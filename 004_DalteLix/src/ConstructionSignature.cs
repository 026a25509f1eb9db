using UnityEngine;

/// <summary>
/// The pools the construction takes its scaffolds from.
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Signatures/construction", order = 1)]
public class ConstructionSignature : ScriptableObject
{
    public SignatureRandomPool platforms;
    public SignatureRandomPool ladders;
}
