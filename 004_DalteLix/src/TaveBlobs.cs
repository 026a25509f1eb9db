using System;
using System.Runtime.Serialization;
using UnityEngine;
using selnelix.save;
using DalteLix.Anify;

//might be of need to build a series of IBlob that name doesnt clash with mono components

[Serializable]
public abstract class TaveBlobBase : SaveBlobBase, iTinyBlob {
    public TaveBlobBase(iSaveSerializer serializer) : base(serializer) { }
}

[Serializable]
public class TaveInt : SaveIntState, iTinyBlob {
    public TaveInt(iSaveSerializer serializer) : base(serializer) { }
}
[Serializable] //* better for single one  Tave & ILocalReference 
public class TaveBool : SaveSingleBool, iTinyBlob {
    public TaveBool(iSaveSerializer serializer) : base(serializer) { }
}
[Serializable]
public class TaveUnlockable : SaveSingleBool, iTinyBlob {
    /// <summary>
    /// OptionalField lets older saves without these fields still deserialize; missing values stay
    /// false.
    /// </summary>
    [field:OptionalField] public bool seen;
    [field:OptionalField] public bool revealed;
    public bool IsUnlock {
        get {
            return flag;
        }
    }
    /// <summary>
    /// Set here so a blob created as unlocked already carries the flag.
    /// </summary>
    public TaveUnlockable(iSaveSerializer serializer, bool unlocked = false) : base(serializer) {
        Set(unlocked);
    }
    public TaveUnlockable(string suid) : base(suid) { }
    /// <summary>
    /// Only set tags are appended, e.g. unlocked and seen gives " +unlocked +seen".
    /// </summary>
    protected override string stringify() {
        return base.stringify()
            +(IsUnlock ? " +unlocked" : String.Empty)
            +(seen ? " +seen" : String.Empty)
            +(revealed ? " +revealed" : String.Empty)
            ;
    }
}

[Serializable]
public class TaveDoor : SaveSingleBool, iTinyBlob { // similar to TaveBool, but to_string is (open/close) instead of (b:true/false)
	public bool IsOpen {
		get {
			return flag;
		}
	}
	public TaveDoor(iSaveSerializer serializer, bool isOpen = false) : base(serializer) {
		Set(isOpen);
	}
    /// <summary>
    /// Open state is always appended, as " +open?True" or " +open?False".
    /// </summary>
    protected override string stringify() {
        return base.stringify()
            +" +open?"+flag.ToString()
            ;
    }
}
