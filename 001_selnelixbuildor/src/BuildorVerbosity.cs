/*
 * Keeps one static verbose flag, shared by all callers, and a menu path prefix string.
 */
using UnityEngine;


namespace selnelix.buildor
{

public class BuildorVerbosity
{
	const string _bool_verbose = "selnelix.buildor.verbosity";

	public const string _buildor_menuitem_path = "Window/Buildor/";
	static bool _verbose;

	public static bool verbose {
		get { return _verbose; }
		set { _verbose = value; }
	}
}

}
