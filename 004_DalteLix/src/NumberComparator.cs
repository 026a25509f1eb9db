/*
 * Evaluates "value operation reference" with the value on the left. With Greater and reference 3,
 * the value 4 passes and 3 fails.
 */
using System;

/// <summary>
/// Compares a value with a reference set in the inspector.
/// </summary>
[Serializable]
public class NumberComparator
{
    public enum Operation { Equal, NotEqual, Greater, GreaterOrEqual, Less, LessOrEqual }

    public Operation operation = Operation.GreaterOrEqual;
    public int reference;

    public bool Compare(int value)
    {
        switch (operation)
        {
            case Operation.Equal: return value == reference;
            case Operation.NotEqual: return value != reference;
            case Operation.Greater: return value > reference;
            case Operation.GreaterOrEqual: return value >= reference;
            case Operation.Less: return value < reference;
            // Covers LessOrEqual and any undeclared Operation value cast into the field.
            default: return value <= reference;
        }
    }
}
