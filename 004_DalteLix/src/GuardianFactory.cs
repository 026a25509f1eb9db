using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// The scene object through which the game asks factories for an object by identity.
/// </summary>
public class GuardianFactory : MonoBehaviour
{
    public static GuardianFactory Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    /// <summary>
    /// Extracts the object of this identity from its factory. Once it is ready, onPresence then
    /// onObject get it. An identity whose meta has no factory throws here.
    /// </summary>
    public void request(TinyIdentity id, Action<TiniesPresence> onPresence, Action<TiniesObject> onObject)
    {
        if (SignatureFactory.getFactoryByMeta(id.meta) == null)
        {
            throw new ArgumentException("no factory for identity " + id);
        }
        SignatureFactory.extractAsync(id, presence =>
        {
            onPresence?.Invoke(presence);
            onObject?.Invoke(presence);
        }).Forget();
    }
}
