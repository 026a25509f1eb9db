/*
 * Map anchor whose seen state lives in the save blob of its owner, which is found through the
 * owner's serial uid.
 */
using selnelix.save;
using UnityEngine;

public class MapAnchorSerial : MapWorldAnchor
{
	public DataSignature GetSignature()
	{
		if (GetOwner() is not iSignaturable sigg)
		{
			return null;
		}

		return sigg.GetSignature();
	}


	/// <summary>
	/// Looks up the blob stored for the serial in the active save and, when none is stored, falls
	/// back to the owner's serialize() result. Returns null without an active save, without a
	/// serial, or when the result is not a TaveUnlockable.
	/// </summary>
	protected TaveUnlockable InstanceBlob
	{
		get
		{
			if (null == SaveMgr.SaveActive)
			{
				return null;
			}

			var serial = GetSerialUid();
			if (string.IsNullOrEmpty(serial))
			{
				return null;
			}

			var stored = SaveMgr.SaveActive.getCoupleInstance(serial) as TaveUnlockable;

			if (null != stored)
			{
				return stored;
			}

			if (GetOwner() is iSaveSerializer serializer)
			{
				return serializer.serialize() as TaveUnlockable;
			}

			return null;
		}
	}

	public string GetSerialUid()
	{
		var miome = GetOwner();
		if (null != miome)
		{
			return miome.GetSerialUid();
		}

		return null;
	}


	public override bool IsSeen()
	{
		var blob = InstanceBlob;
		// An unlocked blob counts as seen even when its seen flag is false.
		return (blob != null && (blob.IsUnlock || blob.seen));
	}

	public override void SetSeen(bool seen)
	{
		var blob = InstanceBlob;
		if (null != blob && blob.seen != seen)
		{
			blob.seen = seen;
			blob.IsDirty = true;
		}
	}
}
