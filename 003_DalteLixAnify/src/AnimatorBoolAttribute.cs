using UnityEngine;

/// <summary>
/// Marks a string field that names a bool parameter of the Animator held in the field
/// <see cref="animatorField"/>; the inspector offers that animator's bool parameters.
/// </summary>
public class AnimatorBoolAttribute : PropertyAttribute
{
	public readonly string animatorField;

	public AnimatorBoolAttribute(string animatorField)
	{
		this.animatorField = animatorField;
	}
}
