// Whatever sits on UIController's back-responder stack: the top one handles Escape / the back button.
public interface IBackButtonResponder
{
	/// <summary>
	/// Called when Escape or the back button is pressed while this responder is on top of the
	/// stack.
	/// </summary>
	void BackButtonPressed();
}
