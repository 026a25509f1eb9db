using System;
using UnityEngine;

/// <summary>
/// plant stem
/// </summary>
[Obsolete("feature cut")]
[CreateAssetMenu(menuName = "Merlies/Signatures/stem", order = 1)]
public class SignatureStem : SignatureEncyclopedia
{

}
