using UnityEngine;

/// <summary>
/// Marks an int field that holds Animator.StringToHash of the string field
/// <see cref="sourceField"/>; the inspector keeps it up to date when that field changes.
/// </summary>
public class HashOfAttribute : PropertyAttribute
{
	public readonly string sourceField;

	public HashOfAttribute(string sourceField)
	{
		this.sourceField = sourceField;
	}
}
