using UnityEngine;

// The "FrontEnd" scene: the music, the Parse set-up, the level data and the "Game UI Root", which UIController keeps
// across levels with AppConfig (services, the GameControl prefab), the event system and input on it. When the scene
// loads again, AppConfig, UIController and AudioMusicComponent remove the new copies of themselves.
public static class FrontEndScene
{
	static GameObject msLoadScreen;
	static GameObject[] msScreens;
	static GameObject[] msHuds;
	static GameObject[] msWidgets;
	static BoardPanelWidget msBoardPanel;

	public static void Build()
	{
		GameObject music = new GameObject("Music");
		music.AddComponent<AudioMusicComponent>();
		MusicTrack(music, "MatchQuestMenu");
		MusicTrack(music, "RalraFen Strike Gameplay");
		MusicTrack(music, "RalraFen Strike Gameplay RalraFen Mode");

		GameObject parse = new GameObject("Parse");
		parse.AddComponent<ExtraParseInitialization>();
		parse.AddComponent<GameParseAPI>();

		LevelData levelData = new GameObject("LevelData").AddComponent<LevelData>();
		levelData.gameControlPrefab = GameControlPrefab.Get();
		levelData.level = 1;

		GameObject root = new GameObject("Game UI Root");
		AppConfig appConfig = root.AddComponent<AppConfig>();
		appConfig.mInputAxisDeadzone = 0.25f;
		appConfig.mSceneArray = new LbSceneEntry[]
		{
			new LbSceneEntry { sceneName = "FrontEnd", sceneType = (int)Game.SceneType.TitleScreen },
			new LbSceneEntry { sceneName = "DemoLevel", sceneType = (int)Game.SceneType.Demo },
		};
		appConfig.mGameControlPrefab = GameControlPrefab.Get();
		appConfig.mSensitivitySettings = GestureSensitivities();
		root.AddComponent<LbEventSys>();
		root.AddComponent<LbInput>();
		root.AddComponent<UIRoot>();
		root.AddComponent<ScaleUIRootByWidth>();

		GameObject camera = UIParts.Child(root, "Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		UIParts.Child(camera, "Panel").AddComponent<UIPanel>();
		UIParts.Child(camera, "BoardPanel").AddComponent<UIPanel>();
		MeshRenderer fader = UIParts.Inactive(UIParts.Child(camera, "Fader")).AddComponent<MeshRenderer>();

		BuildUIPrefabs();
		root.AddComponent<UIController>()
			.SetField("ScreenPrefabs", msScreens)
			.SetField("HudPrefabs", msHuds)
			.SetField("SharedWidgetPrefabs", msWidgets)
			.SetField("LoadScreenPrefab", msLoadScreen)
			.SetField("_boardPanelPrefab", msBoardPanel)
			.SetField("_faderRenderer", fader);
	}

	// The UI prefabs are made once and kept, as the persistent UIController holds them.
	static void BuildUIPrefabs()
	{
		if (msLoadScreen != null)
		{
			return;
		}
		msLoadScreen = ScreenPrefabs.LoadScreen();
		msScreens = new GameObject[]
		{
			ScreenPrefabs.TitleScreen(),
			ScreenPrefabs.ChooseAvatarScreen(),
			ScreenPrefabs.HighScoreScreen(),
			ScreenPrefabs.CharacterIntroScreen(),
			ScreenPrefabs.NameEntryScreen(),
		};
		msHuds = new GameObject[] { WidgetPrefabs.InGameHud() };
		msWidgets = new GameObject[]
		{
			WidgetPrefabs.SmackTalkWidget(),
			WidgetPrefabs.InterstitialSellWidget(),
			WidgetPrefabs.GotPrizeWidget(),
		};
		msBoardPanel = WidgetPrefabs.BoardPanel();
	}

	static void MusicTrack(GameObject music, string clipName)
	{
		AudioSource source = UIParts.Child(music, clipName).AddComponent<AudioSource>();
		source.clip = Resources.Load<AudioClip>("Audio/Music/" + clipName);
		source.loop = true;
		source.playOnAwake = false;
	}

	// One for each of LbInput's 14 gestures: taps are short and still, drags and swipes move.
	static LbInput.cGestureSensitivity[] GestureSensitivities()
	{
		LbInput.cGestureSensitivity[] settings = new LbInput.cGestureSensitivity[14];
		for (int i = 0; i < settings.Length; i++)
		{
			settings[i] = new LbInput.cGestureSensitivity();
		}
		settings[(int)LbInput.Gesture.Tap] = new LbInput.cGestureSensitivity { mTimeMax = 0.3f, mDistanceMax = 0.02f };
		settings[(int)LbInput.Gesture.DoubleTap] = new LbInput.cGestureSensitivity { mTimeMax = 0.35f, mDistanceMax = 0.03f };
		settings[(int)LbInput.Gesture.Drag] = new LbInput.cGestureSensitivity { mDistanceMin = 0.01f };
		settings[(int)LbInput.Gesture.Swipe] = new LbInput.cGestureSensitivity { mTimeMax = 0.6f, mDistanceMin = 0.05f };
		return settings;
	}
}
