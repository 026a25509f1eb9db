// Stand-in, written for this project, of the SubclassSelector attribute (an outside editor
// add-on, global namespace): in the inspector it offers the subclasses for a [SerializeReference]
// field. Nothing reads it in a player.
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public sealed class SubclassSelectorAttribute : PropertyAttribute
{
}
