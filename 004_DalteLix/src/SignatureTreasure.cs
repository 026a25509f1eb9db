using UnityEngine;

/// <summary>
/// A distinct asset type with its own create menu. It adds no members to SignatureEncyclopedia.
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Signatures/treasure", order = 1)]
public class SignatureTreasure : SignatureEncyclopedia
{

}
