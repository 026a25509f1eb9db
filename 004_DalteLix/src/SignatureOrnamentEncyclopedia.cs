/*
 * Encyclopedia signature for ornament items, with no members of its own.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Merlies/Signatures/ornamentEncycloItem", order = 1)]
public class SignatureOrnamentEncyclopedia : SignatureEncyclopedia
{

}
