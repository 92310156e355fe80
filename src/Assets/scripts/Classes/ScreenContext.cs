/// <summary>
/// Optional parameter that can be passed to a screen as a hint about what input mode we're in, and what backbutton behavior is.
/// </summary>
public class ScreenContext
{
	/// <summary>
	/// Gets or sets a flag that lets the requested screen know if we're entering it through attract mode.
	/// </summary>
	public bool IsAttractMode { get; set; }
}
