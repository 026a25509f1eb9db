using UnityEngine;

/// <summary>
/// Marks a string field that holds a tiny identity (meta/job), picked from the tinies in the
/// inspector.
/// </summary>
public class TinyStringPickerAttribute : PropertyAttribute
{
}
