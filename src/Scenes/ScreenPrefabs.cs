/*
 * Builds the screen prefabs for UIController, one static method per screen. Each method makes a
 * named root, adds labels, sprites, buttons and child objects through UIParts, adds the screen
 * component and fills its private fields by name with SetField. The fields point at the children
 * just made, and the root is then passed to Engine.MakePrefab and returned. The on-screen keyboard
 * key is built as a separate prefab and handed to the name-entry screen as a field value.
 */
using UnityEngine;

// The screen prefabs of UIController: the load screen, title, avatar choice, high-score table, character intro and name entry.
public static class ScreenPrefabs
{
	public static GameObject LoadScreen()
	{
		GameObject root = new GameObject("LoadScreen");
		root.AddComponent<LoadScreen>();
		// Only the load screen is given a UIPanel of its own.
		root.AddComponent<UIPanel>();
		UIParts.Label(root, "Loading", "Loading...");
		return Engine.MakePrefab(root);
	}

	public static GameObject TitleScreen()
	{
		GameObject root = new GameObject("TitleScreen");
		UIParts.Label(root, "Title", "RalraFen Strike");
		// The field names are plain strings, so renaming a field of TitleScreen is not caught when
		// compiling; the same holds for every SetField chain here.
		root.AddComponent<TitleScreen>()
			.SetField("_respondsToBackButton", true)
			.SetField("_playButton", UIParts.Button(root, "Play", "Play"))
			.SetField("_leaderboardButton", UIParts.Button(root, "Leaderboard", "Leaderboard"));
		return Engine.MakePrefab(root);
	}

	public static GameObject ChooseAvatarScreen()
	{
		GameObject root = new GameObject("ChooseAvatarScreen");
		UIParts.Label(root, "Heading", "Choose your runner");
		UIButton female = UIParts.Button(root, "Female", "Female");
		// Each head sprite is a child of its button, not of the screen root.
		UIParts.Sprite(female.gameObject, "Head", "Icon_AvatarHead_Female");
		UIButton male = UIParts.Button(root, "Male", "Male");
		UIParts.Sprite(male.gameObject, "Head", "Icon_AvatarHead_Male");
		root.AddComponent<ChooseAvatarScreen>()
			.SetField("_respondsToBackButton", true)
			.SetField("_femaleButton", female)
			.SetField("_maleButton", male);
		return Engine.MakePrefab(root);
	}

	// Ten rows "Entry_1".."Entry_10", each with a "Name" and a "Score" label.
	public static GameObject HighScoreScreen()
	{
		GameObject root = new GameObject("HighScoreScreen");
		UIParts.Label(root, "Heading", "High Scores");
		// Only the spinner's transform is passed to the screen; the sprite object stays a child of
		// the root.
		GameObject spinner = UIParts.Sprite(root, "Spinner", "Spinner").gameObject;
		GameObject scores = UIParts.Child(root, "Scores");
		for (int i = 1; i <= 10; i++)
		{
			GameObject entry = UIParts.Child(scores, "Entry_" + i);
			// Rows sit 40 units apart below the Scores origin: Entry_1 at y -40, Entry_10 at y
			// -400.
			entry.transform.localPosition = new Vector3(0f, -40f * i, 0f);
			UIParts.Label(entry, "Name", "");
			UIParts.Label(entry, "Score", "");
		}
		root.AddComponent<HighScoreScreen>()
			.SetField("_respondsToBackButton", true)
			.SetField("_doneButton", UIParts.Button(root, "Done", "Done"))
			.SetField("_spinnerTransform", spinner.transform)
			.SetField("_scoresRoot", scores);
		return Engine.MakePrefab(root);
	}

	// Four characters; the intro animation sets how long the attract loop shows them.
	public static GameObject CharacterIntroScreen()
	{
		GameObject root = new GameObject("CharacterIntroScreen");
		// Name and intro labels go to the screen as parallel arrays, where index i in both belongs
		// to Character_(i+1).
		UILabel[] names = new UILabel[4];
		UILabel[] intros = new UILabel[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject character = UIParts.Child(root, "Character_" + (i + 1));
			names[i] = UIParts.Label(character, "Name", "");
			intros[i] = UIParts.Label(character, "Intro", "");
		}
		root.AddComponent<Animation>().clip = new AnimationClip("CharacterIntro", 13f);
		root.AddComponent<CharacterIntroScreen>()
			.SetField("_characterNames", names)
			.SetField("_characterDescriptions", intros);
		return Engine.MakePrefab(root);
	}

	public static GameObject NameEntryScreen()
	{
		GameObject root = new GameObject("NameEntryScreen");
		UIParts.Label(root, "Heading", "Enter your name");
		root.AddComponent<NameEntryScreen>()
			.SetField("_playerNameLabel", UIParts.Label(root, "PlayerName", ""))
			.SetField("_keyboardRoot", UIParts.Child(root, "Keyboard"))
			.SetField("_virtualKeyboardKeyPrefab", KeyboardKey());
		return Engine.MakePrefab(root);
	}

	// One key of the on-screen keyboard; NameEntryScreen writes its "Label".
	static GameObject KeyboardKey()
	{
		// Passing null makes UIParts.Child leave the key unparented.
		GameObject key = UIParts.Button(null, "Key", "").gameObject;
		key.AddComponent<UIKeyNavigation>();
		return Engine.MakePrefab(key);
	}
}
