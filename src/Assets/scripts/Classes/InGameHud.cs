using System.Collections;
using UnityEngine;

/// <summary>
/// Main in-game HUD widget, displays score, lives, and level progression.
/// </summary>
public class InGameHud : WidgetBase, IBackButtonResponder, ILbEventListener
{
	/// <summary>
	/// Prefab reference for the textblast system.
	/// </summary>
	[SerializeField]
	private GameObject _textBlasterPrefab;

	/// <summary>
	/// Reference to the current score label, a UiLabel.
	/// </summary>
	[SerializeField]
	private UILabel _scoreLabel;

	/// <summary>
	/// Reference to the time remaining label, a UiLabel.
	/// </summary>
	[SerializeField]
	private UILabel _timeLabel;
	
	/// <summary>
	/// References to the sprites that show the remaining lives.
	/// </summary>
	[SerializeField]
	private UISprite[] _liveSprites;
	
	/// <summary>
	/// Reference to the game over UI root.
	/// </summary>
	[SerializeField]
	private GameObject _gameOverRoot;

	/// <summary>
	/// Reference to the get ready UI root.
	/// </summary>
	[SerializeField]
	private GameObject _getReadyRoot;

	/// <summary>
	/// Private bool to whether our Start has been called
	/// </summary>
	private bool _hasStarted;

	/// <summary>
	/// Gets the TextBlaster that's attached to this in-game HUD instance - an object that floats pretty text into the world.
	/// </summary>
	/// <value>The m text blaster.</value>
	public TextBlaster TextBlaster { get; private set; }

	/// <summary>
	/// Show the in-game HUD.
	/// </summary>
	public override void Show()
	{
		if (!_hasStarted)
		{
			Start();
		}

		base.Show();

		foreach (UISprite liveSprite in _liveSprites)
		{
			liveSprite.gameObject.SetActive(true);
			liveSprite.spriteName = MonoSingleton<AppConfig>.Instance.DataManager.LocalPlayerData.Avatar == LansaLix.FileSystem.PlayerData.AvatarType.Female ? "Icon_AvatarHead_Female" : "Icon_AvatarHead_Male";
		}

		MonoSingleton<UIController>.Instance.PushBackResponder(this);
	}

	/// <summary>
	/// Hide the in-game HUD.
	/// </summary>
	public override void Hide()
	{
		base.Hide();

		_gameOverRoot.gameObject.SetActive(false);

		MonoSingleton<UIController>.Instance.PopBackResponder (this);
	}

	/// <summary>
	/// Unity Awake.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		TextBlaster = (Instantiate(_textBlasterPrefab) as GameObject).GetComponent<TextBlaster>();
		TextBlaster.transform.parent = transform;
	}

	/// <summary>
	/// Unity Start.
	/// </summary>
	private void Start()
	{
		if (_hasStarted)
		{
			return;
		}

		_hasStarted = true;

		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlRestartPlay);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlQuit);
	}

	/// <summary>
	/// Unity Update.
	/// </summary>
	private void Update()
	{
		_scoreLabel.text = UIUtil.ToFormattedString(GameControl.Score().CurrentScore());
		_timeLabel.text = Mathf.CeilToInt(Mathf.Max(GameControl.Objectives().GetTimeRemaining(), 0f)).ToString();

		for (int i = 0; i < _liveSprites.Length; i++)
		{
			if (i >= GameControl.Objectives().GetLivesRemaining())
			{
				_liveSprites[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Reponds to system events.
	/// </summary>
	/// <param name="eventID">the event which has happened.</param>
	/// <param name="data">the object which contains any data about the event.</param>
	/// <returns>Whether or not the event has been successfully handled in this method.</returns>
	public bool NotifyEvent(LbEventID eventID, LbEventData data = null)
	{
		switch (eventID)
		{
		case LbEventID.CtrlRestartPlay:
			return true;

		case LbEventID.CtrlQuit:
			return true;

		default:
			return false;
		}
	}

	/// <summary>
	/// Called when the Android back button is pressed.
	/// </summary>
	public void BackButtonPressed()
	{
	}

	/// <summary>
	/// Plays the game over sounds, shows the game over header and calls the given action after a short wait.
	/// </summary>
	/// <param name="onCompleteAction">Action to call when the sequence is done.</param>
	/// <returns></returns>
	public IEnumerator GameOverSequence(System.Action onCompleteAction)
	{
		MonoSingleton<AppConfig>.Instance.AudioSystem.Play("GameOverSpice");
		MonoSingleton<AppConfig>.Instance.AudioSystem.Play("Lose");
		_gameOverRoot.gameObject.SetActive(true);
		yield return new WaitForSeconds(2.0f);
		onCompleteAction.Invoke();
	}

	/// <summary>
	/// Shows the get ready header.
	/// </summary>
	/// <param name="show">Whether to show or hide the header.</param>
	public void ShowGetReady(bool show)
	{
		_getReadyRoot.gameObject.SetActive(show);
	}
}
