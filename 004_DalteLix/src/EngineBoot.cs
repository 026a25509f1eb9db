using System.Collections;
using UnityEngine;

/// <summary>
/// The booter of the first scene of the game: once the scene has started, the engine's startup,
/// then the game's own boot. Booting from its waking until both are done.
/// </summary>
public abstract class EngineBoot : MonoBehaviour
{
    public static bool IsBooting { get; private set; }

    // set on waking, so what waits for the boot (the debug overlay) waits whatever starts first
    private void Awake() => IsBooting = true;

    private IEnumerator Start()
    {
        EngineStartup.startup();
        yield return execBoot();
        IsBooting = false;
    }

    protected abstract IEnumerator execBoot();

    private void OnDestroy()
    {
        IsBooting = false;
    }
}
