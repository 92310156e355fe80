// The state of one tracked touch; touchID is the hardware finger id.
public class LbInputTouch : LbInputButton
{
	/// <summary>
	/// Defaults to 0 until the finger id is assigned.
	/// </summary>
	public int touchID;

	public LbInputTouch() {}
}
