using UnityEngine;

/// <summary>
/// Marks a string field that holds a tiny identity (its job), picked from the tinies of the
/// library in the inspector.
/// </summary>
public class TinyStringPickerAttribute : PropertyAttribute
{
}
