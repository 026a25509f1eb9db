/*
 * An encyclopedia signature holding a Giga uid, an animatic asset and the population condition for
 * crossing it.
 */
using fwp.industries;
using UnityEngine;
using static OisterGiga;



[CreateAssetMenuAttribute(menuName = "Merlies/Signatures/+giga", order = 1)]
public class SignatureGiga : SignatureEncyclopedia
{
    [Header("giga")]
    public Giga uid;
    public DataAnimatic animatic;
    [Tooltip("how many merlies to have to be able to cross this giga")]
    public DataConditionnalEvent popCount;
}
