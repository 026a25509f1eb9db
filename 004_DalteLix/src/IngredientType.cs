/// <summary>
/// Kind of an ingredient; a kitchen lists the three kinds it cooks with.
/// </summary>
public enum IngredientType
{
    none,
}
