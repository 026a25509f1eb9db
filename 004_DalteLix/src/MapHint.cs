/*
 * Map icon whose visual state comes from save progress. The state is read through an encyclopedia
 * signature or, when no signature is set, through a serial uid that points at a TaveUnlockable
 * blob. evalPresence picks the state, toggles the matching visual state by name, and shows the
 * localized label once collected. flagRevealed is the write side, marking the signature or blob as
 * revealed.
 */
using TMPro;
using UnityEngine;

public class MapHint : DalteLix.Map.MapIcon
{
	public SignatureEncyclopedia signature;
	public string serialUid;

	

	WrapperAppearanceVisual appear;

	[SerializeField] IconState lastEvalState;

	[Header("visual")] [SerializeField] GameObject trLabel;
	[SerializeField] TextMeshPro txtLabel;

	public bool HasSignature => null != signature;
	public bool HasSerial => !string.IsNullOrEmpty(serialUid);

	protected override void Awake()
	{
		base.Awake();
		appear = new WrapperAppearanceVisual(this);
		appear.setup();
		if (!appear.HasStates)
		{
			Debug.LogWarning("hint:" + ToString() + " has no Visual/States ?", this);
		}
	}

	/// <summary>
	/// The signature takes precedence over the serial when both are set.
	/// </summary>
	public virtual void evalPresence()
	{
		if (HasSignature)
		{
			lastEvalState = evalSignatureState();
		}
		else if (HasSerial)
		{
			lastEvalState = evalSerialState();
		}
		else
		{
			Debug.LogError(" /! no signature or serial for hint : " + name, this);
			lastEvalState = IconState.hidden;
		}

		// The state is passed as the enum member name, for example "seen".
		appear.toggleVisualState(lastEvalState.ToString());

		// The label is only ever switched on here; a later, lower state does not hide it again.
		if (null != txtLabel && HasSignature && lastEvalState >= IconState.collected)
		{
			txtLabel.SetText(signature.ui.DisplayNameLocalized);
			trLabel.gameObject.SetActive(true);
		}
	}

	IconState evalSignatureState()
	{
		if (SaveViewEncyclopedia.IsUnlocked(signature))
		{
			return IconState.collected;
		}

		EncyclopedicData data = SaveViewEncyclopedia.GetData(signature.Identity);
		if (null == data)
		{
			return IconState.hidden;
		}

		return data.HintState;
	}

	IconState evalSerialState()
	{
		var blob = fetchInstanceBlob();
		if (null == blob)
		{
			return IconState.hidden;
		}

		if (blob.IsUnlock)
		{
			return IconState.collected;
		}

		if (blob.seen)
		{
			return IconState.seen;
		}

		if (blob.revealed)
		{
			return IconState.revealed;
		}

		return IconState.hidden;
	}

	public bool flagRevealed()
	{
		if (HasSignature)
		{
			return SaveViewEncyclopedia.SetRevealed(signature);
		}

		// With a serial, a missing blob is created and injected into the save before flagging.
		// Returns true only on the first reveal.
		if (HasSerial && SaveMgr.HasSave)
		{
			var blob = fetchInstanceBlob();
			if (null == blob)
			{
				blob = new TaveUnlockable(serialUid);
				SaveMgr.SaveActive.injectBlob(blob);
			}

			if (blob.revealed)
			{
				return false;
			}

			blob.revealed = true;
			blob.IsDirty = true;

			return true;
		}

		return false;
	}

	private TaveUnlockable fetchInstanceBlob()
	{
		if (!SaveMgr.HasSave)
		{
			return null;
		}

		var result = SaveMgr.SaveActive.getCouple(serialUid);
		if (null == result)
		{
			return null;
		}

		if (result.IBlob is TaveUnlockable unlockable)
		{
			return unlockable;
		}

		if (result.HasSerializerInstance)
		{
			return result.ISerializer.serialize() as TaveUnlockable;
		}

		return null;
	}

	/// <summary>
	/// Ordered from least to most known; evalPresence compares with &gt;=, so this order matters.
	/// </summary>
	public enum IconState
	{
		hidden,
		revealed,
		seen,
		collected
	}
}
