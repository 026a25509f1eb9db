/*
 * Restarts the whole team at the latest promoted respawn point once every member is dead. It
 * listens on the message broker for respawn point promotions, each of which replaces the stored
 * point, and for brain deaths, which trigger the team check. A respawn runs as an async sequence:
 * a short wait, a virtual camera following the point is enabled, selection is cleared, the point's
 * own Respawn is awaited, then the first selectable member gets control and the camera is turned
 * off.
 */
using Cinemachine;
using Cysharp.Threading.Tasks;
using System;
using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;
using static TiniesCoreLogs;

public class AutoRespawner : TiniesObject
{
    public static AutoRespawner instance;

    public CinemachineVirtualCamera respawnCam;
    
    IRespawnPoint currentRespawnPoint;

    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.merlies);
    }
    public MonoBehaviour RespawnMono => currentRespawnPoint as MonoBehaviour;

    /// <summary>
    /// The Unity object test makes a destroyed respawn point count as missing, because Unity's
    /// overloaded equality treats a destroyed object as null while the C# reference remains.
    /// </summary>
    public bool HasRespawn => (!(currentRespawnPoint is UnityEngine.Object unityObject) || unityObject != null) && currentRespawnPoint != null;
    public bool IsActiveRespawn(IRespawnPoint respawnPoint) => HasRespawn && currentRespawnPoint == respawnPoint;

    protected override void build()
    {
        instance = this;
        base.build();
        // The camera stays off until a respawn sequence needs it.
        respawnCam.enabled = false;

        Singleton<MessageBroker>.instance.Subscribe<BrainDeathEvent>(OnBrainDeath);
        Singleton<MessageBroker>.instance.Subscribe<PromoteRespawnPointEvent>(OnRespawnPointPromoted);
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        Singleton<MessageBroker>.instance.Unsubscribe<BrainDeathEvent>(OnBrainDeath);
        Singleton<MessageBroker>.instance.Unsubscribe<PromoteRespawnPointEvent>(OnRespawnPointPromoted);
    }

    void OnRespawnPointPromoted(in MessagePayload<PromoteRespawnPointEvent> msg)
    {
        currentRespawnPoint = msg.data.respawnPoint;
    }

    public bool RespawnPointConfigured()
    {
        return HasRespawn;
    }

    void OnBrainDeath(in MessagePayload<BrainDeathEvent> msg)
    {
        if (AllTeamMembersAreDead())
        {
            RespawnEveryone();
        }
    }

    bool AllTeamMembersAreDead() => Singleton<TinyTeam>.instance.AreAllMembersDead();

    async UniTaskVoid RespawnEveryone()
    {
        if (!HasRespawn)
        {
            logSoftLock("There is no active checkpoint. The team is forever gone :'(", this);
            return;
        }
        await UniTask.Delay(1100);

        SetupAndActivateRespawnCam();

        // Selection is cleared before the point respawns members, and control is handed out again
        // afterwards.
        TinySelector.instance.deselectTinies();

        await currentRespawnPoint.Respawn();

        SelectFirstSelectableTiny();
            
        DeactivateRespawnCam();
    }

    void SetupAndActivateRespawnCam()
    {
        // Checked again because the stored point can be destroyed or replaced during the 1100
        // millisecond wait in RespawnEveryone.
        if (!HasRespawn)
        {
            Debug.LogError("no current respawn ?? should not arrive here");
            return;
        }

        respawnCam.m_Follow = currentRespawnPoint.transform;
        respawnCam.enabled = true;
    }

    void DeactivateRespawnCam()
    {
        respawnCam.enabled = false;
    }

    void SelectFirstSelectableTiny() 
        => TinySelector.instance.setControllableSelection(Singleton<TinyTeam>.instance.GetFirstSelectableMember());

    public override string stringify()
    {
        return base.stringify()
            + stringifyFormatStatus(HasRespawn, "has respawn")
            + $"\ncurrent iRespawn: {currentRespawnPoint}"
            + $"\ncurrent mono.respawn: {RespawnMono}"
            ;
    }
}
