/*
 * Abstract base asset for studio identities, holding a company name, website, contact and notes.
 */
using UnityEngine;

namespace selnelix.buildor
{
public abstract class DataStudio : ScriptableObject
{
	[Tooltip("company name applied to PlayerSettings")]
	public string compagny_name;

	public string website;
	public string contact;
	[TextArea]
	public string notes;

	/// <summary>
	/// An empty or null compagny_name falls back to the asset's name, so this never returns null.
	/// </summary>
	public string				CompagnyName { get {
		if(!string.IsNullOrEmpty(compagny_name) ) {
			return compagny_name;
		}
		return base.name;
	} }

	public override string ToString ()
	{
		return GetType().Name +":"+ CompagnyName;
	}
}

} // namespace selnelix.buildor
