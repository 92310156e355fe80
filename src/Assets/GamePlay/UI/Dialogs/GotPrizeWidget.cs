/*
 * Shows a popup for a won prize and waits for the player to dismiss it. OpenPopup picks the sprite
 * and display name from the prize type, then marks the prize collected through the prize system,
 * which writes it to disk, and then shows the widget. Update dismisses the popup when all six
 * joystick buttons are held together or the comma key is pressed. On dismissal it clears the
 * player's front-end flag and broadcasts continue-play.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GotPrizeWidget : WidgetBase
{
    [SerializeField]
    private UISprite _prizeSprite;

    [SerializeField]
    private UILabel _prizeName;

    public void OpenPopup(PrizeDefinition prize)
    {
        if (prize == null)
        {
            Debug.LogError("Tried to collect a null prize, wtf?");
            // Even with no prize, play is resumed so the game does not stay paused waiting for a
            // popup that never opens.
            MonoSingleton<LbEventSys>.Instance.Broadcast(LbEventID.CtrlContinuePlay);
            return;
        }

        switch (prize.Prize)
        {
            case PrizeDefinition.PrizeType.Xbox:
                _prizeSprite.spriteName = "Prize_XBone";
                _prizeName.text = "Xbox One";
                break;
            case PrizeDefinition.PrizeType.Tshirt:
                _prizeSprite.spriteName = "Prize_Tshirt";
                _prizeName.text = "RalraFen T-shirt";
                break;
            case PrizeDefinition.PrizeType.Jawbone:
                _prizeSprite.spriteName = "Prize_Jawbone";
                _prizeName.text = "Jawbone Up";
                break;
            case PrizeDefinition.PrizeType.GoPro:
                _prizeSprite.spriteName = "Prize_GoPro";
                _prizeName.text = "GoPro Camera";
                break;
        }
		_prizeSprite.MakePixelPerfect ();

        // Collection happens before Show, so the prize is marked collected and saved whether or
        // not the popup is ever dismissed.
        MonoSingleton<AppConfig>.Instance.PrizeSystem.CollectPrize(prize);

        Show();
    }

    void Update()
	{
        // Because && binds tighter than ||, this means either all six buttons are held at once, or
        // comma was pressed this frame.
        if(Input.GetKey(KeyCode.Joystick1Button0) &&
           Input.GetKey(KeyCode.Joystick1Button1) &&
           Input.GetKey(KeyCode.Joystick1Button2) &&
           Input.GetKey(KeyCode.Joystick1Button3) &&
           Input.GetKey(KeyCode.Joystick1Button4) &&
           Input.GetKey(KeyCode.Joystick1Button5) ||
           Input.GetKeyDown(KeyCode.Comma))
        {
            MonoSingleton<AppConfig>.Instance.DataManager.LocalPlayerData.HasBeenToFrontEndOrInterstitial = false;
            MonoSingleton<LbEventSys>.Instance.Broadcast(LbEventID.CtrlContinuePlay);
            Hide();
        }
	}
}
