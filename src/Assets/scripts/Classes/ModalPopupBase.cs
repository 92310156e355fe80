/// <summary>
/// Base class for dialogs that appear over the top of a screen.
/// </summary>
public class ModalPopupBase : WidgetBase
{
	public override bool IsModal
	{
		get { return true; }
	}
}
