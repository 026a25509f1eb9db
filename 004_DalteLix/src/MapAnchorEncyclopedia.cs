/*
 * Map anchor whose seen state is stored in the encyclopedia entry of its signature. IsSeen reads
 * the saved entry, and SetSeen can only set it to seen. During forced validation passes, the
 * anchor copies the encyclopedia signature of its nearest iSignaturable ancestor.
 */
using UnityEngine;

public class MapAnchorEncyclopedia : MapWorldAnchor
{
	[SerializeField] private SignatureEncyclopedia signature;


	public DataSignature GetSignature()
	{
		return signature;
	}

	public override bool IsSeen()
	{
		if (null != signature)
		{
			var ed = SaveViewEncyclopedia.GetData(signature.Identity);
			if (null != ed)
			{
				return ed.seen;
			}
		}

		return false;
	}

	/// <summary>
	/// Passing false does nothing, so the encyclopedia flag cannot be cleared through this anchor.
	/// </summary>
	public override void SetSeen(bool seen)
	{
		if (null != signature && seen)
		{
			SaveViewEncyclopedia.SetSignatureSeen(signature);
		}
	}

	protected override void validateSource(bool force = false)
	{
		base.validateSource(force);
		if (force)
		{
			edFetchSignature();
		}
	}

	protected override void validateInstance(bool force = false)
	{
		base.validateInstance(force);
		if (force)
		{
			edFetchSignature();
		}
	}

	void edFetchSignature()
	{
		if (transform.parent == null)
		{
			return;
		}

		// The search starts at the parent, so an iSignaturable on this object itself is skipped.
		var sigg = transform.parent.GetComponentInParent<iSignaturable>();
		if (null == sigg)
		{
			return;
		}

		var isig = sigg.GetSignature() as SignatureEncyclopedia;

		// Stops when the ancestor's signature is not an encyclopedia signature or is already
		// assigned, so setDirty runs only on a real change.
		if (null == isig || isig == signature)
		{
			return;
		}

		Debug.Log(name + " signature : " + signature + " => " + isig, this);

		signature = isig;
		setDirty();
	}


	public override string stringify()
	{
		var text = base.stringify();

		if (null == GetSignature())
		{
			text += "\nNO SIGNATURE";
		}
		else
		{
			text += "\nsignature: " + GetSignature();
		}

		return text;
	}
}
