/*
 * Starts a PlayMaker FSM on interaction by sending it a configurable event.
 */
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// trigger fsm event
/// </summary>
public class MeldalinFsm : MeldalinTouchable
{
    public PlayMakerFSM fsm;
    public string eventTrigger = "Launch";

    #region interaction
    public override void StartInteraction(BrainBase brain, string action)
    {
        if (null == fsm)
        {
            Debug.LogError("no fsm given ?");
            return;
        }
        // The FSM object is activated first if needed, so the event is not sent to an inactive
        // object.
        if (!fsm.gameObject.activeSelf) fsm.gameObject.SetActive(true);
        fsm.SendEvent(eventTrigger);
    }
    #endregion
}
