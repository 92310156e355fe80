/*
 * Builds the in-game HUD and the widget prefabs. Each method creates a named root and its UIParts
 * children, adds the widget component and fills its private fields by name with SetField, then
 * calls Engine.MakePrefab. The HUD's TextBlaster is itself a prefab that refers to a separate
 * BlastText label prefab; both are made before the HUD that points at them. BoardPanel differs
 * from the rest by returning its BoardPanelWidget component instead of the GameObject.
 */
using UnityEngine;

// The HUD and widget prefabs of UIController: the in-game HUD with its TextBlaster, the shared widgets and the board panel.
public static class WidgetPrefabs
{
	public static GameObject InGameHud()
	{
		GameObject root = new GameObject("InGameHud");
		UILabel score = UIParts.Label(root, "Score", "0");
		UILabel time = UIParts.Label(root, "Time", "0");
		GameObject lives = UIParts.Child(root, "Lives");
		UISprite[] lifeSprites = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			// Three life icons, Life_1 to Life_3, all start with the male avatar head sprite.
			lifeSprites[i] = UIParts.Sprite(lives, "Life_" + (i + 1), "Icon_AvatarHead_Male");
		}
		// GameOver and GetReady are built inactive, so they start hidden in the prefab.
		GameObject gameOver = UIParts.Inactive(UIParts.Child(root, "GameOver"));
		UIParts.Label(gameOver, "GameOverText", "Game Over");
		GameObject getReady = UIParts.Inactive(UIParts.Child(root, "GetReady"));
		UIParts.Label(getReady, "GetReadyText", "Get ready!");
		root.AddComponent<InGameHud>()
			.SetField("_textBlasterPrefab", TextBlaster())
			.SetField("_scoreLabel", score)
			.SetField("_timeLabel", time)
			.SetField("_liveSprites", lifeSprites)
			.SetField("_gameOverRoot", gameOver)
			.SetField("_getReadyRoot", getReady);
		return Engine.MakePrefab(root);
	}

	static GameObject TextBlaster()
	{
		GameObject blastText = new GameObject("BlastText");
		blastText.AddComponent<UILabel>();
		// BlastText becomes a prefab before the TextBlaster that refers to it is made.
		Engine.MakePrefab(blastText);
		GameObject root = new GameObject("TextBlaster");
		root.AddComponent<TextBlaster>().SetField("_blastTextPrefab", blastText);
		return Engine.MakePrefab(root);
	}

	public static GameObject SmackTalkWidget()
	{
		GameObject root = new GameObject("SmackTalkWidget");
		UISprite face = UIParts.Sprite(root, "Face", "SmackTalkHead_A_01");
		root.AddComponent<SmackTalkWidget>()
			.SetField("_smackTalkText", UIParts.Label(root, "SmackTalk", ""))
			.SetField("_faceSpriteAnimation", face.gameObject.AddComponent<UISpriteAnimation>());
		return Engine.MakePrefab(root);
	}

	public static GameObject InterstitialSellWidget()
	{
		GameObject root = new GameObject("InterstitialSellWidget");
		root.AddComponent<InterstitialSellWidget>()
			.SetField("_nextLevelLabel", UIParts.Label(root, "NextLevel", ""))
			.SetField("_messageLabel", UIParts.Label(root, "Message", ""));
		return Engine.MakePrefab(root);
	}

	public static GameObject GotPrizeWidget()
	{
		GameObject root = new GameObject("GotPrizeWidget");
		UIParts.Label(root, "Heading", "You won a prize!");
		root.AddComponent<GotPrizeWidget>()
			.SetField("_prizeSprite", UIParts.Sprite(root, "Prize", ""))
			.SetField("_prizeName", UIParts.Label(root, "PrizeName", ""));
		return Engine.MakePrefab(root);
	}

	// The board's panel: BoardPanelWidget on a UIPanel, and the grid (UIGrid, UIAnchor, BoardGridWidget) the cells go in.
	public static BoardPanelWidget BoardPanel()
	{
		// Returns the component, not the GameObject, after the root has been made a prefab.
		GameObject root = new GameObject("BoardPanelWidget");
		root.AddComponent<UIPanel>();
		GameObject grid = UIParts.Child(root, "Grid");
		grid.AddComponent<UIGrid>();
		grid.AddComponent<UIAnchor>();
		grid.AddComponent<BoardGridWidget>();
		BoardPanelWidget widget = root.AddComponent<BoardPanelWidget>();
		Engine.MakePrefab(root);
		return widget;
	}
}
