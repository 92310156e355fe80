/*
 * Base class for game-control states. It supplies a coroutine that stops music, fades the screen,
 * clears the UI, loads the level scene and then queues the move to pre-play.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GameControlStateBase : LbState
{
    public GameControlStateBase()
    {
    }

    protected IEnumerator LoadLevel(int levelNumber)
    {
        AudioMusicComponent.Instance.Stop();
        // Yielding on the started coroutine holds the load until the 0.2-second fade has finished.
        yield return UIController.Instance.StartCoroutine(UIController.Instance.FadeLoad(true, 0.2f));

        UIController.Instance.CleanupUiOnSceneTransition();

        // Lets two frames end after the UI cleanup before the scene is replaced.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Application.LoadLevel("DemoLevel");

        QueueInternalEvent(LbEventID.CtrlGotoPrePlay, null);
    }

    #region LbState overrides
    public override void OnStateEnter(LbEventID eventID, LbEventData data) {}
    public override void OnStateUpdate() {}
    public override void OnStateExit(LbEventID eventID, LbEventData data) {}
    #endregion
}
