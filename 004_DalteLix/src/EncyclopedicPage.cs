using System;

/// <summary>
/// One entry of the encyclopedia: the identity of a collected signature. The signature asset is
/// looked up in the guardian's library when first asked (kept from AddItem within a session).
/// </summary>
[Serializable]
public class EncyclopedicPage
{
    public TinyIdentity identity;

    [NonSerialized]
    SignatureEncyclopedia signature;

    public EncyclopedicPage(SignatureEncyclopedia sign)
    {
        identity = sign.Identity;
        signature = sign;
    }

    public EncyclopedicPage(TinyIdentity id)
    {
        identity = id;
    }

    /// <summary>
    /// Null while no guardian is loaded, or when its library has no such identity.
    /// </summary>
    public SignatureEncyclopedia Signature
    {
        get
        {
            if (signature == null && GuardianData.Instance != null)
            {
                signature = GuardianData.Instance.library.getSignatureByIdentity(identity);
            }
            return signature;
        }
    }
}
