using UnityEngine;

/// <summary>
/// Field shown greyed in the inspector: it is filled by code (validation, runtime), not by hand.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class ReadOnlyAttribute : PropertyAttribute
{
}
