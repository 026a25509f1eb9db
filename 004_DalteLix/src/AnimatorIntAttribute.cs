using UnityEngine;

/// <summary>
/// Marks a string field that names an int parameter of the Animator held in the field
/// <see cref="animatorField"/>; the inspector offers that animator's int parameters.
/// </summary>
public class AnimatorIntAttribute : PropertyAttribute
{
    public readonly string animatorField;

    public AnimatorIntAttribute(string animatorField)
    {
        this.animatorField = animatorField;
    }
}
