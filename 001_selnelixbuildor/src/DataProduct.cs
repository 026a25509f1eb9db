/*
 * Product identity asset that links a name to developer and productor studio assets. ProductName
 * falls back to the asset's name when product_name is null or empty. Studio returns the first
 * usable developer, else the first usable productor, else null.
 */
using UnityEngine;

namespace selnelix.buildor
{
[CreateAssetMenu(menuName="buildor/identity/+product",order=100)]
public class DataProduct : ScriptableObject
{
	[Tooltip("product name applied to PlayerSettings")]
	public string product_name;

	public DataDeveloper[] developers;
	public DataProductor[] productors;

	public string ProductName { get {
		if(!string.IsNullOrEmpty(product_name) ) {
			return product_name;
		}
		return base.name;
	} }

	public DataStudio				Studio { get {
		DataStudio studio = first(developers);
		if(object.ReferenceEquals(null, studio)) {
			studio = first(productors);
		}
		return studio;
	} }

	public string				CompagnyName { get {
		// Yields null when Studio finds no studio.
		return Studio ?.CompagnyName;
	} }

	/// <summary>
	/// The constraint makes != use UnityEngine.Object's operator, so destroyed references count as
	/// null; a null or all-null array returns null.
	/// </summary>
	static T first<T> (T[] arr) where T : UnityEngine.Object
	{
		if(arr == null) return default(T);
		foreach(T i in arr)
			if(i != null) return i;
		return default(T);
	}

	public override string ToString ()
	{
		return GetType().Name +":"+ ProductName;
	}
}

} // namespace selnelix.buildor
