using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Where the team comes back once every member is dead.
/// </summary>
public interface IRespawnPoint
{
    Transform transform { get; }

    UniTask Respawn();
}
