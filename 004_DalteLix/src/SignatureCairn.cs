/*
 * An encyclopedia signature that adds a list of miome strings picked in the inspector.
 */
using selnelix.save;
using UnityEngine;


// le 20/06/21

[CreateAssetMenuAttribute(menuName = "Merlies/Signatures/ +cairn", order = 1)]
public class SignatureCairn : SignatureEncyclopedia
{
    [Header("cairns unlocks")]
    [MiomeStringPicker] public string[] miomes;
}
