/*
 * Active gameplay state. Entry starts gameplay music if music is unmuted and not already playing,
 * logs the level-start timer begun in PrePlay, refreshes objectives and unlocks board input. After
 * a front-end or interstitial visit, a get-ready coroutine holds objective checks until a fade-out
 * and two more seconds pass; otherwise play starts at once. Each update asks the objectives
 * whether the level has ended and, once board tiles have settled, pauses or finishes the board and
 * queues the next transition. Exiting sets the game to paused and locks input.
 */
using UnityEngine;
using System.Collections;

public class GameControlStatePlaying : GameControlStateBase
{
    /// <summary>
    /// Gate for OnStateUpdate. It becomes true either right away or at the end of GetReadySequence,
    /// in the same step that sets GameControl's gameState to Playing.
    /// </summary>
    private bool _isReadyToStart = false;

    public GameControlStatePlaying()
    {
    }

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        if (!AppConfig.Instance.DataManager.LocalPlayerData.MuteMusic &&
            !AudioMusicComponent.Instance.Playing)
        {
            AudioMusicComponent.Instance.Play("RalraFen Strike Gameplay");
            AudioMusicComponent.Instance.PlaySpecial("RalraFen Strike Gameplay RalraFen Mode");
        }

        LbCodeTimer.EndLogResult("Total Level Start Time");

        GameControl.Objectives().RefreshObjectives();
        GameControl.Board().LockInput(false);

        if (AppConfig.Instance.DataManager.LocalPlayerData.HasBeenToFrontEndOrInterstitial)
        {
            //Pop-up a "Get ready" tip which will time us out:
            _isReadyToStart = false;
            UIController.Instance.StartCoroutine(GetReadySequence());
            // Cleared so the get-ready pause appears only once per visit to the front end or
            // interstitial.
            AppConfig.Instance.DataManager.LocalPlayerData.HasBeenToFrontEndOrInterstitial = false;
        }
        else
        {
            _isReadyToStart = true;
            GameControl.Instance.gameState = GameControl.GameState.Playing;
        }
    }

    public override void OnStateUpdate()
    {
        //Wait until gameplay is ready before running objectives:
        if (!_isReadyToStart)
        {
            return;
        }

        //Update the objectives:
        BoardManager crntBoard = GameControl.Board();
        LbEventID endLevelEvent = LbEventID.NULL;

        // Both conditions are needed: an end event from the objectives and settled tiles. While
        // tiles still move, the check simply repeats next frame.
        if (GameControl.Objectives().UpdateObjectivesCheckEndOfLevel(out endLevelEvent) &&
            crntBoard.statusTilesSettled)
        {
            switch (endLevelEvent)
            {
                case LbEventID.CtrlGameWinPrize:
                    {
                        //Level has been won, but a prize needs to be awarded before we're done:
                        crntBoard.OnPausePlay();
                        QueueInternalEvent(LbEventID.CtrlGameWinPrize, null);
                    }
                    break;
                // Win, lose and continue all finish the board and queue the same CtrlGameEndPlay;
                // the outcome itself is not passed with that event.
                case LbEventID.CtrlGameWin:
                    {
                        crntBoard.OnFinishPlay();
                        QueueInternalEvent(LbEventID.CtrlGameEndPlay, null);
                    }
                    break;

                case LbEventID.CtrlGameLose:
                    {
                        crntBoard.OnFinishPlay();
                        QueueInternalEvent(LbEventID.CtrlGameEndPlay, null);
                    }
                    break;

                case LbEventID.CtrlContinuePlay:
                    {
                        crntBoard.OnFinishPlay();
                        QueueInternalEvent(LbEventID.CtrlGameEndPlay, null);
                    }
                    break;
            }
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        GameControl.Instance.gameState = GameControl.GameState.Paused;

        // Only a quit tears down the level here; every other exit leaves the board initialized for
        // the next state.
        if (eventID == LbEventID.CtrlQuit)
        {
            GameControl.Board().DeinitForLevel();
        }

        GameControl.Board().LockInput(true);
    }

    private IEnumerator GetReadySequence()
    {
        UIController.Instance.GetHud<InGameHud>().ShowGetReady(true);

        yield return UIController.Instance.StartCoroutine(UIController.Instance.FadeLoad(false, 0.3f));

        // Objectives stay on hold for two seconds after the fade finishes.
        yield return new WaitForSeconds(2);

        _isReadyToStart = true;
        GameControl.Instance.gameState = GameControl.GameState.Playing;

        UIController.Instance.GetHud<InGameHud>().ShowGetReady(false);
    }
}
