/*
 * An empty SignatureEncyclopedia subclass that only adds an asset menu entry for animals.
 */
using fwp.industries;
using UnityEngine;

[CreateAssetMenu(menuName = "Merlies/Signatures/animal", order = 1)]
public class SignatureAnimal : SignatureEncyclopedia
{
}
