using Cysharp.Threading.Tasks;
using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;

/// <summary>
/// A checkpoint of the world: once promoted (reached by the team), it is where every member comes
/// back to life after the whole team died.
/// </summary>
public class RespawnPoint : MonoBehaviour, IRespawnPoint
{
    public void Promote()
    {
        Singleton<MessageBroker>.instance.Publish(new PromoteRespawnPointEvent { respawnPoint = this });
    }

    public async UniTask Respawn()
    {
        foreach (var member in Singleton<TinyTeam>.instance)
        {
            member.spawnAt(transform.position);
            member.GetConcreteCapacityOfType<KappaToDie>()?.Revive();
        }
        await UniTask.Yield();
    }
}
