/*
 * An empty SignatureEncyclopedia subclass that only adds an asset menu entry.
 */
using fwp.industries;
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Merlies/Signatures/+checkpoint", order = 1)]
public class SignatureCheckpoint : SignatureEncyclopedia
{
}
