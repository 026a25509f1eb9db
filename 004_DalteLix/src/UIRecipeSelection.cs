using System.Collections.Generic;
using DalteLix.UIComponent;
using UnityEngine;

/// <summary>
/// The grid of the tinies known to have a recipe in the kitchen shown; the stick moves in it and
/// the south button goes to the ingredients of the selected tiny's recipe (while unsolved).
/// </summary>
public class UIRecipeSelection : UIComponent
{
    public class Cell
    {
        public SignatureTiny tiny;

        public string GetId() => tiny.IdentitySub;
    }

    [SerializeField] UIKitchenSelection kitchens;
    [SerializeField] int columns = 4;
    [SerializeField] Animator feedback;

    readonly List<Cell> cells = new List<Cell>();
    int index;

    public Cell GetSelected() => index < cells.Count ? cells[index] : null;

    public SignatureTiny ActiveCellTinySignature => GetSelected()?.tiny;

    public void RefreshTiniesGrid()
    {
        cells.Clear();
        index = 0;
        foreach (var tiny in Encyclopedia.Instance.GetSignatures<SignatureTiny>())
        {
            if (tiny.HasRecipe && tiny.recipe.kitchen == kitchens.GetCurrentKitchen()) cells.Add(new Cell { tiny = tiny });
        }
    }

    public void processInputHorizontal(InputJoystickSide joy, int direction) => move(direction);

    public void processInputVertical(InputJoystickSide joy, int direction) => move(-direction * columns);

    void move(int step)
    {
        index = Mathf.Clamp(index + step, 0, Mathf.Max(0, cells.Count - 1));
    }

    public bool processButtonRelease(InputButtons type)
    {
        if (type != InputButtons.PAD_SOUTH || GetSelected() == null || GetSelected().tiny.recipe.IsSolved()) return false;
        SendNotification(OverlayCooking.on_focus_ingredients);
        return true;
    }

    public void ApplyTinyRecipeCompletedFeedback()
    {
        if (feedback != null) feedback.SetTrigger("recipe_completed");
    }

    public void Dispose()
    {
        cells.Clear();
    }
}
