using UnityEngine;

/// <summary>
/// Marks a string (or string array) field that holds miome uids, picked from the list of miomes in
/// the inspector.
/// </summary>
public class MiomeStringPickerAttribute : PropertyAttribute
{
}
