/*
 * Buildable signature for plants, with no members of its own.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Merlies/Signatures/plant", order = 1)]
public class SignaturePlant : SignatureBuildable
{
    
}
