using UnityEngine;

/// <summary>
/// Marks a field the inspector shows only while the bool field named is set.
/// </summary>
public class VisibleWhenBoolAttribute : PropertyAttribute
{
    public readonly string boolField;

    public VisibleWhenBoolAttribute(string boolField)
    {
        this.boolField = boolField;
    }
}
