using UnityEngine;

/// <summary>
/// Marks an int field that indexes a layer of the Animator held in the field
/// <see cref="animatorField"/>.
/// </summary>
public class AnimatorLayerAttribute : PropertyAttribute
{
	public readonly string animatorField;

	public AnimatorLayerAttribute(string animatorField)
	{
		this.animatorField = animatorField;
	}
}
