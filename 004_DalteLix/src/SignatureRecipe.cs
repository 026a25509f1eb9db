/*
 * Recipe asset listing ingredient signatures and a kitchen. Matches checks whether a set of
 * ingredient uids covers every ingredient by IdentitySub. IsSolved asks the Encyclopedia whether
 * the recipe is recorded. IsSolvable reports recipes that are still locked but whose ingredients
 * are all unlocked. Deprecated recipes neither match nor count as solvable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Merlies/Signatures/recipe", order = 1)]
public class SignatureRecipe : SignatureEncyclopedia
{
        [Header("ingredients")]
        public SignatureEncyclopedia[] ingredients;
        public SignatureKitchen kitchen;

        public bool Matches(IEnumerable<string> ingredientsUids)
        {
                if (IsDeprecated)
                        return false;

                // Without this check an empty list would fall through the loop and return true.
                if (ingredients.Length==0)
                        return false;
                foreach(SignatureEncyclopedia ingredient in ingredients)
                {
                        bool found = false;
                        // Every ingredient needs its IdentitySub somewhere in ingredientsUids, and
                        // extra uids are ignored. For example, ingredients {a,b} match {b,a,c} but
                        // not {a}. The uid sequence is enumerated once per ingredient.
                        foreach (string ingredientInKitchen in ingredientsUids)
                        {
                                if (ingredient.IdentitySub == ingredientInKitchen)
                                        found = true;
                        }
                        //shortcut, if one fail, recipe fails
                        if (!found)
                                return false;
                }

                return true;
        }

        public bool IsSolved()
        {
                return Encyclopedia.Instance.Contains(this);
        }

        public bool IsSolvable()
        {
                if (IsDeprecated)
                        return false;
                
                if (ingredients.Length == 0)
                {
                        Debug.LogError("recipe:" + identity.ToString() + " has NO ingredients ?", this);
                        return false;
                }

                // An already unlocked recipe is not solvable, so true means it is ready to be
                // discovered.
                if (SaveViewEncyclopedia.IsUnlocked(this))
                        return false;
                foreach(SignatureEncyclopedia enc in ingredients)
                {
                        if (!SaveViewEncyclopedia.IsUnlocked(enc))
                                return false;
                }

                return true;
        }
}
