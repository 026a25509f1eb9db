/*
 * A building signature for a kitchen, with three ingredient type fields and a set of default
 * ingredients, all exposed read-only.
 */
using selnelix.save;
using UnityEngine;


// BUILDABLE

[CreateAssetMenuAttribute(menuName = "Merlies/Signatures/kitchen", order = 1)]
public class SignatureKitchen : SignatureBuilding
{
    [Header("Ingredients")]
    [SerializeField] private IngredientType _type1;
    [SerializeField] private IngredientType _type2;
    [SerializeField] private IngredientType _type3;

    [SerializeField]
    [Tooltip("les ingredients selectionnés par default")]
    private SignatureIngredients[] _lockedIngredients; // si ce sign est debloqué, par default on obtient X ingredients
    
    public IngredientType type1 { get { return _type1; } }
    public IngredientType type2 { get { return _type2; } }
    public IngredientType type3 { get { return _type3; } }
    public SignatureIngredients[] LockedIngredients
    {
        get { return _lockedIngredients; }
    }
    
    public bool HasBaseIngredient()
    {
        // True only when every default ingredient is unlocked in the save. An empty array also
        // gives true.
        foreach (SignatureIngredients ingr in _lockedIngredients)
            if (!SaveViewEncyclopedia.IsUnlocked(ingr))
                return false;
        return true;
    }
    
}
