/*
 * Lets the player pick a female or male avatar and then moves on to load a level. Both buttons
 * route to OnSelectAvatar, which disables both buttons and starts a single transition coroutine.
 * The coroutine plays a click sound, stores and saves the choice, cleans up the UI and broadcasts
 * LoadLevel. While the buttons are disabled, the back button is ignored.
 */
using System.Collections;
using LansaLix.FileSystem;
using UnityEngine;

public class ChooseAvatarScreen : ScreenBase
{
    [SerializeField]
    private UIButton _femaleButton;

    [SerializeField]
    private UIButton _maleButton;

    private bool _transitioning = false;

    protected override void Awake()
    {
        base.Awake();

        UIEventListener.Get(_femaleButton.gameObject).onClick += delegate(GameObject go)
        {
            OnSelectAvatar(PlayerData.AvatarType.Female);
        };

        UIEventListener.Get(_maleButton.gameObject).onClick += delegate(GameObject go)
        {
            OnSelectAvatar(PlayerData.AvatarType.Male);
        };
    }

    public override void BackButtonPressed()
    {
        //dirty code to make sure we aren't saying back when we shouldn't
        if (_femaleButton.isEnabled)
        {
            base.BackButtonPressed();    
        }
    }

    private void OnSelectAvatar(PlayerData.AvatarType type)
    {
        // Disabling both buttons stops a second choice from being made during the transition.
        _femaleButton.isEnabled = false;
        _maleButton.isEnabled = false;

        // Guards against starting a second coroutine if a click arrives before the buttons'
        // disabled state takes effect.
        if(!_transitioning)
            StartCoroutine(DoTransition(type));
    }

    private IEnumerator DoTransition(PlayerData.AvatarType type)
    {
        _transitioning = true;

        MonoSingleton<AppConfig>.Instance.AudioSystem.Play("ButtonPressAlt_2");

        var waitLength = 0.0f;

        MonoSingleton<AppConfig>.Instance.DataManager.LocalPlayerData.Avatar = type;
        // The choice is saved before the UI cleanup and level load, so it persists even though
        // this screen goes away.
        MonoSingleton<AppConfig>.Instance.DataManager.SaveLocalPlayer();

        yield return new WaitForSeconds(waitLength);

        MonoSingleton<UIController>.Instance.CleanupUiOnSceneTransition();

        MonoSingleton<LbEventSys>.Instance.Broadcast(LbEventID.LoadLevel, new LbEventData {miParam0 = 1});

        // Only the flag is reset here; the buttons stay disabled.
        _transitioning = false;
    }
}
