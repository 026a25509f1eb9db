using System.Collections.Generic;
using DalteLix.UIComponent;
using UnityEngine;

/// <summary>
/// The three ingredients put in the pot, one per kind of the kitchen, each picked among the known
/// ingredients of its kind; they start as the kitchen's default ones. The stick picks the slot
/// (sideways) and its ingredient (up and down), south cooks, east goes back to the recipes.
/// </summary>
public class UIIngredientSelection : UIComponent
{
    readonly IngredientType[] types = new IngredientType[3];
    readonly SignatureEncyclopedia[] chosen = new SignatureEncyclopedia[3];
    SignatureIngredients[] defaults = new SignatureIngredients[0];
    int slot;

    public void SetIngredientTypes(IngredientType type1, IngredientType type2, IngredientType type3)
    {
        types[0] = type1;
        types[1] = type2;
        types[2] = type3;
    }

    public void SetLockedIngredients(SignatureIngredients[] ingredients)
    {
        defaults = ingredients ?? new SignatureIngredients[0];
        PresetIngredients();
    }

    public void PresetIngredients()
    {
        for (int i = 0; i < chosen.Length; i++) chosen[i] = i < defaults.Length ? defaults[i] : null;
        slot = 0;
    }

    public List<string> GetIngredientsSubs()
    {
        var subs = new List<string>();
        foreach (var ingredient in chosen)
        {
            if (ingredient != null) subs.Add(ingredient.IdentitySub);
        }
        return subs;
    }

    public void processInputHorizontal(InputJoystickSide joy, int direction)
    {
        slot = Mathf.Clamp(slot + direction, 0, chosen.Length - 1);
    }

    public void processInputVertical(InputJoystickSide joy, int direction)
    {
        var known = Encyclopedia.Instance.GetSignatures<SignatureIngredients>().FindAll(s => s.type == types[slot]);
        if (known.Count == 0) return;
        int i = known.IndexOf(chosen[slot] as SignatureIngredients);
        chosen[slot] = known[((i < 0 ? 0 : i + direction) + known.Count) % known.Count];
    }

    public bool processButtonRelease(InputButtons type)
    {
        switch (type)
        {
            case InputButtons.PAD_SOUTH:
                SendNotification(OverlayCooking.cooking_recipe_completed);
                return true;
            case InputButtons.PAD_EAST:
                SendNotification(OverlayCooking.on_focus_recipies);
                return true;
        }
        return false;
    }

    public void Dispose()
    {
        System.Array.Clear(chosen, 0, chosen.Length);
    }
}
