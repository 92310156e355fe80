/*
 * Game-control state that does nothing: entering and updating have no effect, and it reports every
 * event as unhandled by returning false.
 */
using UnityEngine;

public class GameControlStateEndPlay : GameControlStateBase
{
    public GameControlStateEndPlay()
    {
    }

    #region LbState overrides

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
    }

    public override void OnStateUpdate()
    {
    }

    public override bool NotifyEvent(LbEventID eventID, LbEventData data)
    {
        return false;
    }
    #endregion
}
