/*
 * Title screen whose play and leaderboard buttons play a button-press sound and go to the
 * avatar-choice and high-score screens. An idle timer is armed on entering the screen and rearmed
 * in Update while any key or mouse button is held. When it expires, the screen switches to the
 * high-score screen in attract mode. Leaving the screen resets the timer.
 */
using UnityEngine;

public class TitleScreen : ScreenBase
{
    /// <summary>
    /// Seconds without input before the attract-mode high-score screen takes over.
    /// </summary>
    private const float IDLE_TIMER_DURATION = 8f;
    public bool CanPlayTitleAudio
    {get;set;}
    
    [SerializeField]
    private UIButton _playButton;

    [SerializeField] 
    private UIButton _leaderboardButton;

    private LbUtilTimer _timer = new LbUtilTimer();

    protected override void Awake()
    {
        base.Awake();

        CanPlayTitleAudio = true;

        UIEventListener.Get(_playButton.gameObject).onClick += (go) =>
        {
            MonoSingleton<AppConfig>.Instance.AudioSystem.Play("ButtonPress");

            MonoSingleton<UIController>.Instance.GoToScreen<ChooseAvatarScreen>();
        };

        UIEventListener.Get(_leaderboardButton.gameObject).onClick += (go) =>
        {
            MonoSingleton<AppConfig>.Instance.AudioSystem.Play("ButtonPress");

            MonoSingleton<UIController>.Instance.GoToScreen<HighScoreScreen>();
        };
    }

    private void Update()
    {
        // Reset timer if the user interacts with the app.
        if (Input.anyKey)
        {
            _timer.SetExpireDuration(IDLE_TIMER_DURATION);
        }

        if (_timer.IsTimerOn() && _timer.IsTimerExpired())
        {
            MonoSingleton<UIController>.Instance.GoToScreen<HighScoreScreen>(new ScreenContext{IsAttractMode = true});
        }
    }
    
    public override  void EnterScreen(ScreenContext context)
    {
        base.EnterScreen(context);
        _timer.SetExpireDuration(IDLE_TIMER_DURATION);


        // The title audio plays only on the first entry after Awake, because the flag is cleared
        // here and nothing in this class sets it true again.
        if (CanPlayTitleAudio)
        {
            MonoSingleton<AppConfig>.Instance.AudioSystem.Play("Title");
            CanPlayTitleAudio = false;
        }
        
        MonoSingleton<AppConfig>.Instance.DataManager.LocalPlayerData.HasBeenToFrontEndOrInterstitial = true;
    }

    public override void ExitScreen()
    {
        base.ExitScreen();

        _timer.ResetTimer();
    }

    public override void BackButtonPressed()
    {
        Application.Quit();
    }
}
