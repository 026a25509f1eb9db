/*
 * Holds three spawner references set in the inspector and exposes them read-only.
 */
using UnityEngine;

public class MerliesSpawnerIdentity : MonoBehaviour
{
    [SerializeField]
    private TicoutSpawnObjectByIdentity merlieA_spawner;
    [SerializeField]
    private TicoutSpawnObjectByIdentity merlieB_spawner;
    [SerializeField]
    private TicoutSpawnObjectByIdentity merlieC_spawner;

    public TicoutSpawnObjectByIdentity MerlieA_spawner { get => merlieA_spawner; }
    public TicoutSpawnObjectByIdentity MerlieB_spawner { get => merlieB_spawner; }
    public TicoutSpawnObjectByIdentity MerlieC_spawner { get => merlieC_spawner; }
}
