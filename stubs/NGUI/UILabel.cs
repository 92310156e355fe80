// Stand-in for NGUI: UILabel, a widget showing text.
public class UILabel : UIWidget
{
	public string text = "";
}
