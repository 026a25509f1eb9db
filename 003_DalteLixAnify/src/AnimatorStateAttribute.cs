using UnityEngine;

/// <summary>
/// Marks a string field that names a state of the Animator held in the field
/// <see cref="animatorField"/>, on the layer whose index is held in <see cref="layerField"/>.
/// </summary>
public class AnimatorStateAttribute : PropertyAttribute
{
	public readonly string animatorField;
	public readonly string layerField;

	public AnimatorStateAttribute(string animatorField, string layerField)
	{
		this.animatorField = animatorField;
		this.layerField = layerField;
	}
}
