using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen that displays the high scores for this app.
/// </summary>
public class HighScoreScreen : ScreenBase
{
	/// <summary>
	/// Reference to the done button.
	/// </summary>
	[SerializeField]
	private UIButton _doneButton;

	/// <summary>
	/// Reference to the spinner's transform.
	/// </summary>
	[SerializeField]
	private Transform _spinnerTransform;

	/// <summary>
	/// Reference to our scores whole root.
	/// </summary>
	[SerializeField]
	private GameObject _scoresRoot;

	/// <summary>
	/// A reference list of each high score holder's root object container.
	/// </summary>
	private List<Transform> _leaderboardEntryRoots = new List<Transform>(); 

	LbUtilTimer _timer = new LbUtilTimer();

	/// <summary>
	/// Unity Awake.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		UIEventListener.Get(_doneButton.gameObject).onClick += (GameObject go) =>
			{
				MonoSingleton<AppConfig>.Instance.AudioSystem.Play("ButtonPress");
				MonoSingleton<UIController>.Instance.GoBack();
			};

		for (int i = 0; i < 10; i++)
		{
			_leaderboardEntryRoots.Add(_scoresRoot.transform.FindChild("Entry_" + (i + 1)));
		}
	}

	/// <summary>
	/// Enter this screen.
	/// </summary>
	/// <param name="context">The decoposable context parameter - see the ScreenContext class.</param>
	public override void EnterScreen(ScreenContext context)
	{
		base.EnterScreen(context);
		_scoresRoot.SetActive(MonoSingleton<AppConfig>.Instance.Leaderboard.IsReady);
		_spinnerTransform.gameObject.SetActive(!MonoSingleton<AppConfig>.Instance.Leaderboard.IsReady);

		if (MonoSingleton<AppConfig>.Instance.Leaderboard.IsReady)
		{
			FillScores();
		}

		_doneButton.gameObject.SetActive(context == null || !context.IsAttractMode);

		if (context != null && context.IsAttractMode)
		{
			_timer.SetExpireDuration(5.0f);
		}
	}

	public override void ExitScreen()
	{
		base.ExitScreen();

		_timer.ResetTimer();
	}

	private void Update()
	{
		if (_spinnerTransform.gameObject.activeSelf && MonoSingleton<AppConfig>.Instance.Leaderboard.IsReady)
		{
			_spinnerTransform.gameObject.SetActive(false);
			_scoresRoot.SetActive(true);
			FillScores();
		}

		if (!_doneButton.gameObject.activeSelf && UnityEngine.Input.anyKey && !MonoSingleton<UIController>.Instance.IsScreenTransitioning)
		{
			MonoSingleton<UIController>.Instance.ClearScreenStack();
			MonoSingleton<UIController>.Instance.GoToScreen<TitleScreen>(new ScreenContext() { IsAttractMode = true });
		}
		else if (_timer.IsTimerOn() && _timer.IsTimerExpired())
		{
			MonoSingleton<UIController>.Instance.GoToScreen<CharacterIntroScreen>(new ScreenContext() { IsAttractMode = true });
		}
	}

	private void FillScores()
	{
		for (int i = 0; i < 10; i++)
		{
			Transform root = _leaderboardEntryRoots[i];

			if (MonoSingleton<AppConfig>.Instance.Leaderboard.LeaderboardEntries.Count > i)
			{
				root.gameObject.SetActive(true);
				root.FindChild("Name").GetComponent<UILabel>().text = MonoSingleton<AppConfig>.Instance.Leaderboard.LeaderboardEntries[i].Name;
				root.FindChild("Score").GetComponent<UILabel>().text = UIUtil.ToFormattedString(MonoSingleton<AppConfig>.Instance.Leaderboard.LeaderboardEntries[i].Score);
			}
			else
			{
				root.gameObject.SetActive(false);
			}
		}
	}
}
