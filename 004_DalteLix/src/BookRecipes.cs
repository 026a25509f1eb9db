/*
 * A recipe book whose pages are read as SignatureRecipe. Pages are looked up by sub identifier or
 * by a set of ingredient uids, and a recipe's first three ingredients are returned as a tuple.
 */
using System.Linq;
using UnityEngine;


[CreateAssetMenu(menuName = "Merlies/Books/recipes", order = 1)]
public class BookRecipes : BookEncyclopedia
{
    public SignatureRecipe getReceipeItemMatchingUid(string uid)
    {
        return this.getMatchingIdentitySub(uid) as SignatureRecipe;
    }

    public bool IsRecipeExist(System.Collections.Generic.IEnumerable<string> ingredientsUids, out SignatureRecipe recipe)
    {
        // Cast throws if a page is not a SignatureRecipe. The first page whose Matches accepts the
        // uids wins.
        recipe = this.Pages.Cast<SignatureRecipe>().FirstOrDefault(a => a.Matches(ingredientsUids));
        return recipe != null;
    }
    
    public (SignatureEncyclopedia, SignatureEncyclopedia, SignatureEncyclopedia) GetIngredientsOf(string recipeId)
    {
        var recipe = GetBookReceipeMatching(recipeId);
        // The first ingredient is read unconditionally, so this needs a found recipe with at least
        // one ingredient. A missing second or third ingredient becomes null.
        return (
            recipe.ingredients[0],

            recipe.ingredients.Length > 1 ? recipe.ingredients[1] : null,

            recipe.ingredients.Length > 2 ? recipe.ingredients[2] : null
        );
    }

    private SignatureRecipe GetBookReceipeMatching(string recipeId)
    {
        return System.Array.Find<SignatureEncyclopedia>(this.Pages, page => page.isSub(recipeId)) as SignatureRecipe;
    }

}
