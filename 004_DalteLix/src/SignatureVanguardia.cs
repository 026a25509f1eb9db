/*
 * Encyclopedia signature for an outpost, carrying its arrival connector and reporting "outpost" as
 * its discovery type.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Merlies/Signatures/vanguardia", order = 1)]
public class SignatureVanguardia : SignatureEncyclopedia
{
    [Header("vanguardia")]
    public InfoConnectorArrival arrival;

    public override string getDiscoveryTypeName()
    {
        return "outpost";
    }    
}
