/*
 * Intro screen shown in attract mode that presents four characters and then returns to the title
 * screen. Awake fills the name and description labels from localization. EnterScreen sets a timer
 * to the longest child animation clip, with a minimum of two seconds. Update leaves for the title
 * screen in attract mode as soon as any input is held or that timer expires. ExitScreen stops
 * coroutines and resets the timer.
 */
using System.Collections;
using UnityEngine;

public class CharacterIntroScreen : ScreenBase
{
    [SerializeField]
    private UILabel[] _characterNames;

    [SerializeField]
    private UILabel[] _characterDescriptions; 

    LbUtilTimer _timer;

    public CharacterIntroScreen()
    {
        _timer = new LbUtilTimer();
    }

    protected override void Awake()
    {
        base.Awake();

        // The label arrays need at least four entries. Slots 0 to 3 show characters 2, 3, 4 and 1,
        // in that order.
        _characterNames[0].text = Localization.Get("TXTID_CHARACTER_2_NAME");
        _characterDescriptions[0].text = Localization.Get("TXTID_CHARACTER_2_INTRO");

        _characterNames[1].text = Localization.Get("TXTID_CHARACTER_3_NAME");
        _characterDescriptions[1].text = Localization.Get("TXTID_CHARACTER_3_INTRO");

        _characterNames[2].text = Localization.Get("TXTID_CHARACTER_4_NAME");
        _characterDescriptions[2].text = Localization.Get("TXTID_CHARACTER_4_INTRO");

        _characterNames[3].text = Localization.Get("TXTID_CHARACTER_1_NAME");
        _characterDescriptions[3].text = Localization.Get("TXTID_CHARACTER_1_INTRO");

    }

    public override void EnterScreen(ScreenContext context)
    {
        base.EnterScreen(context);

        // Example: clips of 1.5 and 3.0 seconds give 3.0. With no clips, or only shorter ones, the
        // timer stays at 2.0.
        float timer = 2.0f;

        foreach (var anim in gameObject.GetComponentsInChildren<Animation>())
        {
            if (anim.clip != null && anim.clip.length > timer)
            {
                timer = anim.clip.length;
            }
        }

        _timer.SetExpireDuration(timer);
    }

    public override void ExitScreen()
    {
        base.ExitScreen();

        StopAllCoroutines();
        _timer.ResetTimer();
    }

    void Update()
    {
        // Input.anyKey is true while any key or mouse button is held, so pressing anything skips
        // the intro.
        if (Input.anyKey || (_timer.IsTimerOn() && _timer.IsTimerExpired()))
        {
            // The stack is emptied first so that the title screen is reached fresh, not pushed on
            // top of this screen.
            MonoSingleton<UIController>.Instance.ClearScreenStack();
            MonoSingleton<UIController>.Instance.GoToScreen<TitleScreen>(new ScreenContext { IsAttractMode = true });
        }
    }

    private IEnumerator JankyHardcodedSoundStuff()
    {
        // Plays the taunt four times, 3.25 seconds apart, which spans about 9.75 seconds.
        MonoSingleton<AppConfig>.Instance.AudioSystem.Play("Taunt");
        yield return new WaitForSeconds(3.25f);

        MonoSingleton<AppConfig>.Instance.AudioSystem.Play("Taunt");
        yield return new WaitForSeconds(3.25f);

        MonoSingleton<AppConfig>.Instance.AudioSystem.Play("Taunt");
        yield return new WaitForSeconds(3.25f);

        MonoSingleton<AppConfig>.Instance.AudioSystem.Play("Taunt");
    }
}
