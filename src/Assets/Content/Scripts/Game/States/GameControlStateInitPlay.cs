/*
 * Short transition state, timed by a code timer from entry to exit. Entry broadcasts
 * CtrlGotoInitPlay through a coroutine that ends after one step, and each update broadcasts
 * CtrlStartPlay.
 */
using UnityEngine;
using System.Collections;

public class GameControlStateInitPlay : GameControlStateBase
{
    public GameControlStateInitPlay()
    {
    }

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        LbCodeTimer.Begin("GameControlStateInitPlay");

        UIController.Instance.StartCoroutine(LevelBeginSequence(eventID));
    }

    public override void OnStateUpdate()
    {
        // Sent on every frame the state stays active, not just once.
        LbEventSys.Instance.Broadcast(LbEventID.CtrlStartPlay);
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        LbCodeTimer.EndLogResult("GameControlStateInitPlay");
    }

    private void ShowObjectiveReminder(LbEventID eventID)
    {
        if (UIController.Instance.CurrentHud != null)
        {
            UIController.Instance.CurrentHud.Hide();
        }
    }

    IEnumerator LevelBeginSequence(LbEventID eventID)
    {
        LbEventSys.Instance.Broadcast(LbEventID.CtrlGotoInitPlay);
        yield break;
    }
}
