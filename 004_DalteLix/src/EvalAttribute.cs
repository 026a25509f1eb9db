using UnityEngine;

/// <summary>
/// Marks a field the inspector computes from another field by an expression ("{}" stands for
/// that field's value).
/// </summary>
public class EvalAttribute : PropertyAttribute
{
    public readonly string field;
    public readonly string expression;

    public EvalAttribute(string field, string expression)
    {
        this.field = field;
        this.expression = expression;
    }
}
