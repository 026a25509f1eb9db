using UnityEngine;

/// <summary>
/// Touchable a tiny can pick up: what it is comes from its signature.
/// </summary>
public class MeldalinPickable : MeldalinTouchable
{
    [SerializeField] protected DataSignature signature;
}
