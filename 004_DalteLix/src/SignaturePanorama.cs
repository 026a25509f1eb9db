/*
 * Encyclopedia signature for panoramas, with no members of its own.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Merlies/Signatures/+panorama", order = 1)]
public class SignaturePanorama : SignatureEncyclopedia
{

}
