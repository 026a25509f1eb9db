using UnityEngine;

/// <summary>
/// Shows the field in the inspector only while the bool field named <see cref="boolField"/> is set.
/// </summary>
public class VisibleWhenBoolAttribute : PropertyAttribute
{
	public readonly string boolField;

	public VisibleWhenBoolAttribute(string boolField)
	{
		this.boolField = boolField;
	}
}
