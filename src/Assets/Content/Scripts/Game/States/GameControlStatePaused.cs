/*
 * Paused state that polls every frame and queues Exit as soon as GameControl reports it is playing
 * again; entry and exit do nothing.
 */
using UnityEngine;

public class GameControlStatePaused : GameControlStateBase
{
    public GameControlStatePaused()
    {
    }

    #region LbState overrides

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
    }

    public override void OnStateUpdate()
    {
        if (GameControl.Instance.IsPlaying())
        {
            QueueInternalEvent(LbEventID.Exit, null);
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
    }
    #endregion
}
