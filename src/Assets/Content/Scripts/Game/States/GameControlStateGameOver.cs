/*
 * End-of-level state that locks board input and stops music on entry. A loss runs the HUD's
 * game-over sequence and then queues a return to the front end. A win advances level progression,
 * shows a sell widget for 6 seconds, fades the loading cover in, hides the widget and queues
 * CtrlGotoPrePlay. Leaving for anything other than restart or continue stops music again and tears
 * down the board's level.
 */
using UnityEngine;
using System.Collections;

public class GameControlStateGameOver : GameControlStateBase
{
    public GameControlStateGameOver()
    {
    }

    #region LbState overrides

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        GameControl.Board().LockInput(true);
        AudioMusicComponent.Instance.Stop();

        if (eventID == LbEventID.CtrlGameLose)
        {
            UIController.Instance.StartCoroutine(UIController.Instance.GetHud<InGameHud>().GameOverSequence(delegate
                {
                    QueueInternalEvent(LbEventID.CtrlGotoFrontEnd, null);
                }));
        }
        else if (eventID == LbEventID.CtrlGameWin)
        {
            // Incremented before GoToNextLevel runs, so the PrePlay state it leads to loads the
            // next progression step.
            LevelData.Instance.CurrentLevelProgression++;

            UIController.Instance.StartCoroutine(GoToNextLevel());
        }
    }

    public override void OnStateUpdate()
    {
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        // Restart and continue keep the board's level initialized and music untouched.
        if (eventID != LbEventID.CtrlRestartPlay &&
            eventID != LbEventID.CtrlContinuePlay)
        {
            AudioMusicComponent.Instance.Stop();
            GameControl.Board().DeinitForLevel();
        }
    }
    #endregion

    private IEnumerator GoToNextLevel()
    {
        InterstitialSellWidget widget = UIController.Instance.GetWidget<InterstitialSellWidget>();

        AppConfig.Instance.AudioSystem.StopAllPlayingAudio();
        widget.Show();

        yield return new WaitForSeconds(6f);

        yield return UIController.Instance.StartCoroutine(UIController.Instance.FadeLoad(true, 0.2f));

        widget.Hide();

        QueueInternalEvent(LbEventID.CtrlGotoPrePlay, null);
    }
}
