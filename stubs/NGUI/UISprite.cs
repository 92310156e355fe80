// Stand-in for NGUI: UISprite, a widget showing one named sprite of an atlas.
public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	// Takes the sprite's size from the atlas, when the atlas lists it.
	public override void MakePixelPerfect()
	{
		UISpriteData data = atlas != null ? atlas.GetSprite(spriteName) : null;
		if (data != null)
		{
			width = data.width;
			height = data.height;
		}
	}
}
