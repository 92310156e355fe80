// The state of one mouse button.
public class LbInputMouseButton : LbInputButton
{
	/// <summary>
	/// Adds no state beyond LbInputButton.
	/// </summary>
	public LbInputMouseButton() {}
}
