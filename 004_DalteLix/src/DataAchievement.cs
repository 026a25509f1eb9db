/*
 * Abstract base for achievement assets. Subclasses decide isSatisfied, while identity.UID renames
 * the asset on validation and serves as its ToString. NAME and DESC are keys made by suffixing the
 * UID.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Merlies/Achievements/+achievement", order = 1)]
public abstract class DataAchievement : TiniesScriptable
{
	/// <summary>
	/// Set to true by the "eval" context action, and subclasses read it for extra console output.
	/// </summary>
	protected bool verbose;

	public Identity identity;

	[SerializeField]
	[TextArea]
	private string how_to_unlock;

	public abstract bool isSatisfied();

	protected override void reactValidate(bool force)
	{
		base.reactValidate(force);
		// An empty UID leaves the asset name unchanged.
		if (!string.IsNullOrEmpty(identity.UID))
		{
			renameScriptable(identity.UID);
		}
	}

	public override string ToString()
	{
		return identity.UID;
	}

	[ContextMenu("eval")]
	private void cmEval()
	{
		verbose = true;
		Debug.Log("satisfied?" + isSatisfied());
		// The null-conditional means that without a live TiniesAchievements the eval only logs the
		// verdict.
		TiniesAchievements.Instance?.check(this);
	}

	[System.Serializable]
	public struct Identity
	{
		public string UID;

		public string NAME => UID + "_NAME";

		public string DESC => UID + "_DESC";
	}
}
