using UnityEngine;

// The pieces the UI prefabs are made of: objects, labels, sprites and buttons under a parent, and the one atlas.
public static class UIParts
{
	static UIAtlas msAtlas;

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go;
	}

	public static UILabel Label(GameObject parent, string name, string text)
	{
		UILabel label = Child(parent, name).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	public static UISprite Sprite(GameObject parent, string name, string spriteName)
	{
		UISprite sprite = Child(parent, name).AddComponent<UISprite>();
		sprite.atlas = Atlas();
		sprite.spriteName = spriteName;
		return sprite;
	}

	// A button: the object "click NAME" presses, with its collider and its caption.
	public static UIButton Button(GameObject parent, string name, string caption)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<Collider>();
		Label(go, "Label", caption);
		return go.AddComponent<UIButton>();
	}

	public static GameObject Inactive(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	// The UI atlas: avatar heads, prize pictures, the smack-talk faces (two frames each), button and spinner.
	public static UIAtlas Atlas()
	{
		if (msAtlas == null)
		{
			msAtlas = new GameObject("GameAtlas").AddComponent<UIAtlas>();
			string[] names =
			{
				"Button", "Spinner", "Icon_AvatarHead_Female", "Icon_AvatarHead_Male",
				"Prize_XBone", "Prize_Tshirt", "Prize_Jawbone", "Prize_GoPro",
				"SmackTalkHead_A_01", "SmackTalkHead_A_02", "SmackTalkHead_B_01", "SmackTalkHead_B_02",
				"SmackTalkHead_C_01", "SmackTalkHead_C_02", "SmackTalkHead_D_01", "SmackTalkHead_D_02",
				"SmackTalkHead_E_01", "SmackTalkHead_E_02",
			};
			foreach (string name in names)
			{
				msAtlas.spriteList.Add(new UISpriteData { name = name, width = 64, height = 64 });
			}
			Engine.MakePrefab(msAtlas.gameObject);
		}
		return msAtlas;
	}
}
