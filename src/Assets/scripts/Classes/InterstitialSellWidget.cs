/*
 * Shows the after-level message and plays the win sound. It also marks that the player has seen
 * the front end or an interstitial.
 */
using LansaLix;
using UnityEngine;

/// <summary>
/// A simple screen that shows after every level's completion
/// </summary>
public class InterstitialSellWidget : WidgetBase
{
	[SerializeField]
	private UILabel _nextLevelLabel;

	[SerializeField]
	private UILabel _messageLabel;

	public override void Show()
	{
		base.Show();

		MonoSingleton<AppConfig>.Instance.DataManager.LocalPlayerData.HasBeenToFrontEndOrInterstitial = true;

		MonoSingleton<AppConfig>.Instance.AudioSystem.Play("Win");

		_nextLevelLabel.text = "Next platform: " + MonoSingleton<LevelData>.Instance.CurrentLevelProgression;
		// The progression minus one gives the level just completed.
		_messageLabel.text = Localization.Get(string.Format("TXTID_LEVEL_WIN_{0}", GetTextIndex(MonoSingleton<LevelData>.Instance.CurrentLevelProgression - 1)));
	}

	private int GetTextIndex(int levelJustCompleted)
	{
		if (levelJustCompleted <= 5)
		{
			return levelJustCompleted;
		}

		// Levels above 5 cycle through 1 to 5: level 7 gives (6 % 5) + 1 = 2, and level 10 gives
		// 5.
		return ((levelJustCompleted - 1) % 5) + 1;
	}
}
