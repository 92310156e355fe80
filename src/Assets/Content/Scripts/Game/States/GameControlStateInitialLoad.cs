/*
 * First game-control state. Entry initializes the VFX system and the board for the whole game.
 * Each update waits until the UI controller reports it is initialized, then queues a move to the
 * front end for the title-screen scene or to PrePlay for any other scene. Exiting broadcasts
 * InitialLoadComplete and logs the load timer.
 */
using UnityEngine;

public class GameControlStateInitialLoad : GameControlStateBase
{
    public GameControlStateInitialLoad()
    {
    }

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        LbCodeTimer.Begin("GameControlStateInitialLoad");

        GameControl.GameVFX().InitForGame();
        GameControl.Board().InitForGame();
    }

    public override void OnStateUpdate()
    {
        if (!UIController.Instance.Initialized)
        {
            return;
        }

        Game.SceneType scene = AppConfig.Instance.GetCurrentSceneType();
        if (scene == Game.SceneType.TitleScreen)
        {
            QueueInternalEvent(LbEventID.CtrlGotoFrontEnd, null);
        }
        else
        {
            QueueInternalEvent(LbEventID.CtrlGotoPrePlay, null);
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        LbEventSys.Instance.Broadcast(LbEventID.InitialLoadComplete);
        LbCodeTimer.EndLogResult("GameControlStateInitialLoad");
    }
}
