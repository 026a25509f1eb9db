/*
 * An encyclopedia signature for ingredients. It adds a codex UI reference and a serialized
 * IngredientType exposed read-only through type. SignatureFarmables derives from it.
 */
using fwp.industries;
using selnelix.save;
using UnityEngine;


[CreateAssetMenuAttribute(menuName = "Merlies/Signatures/ +ingredient", order = 1)]


public class SignatureIngredients : SignatureEncyclopedia // QUID:ingredient:()(A+B)(:#colors#)
{
    [Header("codex")]
    public SignatureUiCodex uiCodex; // AR extra preview / codex preview messes
    [Header("ingredient")]
    [SerializeField]
    private IngredientType _type;
    public IngredientType type { get { return _type; } }
}
