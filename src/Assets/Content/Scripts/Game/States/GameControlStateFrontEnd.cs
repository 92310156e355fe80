/*
 * Front-end game-control state. Entry resets level progression to 1, starts the menu music unless
 * the player has muted music, and starts a coroutine chain on the UI controller. That chain first
 * fades the loading cover in, but only when the state was entered through CtrlQuit. It then
 * registers for LoadLevel, loads the FrontEnd scene if it is not already loaded, and shows the
 * title screen on the first visit or the name-entry screen after that. It fades the cover out
 * last. A LoadLevel event starts loading the level number it carries, and leaving the state
 * unregisters that listener.
 */
using UnityEngine;
using System.Collections;

public class GameControlStateFrontEnd : GameControlStateBase
{
    /// <summary>
    /// True until the first SetupFrontEnd pass; it lives on this state instance, so the choice
    /// between the title screen and the name-entry screen carries across re-entries.
    /// </summary>
    private bool _initialLoad = true;

    public GameControlStateFrontEnd()
    {
    }

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        LevelData.Instance.CurrentLevelProgression = 1;

        if (!AppConfig.Instance.DataManager.LocalPlayerData.MuteMusic)
        {
            AudioMusicComponent.Instance.Play("MatchQuestMenu");
        }

        // Only entry from CtrlQuit fades the loading cover in first; the event data is handed on
        // unchanged to SetupFrontEnd.
        UIController.Instance.StartCoroutine(EnterStateSetup(eventID == LbEventID.CtrlQuit, data));
    }
  
    public override void OnStateUpdate()
    {
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        LbEventSys.Instance.RemoveListener(this, LbEventID.LoadLevel);
    }

    public override bool NotifyEvent(LbEventID eventID, LbEventData data = null)
    {
        switch (eventID)
        {
            case LbEventID.LoadLevel:
                {
                    // miParam0 carries the level number to load, so a LoadLevel event needs
                    // non-null data.
                    OnLevelLoadRequested(data.miParam0);
                    return true;
                }
        }

        return base.NotifyEvent(eventID, data);
    }

    private IEnumerator EnterStateSetup(bool fadeLoadIn, LbEventData data)
    {
        if (fadeLoadIn)
        {
            yield return UIController.Instance.StartCoroutine(UIController.Instance.FadeLoad(true, 0.3f));
        }

        // Registration happens after the optional fade-in, so this state only listens for
        // LoadLevel once that fade is complete.
        LbEventSys.Instance.AddListener(this, LbEventID.LoadLevel);

        // SetupFrontEnd is started but not awaited, so this coroutine ends right away.
        UIController.Instance.StartCoroutine(SetupFrontEnd(data));
    }

    private void OnLevelLoadRequested(int levelNumber = 1)
    {
        UIController.Instance.StartCoroutine(LoadLevel(levelNumber));
    }

    private IEnumerator SetupFrontEnd(LbEventData data)
    {
        GameControl.Board().LockInput(false);

        UIController.Instance.CleanupUiOnSceneTransition();

        if (Application.loadedLevelName != "FrontEnd")
        {
            Application.LoadLevel("FrontEnd");

            // Two end-of-frame waits give the scene load time to finish before screens are
            // switched.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }

        if (_initialLoad)
        {
            UIController.Instance.GoToScreen<TitleScreen>();
            _initialLoad = false;
            yield return new WaitForSeconds(0.3f);
        }
        else 
        {
            UIController.Instance.GoToScreen<NameEntryScreen>();
            // On every visit after the first, the board's per-level state is torn down.
            GameControl.Board().DeinitForLevel();
        }

        // Last step: the loading cover fades out over 0.2 seconds, revealing the chosen screen.
        yield return UIController.Instance.StartCoroutine(UIController.Instance.FadeLoad(false, 0.2f));
    }
}
