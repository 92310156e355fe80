using UnityEngine;

/// <summary>
/// Container base class for all screens.
/// </summary>
public class ScreenBase : MonoBehaviour, IBackButtonResponder
{
	/// <summary>
	/// Flag to determine whether we care about back buttons or key codes on this screen -- some do, some don't.
	/// </summary>
	[SerializeField]
	private bool _respondsToBackButton;

	/// <summary>
	/// Unity Awake.
	/// </summary>
	protected virtual void Awake()
	{
		UIUtil.InjectLinkages(this);
	}

	/// <summary>
	/// Enter this screen.
	/// </summary>
	/// <param name="context">The decoposable context parameter - see the ScreenContext class.</param>
	public virtual void EnterScreen(ScreenContext context)
	{
		AllButtonsEnabled = true;
		
		if (_respondsToBackButton)
		{
			MonoSingleton<UIController>.Instance.PushBackResponder(this);
		}
	}

	/// <summary>
	/// Exit this sreen.
	/// </summary>
	public virtual void ExitScreen()
	{
		if (_respondsToBackButton)
		{
			MonoSingleton<UIController>.Instance.PopBackResponder(this);
		}
	}

	/// <summary>
	/// Gets whether or not all the buttons on this screen are enabled, and allows setting of enabled state for all buttons on the screen.
	/// </summary>
	public bool AllButtonsEnabled
	{
		get
		{
			UIButton button = GetComponentInChildren<UIButton>();
			return button.isEnabled;
		}
		set
		{
			UIUtil.SetInteractiveUiElementsEnabled(gameObject, value);
		}
	}

	/// <summary>
	/// Lets this screen know that a modal has opened.
	/// </summary>
	public virtual void OnModalOpened()
	{
	}

	/// <summary>
	/// Lets this screen know that a modal has closed.
	/// </summary>
	public virtual void OnModalClosed()
	{
	}

	/// <summary>
	/// Android back button pressed.
	/// </summary>
	public virtual void BackButtonPressed()
	{

		MonoSingleton<AppConfig>.Instance.AudioSystem.Play("ButtonPressCancel");
		MonoSingleton<UIController>.Instance.GoBack();
	}
}
