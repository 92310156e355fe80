/*
 * Scene singleton that starts the game's shared services and holds settings assigned in the
 * editor. Awake discards a duplicate, builds the scene manifest, registers every gameplay state
 * with LbStateMachine.Factory, creates a persistent GameControl if none exists, and constructs the
 * audio system and data manager. The Start coroutine waits until the data manager reports
 * Initialized. It then creates the leaderboard and prize system, loads audio groups, maps input
 * and restricts rotation to landscape. Only after that does bInitialized let Update tick audio and
 * player data. The static helpers register states on demand, so state names can be listed even
 * when the factory is still empty.
 */
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using LansaLix.Analytics;
using LansaLix.Audio;
using LansaLix.FileSystem;

/// <summary>
/// Services created in Awake are available from then on. Leaderboard and PrizeSystem stay null
/// until the Start coroutine has finished waiting on the data manager.
/// </summary>
[AddComponentMenu("GamePlay Systems/Library/AppConfig")]
public class AppConfig : MonoSingleton<AppConfig>
{
	public bool DebugCamera;
	public bool DebugTouchRegions;
	public bool DebugStateMachines;
	public bool DebugPaths;
	public float DebugPlayBackRate = 1;

	#region defined in the Unity3D Editor as part of the scene prefab.  Set those properties here.
	/// <summary>
	/// Editor slider limits this value to the range 0 to 1.
	/// </summary>
	[Range(0,1)]
	public float mInputAxisDeadzone;
	
	/// <summary>
	/// Wrapped into mSceneManifest during Awake. Edits made after Awake do not reach the manifest.
	/// </summary>
	public LbSceneEntry[] mSceneArray;
	
	/// <summary>
	/// Instantiated in Awake only when no GameControl singleton exists yet. The copy is kept across
	/// scene loads.
	/// </summary>
	public GameControl mGameControlPrefab;
	
	/// <summary>
	/// Start reads indexes 0 to 13 and casts each index to an LbInput.Gesture. The array must keep
	/// at least 14 entries, or Start throws when it runs past the end.
	/// </summary>
	public LbInput.cGestureSensitivity[] mSensitivitySettings = new LbInput.cGestureSensitivity[14];
	#endregion
	
	#region Properties
	public AudioSystem AudioSystem { get; private set; }
	public GameDataManager DataManager { get; private set; }
	public Analytics Analytics { get; private set; }
	public PrizeSystem PrizeSystem { get; private set; }
	public SimpleLeaderboard Leaderboard { get; private set; }

	/// <summary>
	/// Static shortcut that reads the AudioSystem property through the singleton instance.
	/// </summary>
	public static AudioSystem Audio()
	{
        return MonoSingleton<AppConfig>.Instance.AudioSystem;
	}

	#endregion
	
	/// <summary>
	/// Set only at the very end of Start. Update does nothing until then, and a second run of Start
	/// exits at once.
	/// </summary>
	private bool bInitialized = false;

	/// <summary>
	/// Built in Awake. GetSceneNamesOfType iterates it without a null check, so it must not be
	/// called before Awake.
	/// </summary>
	private LbSceneManifest<Game.SceneType> mSceneManifest;
	
	// Static Methods

	public static string[] GetRegisteredStateList(string filter = null)
	{
		// An empty factory triggers registration first, so callers get names even before Awake has
		// run.
		int iCount = LbStateMachine.Factory.GetRegisteredItemCount();
		if (iCount == 0)
		{
			RegisterGameplayStates();
		}
		iCount = LbStateMachine.Factory.GetRegisteredItemCount();
		if (iCount > 0)
		{
			string[] stateNames = new string[iCount];
			for (int i = 0; i < iCount; i++)
			{
				// Keys are returned in the factory's own index order, each being the type name
				// used at registration. Returns null only if registration leaves the factory
				// empty.
				stateNames[i] = LbStateMachine.Factory.GetKey(i);
			}
			return stateNames;
		}
		return null;
	}

	public static string GetStateNameFromHashCode(int hashCode)
	{
		// Registers states lazily, the same way GetRegisteredStateList does. Returns null when the
		// factory is still empty afterwards.
		if (LbStateMachine.Factory.GetRegisteredItemCount() == 0)
		{
			RegisterGameplayStates();
		}
		if (LbStateMachine.Factory.GetRegisteredItemCount() > 0)
		{
			return LbStateMachine.Factory.GetStateNameFromHashCode(hashCode);
		}
		return null;
	}

	public static string[] GetStateEditorDisplayFilters()
	{
		// A new array is built on every call, so callers may change it freely.
		string[] filters = { "All", "Control", "Board", "Tile", "Actor", "Hero" , "Enemy", "Tut"};
		return filters;
	}
	
	public string[] GetSceneNamesOfType(Game.SceneType type)
	{
		// Two passes over the manifest: the first counts matches to size the array exactly, and
		// the second fills it. Returns null rather than an empty array when no scene matches.
		int iCount = 0;
		foreach (LbSceneEntry entry in mSceneManifest)
		{
			if (entry.sceneType == (int)type)
			{
				iCount++;
			}
		}
		if (iCount > 0)
		{
			string[] sceneNames = new string[iCount];
			int i = 0;
			foreach (LbSceneEntry entry in mSceneManifest)
			{
				if (entry.sceneType == (int)type)
				{
					sceneNames[i++] = entry.sceneName;
				}
			}
			return sceneNames;
		}
		return null;
	}

	public LbSceneEntry GetCurrentSceneInfo()
	{
		LbSceneEntry info = null;
		if (mSceneManifest != null)
		{
			// Looks up the scene by the name Unity reports as loaded. Returns null when the
			// manifest is not built yet or has no entry for that name.
			info = mSceneManifest.GetSceneEntryByName(Application.loadedLevelName);
		}
		return info;
	}

	public Game.SceneType GetCurrentSceneType()
	{
		// Falls back to Dev when the current scene has no manifest entry.
		Game.SceneType type = Game.SceneType.Dev;
		LbSceneEntry info = AppConfig.Instance.GetCurrentSceneInfo();
		if (info != null)
		{
			type = (Game.SceneType)info.sceneType;
		}
		return type;
	}
	
	private static void RegisterGameplayStates()
	{
		// The empty-factory check makes repeated calls harmless: Awake and both static helpers can
		// each call this. Each state is keyed by its full type name from typeof(...).ToString(),
		// which is the string the factory hands back as a state name.
		if (LbStateMachine.Factory.GetRegisteredItemCount() == 0)
		{
			LbStateMachine.Factory.Register<StateAny>(typeof(StateAny).ToString());
	
			LbStateMachine.Factory.Register<GameControlStateInitialLoad>(typeof(GameControlStateInitialLoad).ToString());
			LbStateMachine.Factory.Register<GameControlStateFrontEnd>(typeof(GameControlStateFrontEnd).ToString());
			LbStateMachine.Factory.Register<GameControlStatePrePlay>(typeof(GameControlStatePrePlay).ToString());
			LbStateMachine.Factory.Register<GameControlStateInitPlay>(typeof(GameControlStateInitPlay).ToString());
			LbStateMachine.Factory.Register<GameControlStatePlaying>(typeof(GameControlStatePlaying).ToString());
			LbStateMachine.Factory.Register<GameControlStateEndPlay>(typeof(GameControlStateEndPlay).ToString());
			LbStateMachine.Factory.Register<GameControlStateGameOver>(typeof(GameControlStateGameOver).ToString());
			LbStateMachine.Factory.Register<GameControlStatePaused>(typeof(GameControlStatePaused).ToString());
			LbStateMachine.Factory.Register<GameControlStateWinPrize>(typeof(GameControlStateWinPrize).ToString());
	
			LbStateMachine.Factory.Register<BoardStateWaitingForStart>(typeof(BoardStateWaitingForStart).ToString());
			LbStateMachine.Factory.Register<BoardStateWaitingForRestart>(typeof(BoardStateWaitingForRestart).ToString());
			LbStateMachine.Factory.Register<BoardStatePopulate>(typeof(BoardStatePopulate).ToString());
			LbStateMachine.Factory.Register<BoardStateZoneTransition>(typeof(BoardStateZoneTransition).ToString());
			LbStateMachine.Factory.Register<BoardStateZoneScroll>(typeof(BoardStateZoneScroll).ToString());
			LbStateMachine.Factory.Register<BoardStatePlaying>(typeof(BoardStatePlaying).ToString());
			LbStateMachine.Factory.Register<BoardStateFinishPlaying>(typeof(BoardStateFinishPlaying).ToString());
			LbStateMachine.Factory.Register<BoardStateWaitingForPlayerTool>(typeof(BoardStateWaitingForPlayerTool).ToString());
			LbStateMachine.Factory.Register<BoardStateWaitingForGameEffect>(typeof(BoardStateWaitingForGameEffect).ToString());
	
			LbStateMachine.Factory.Register<GridTileStateIdle>(typeof(GridTileStateIdle).ToString());
			LbStateMachine.Factory.Register<GridTileStateGrantPowerup>(typeof(GridTileStateGrantPowerup).ToString());
	
			LbStateMachine.Factory.Register<GameTileStateIdle>(typeof(GameTileStateIdle).ToString());
			LbStateMachine.Factory.Register<GameTileStateSelected>(typeof(GameTileStateSelected).ToString());
			LbStateMachine.Factory.Register<GameTileStateMoveToPos>(typeof(GameTileStateMoveToPos).ToString());
			LbStateMachine.Factory.Register<GameTileStateFall>(typeof(GameTileStateFall).ToString());
			LbStateMachine.Factory.Register<GameTileStateMatched>(typeof(GameTileStateMatched).ToString());
			LbStateMachine.Factory.Register<GameTileStateScrolling>(typeof(GameTileStateScrolling).ToString());
			LbStateMachine.Factory.Register<DropTileStateIdle>(typeof(DropTileStateIdle).ToString());
			LbStateMachine.Factory.Register<DropTileStateFall>(typeof(DropTileStateFall).ToString());
			LbStateMachine.Factory.Register<DropTileStateMatched>(typeof(DropTileStateMatched).ToString());
	
			LbStateMachine.Factory.Register<PropTileStateIdle>(typeof(PropTileStateIdle).ToString());
			LbStateMachine.Factory.Register<PropTileStateMatched>(typeof(PropTileStateMatched).ToString());
			LbStateMachine.Factory.Register<PropTileStateGrantPowerup>(typeof(PropTileStateGrantPowerup).ToString());
	
			LbStateMachine.Factory.Register<ProjectileStateIdle>(typeof(ProjectileStateIdle).ToString());
			LbStateMachine.Factory.Register<ProjectileStateMoveToPos>(typeof(ProjectileStateMoveToPos).ToString());
			LbStateMachine.Factory.Register<ProjectileStateHit>(typeof(ProjectileStateHit).ToString());
	
			LbStateMachine.Factory.Register<ActorStateHitReact>(typeof(ActorStateHitReact).ToString());
			LbStateMachine.Factory.Register<ActorStateDeath>(typeof(ActorStateDeath).ToString());
			LbStateMachine.Factory.Register<ActorStateHold>(typeof(ActorStateHold).ToString());
			LbStateMachine.Factory.Register<ActorStateHeroPlaying>(typeof(ActorStateHeroPlaying).ToString());
			LbStateMachine.Factory.Register<ActorStateHeroRalraFenPlaying>(typeof(ActorStateHeroRalraFenPlaying).ToString());
			LbStateMachine.Factory.Register<ActorStateHeroIdle>(typeof(ActorStateHeroIdle).ToString());
			LbStateMachine.Factory.Register<ActorStateHeroRunToPos>(typeof(ActorStateHeroRunToPos).ToString());
	
			LbStateMachine.Factory.Register<EnemyStateSpawning>(typeof(EnemyStateSpawning).ToString());
			LbStateMachine.Factory.Register<EnemyStateIdle>(typeof(EnemyStateIdle).ToString());
			LbStateMachine.Factory.Register<EnemyStateWander>(typeof(EnemyStateWander).ToString());
			LbStateMachine.Factory.Register<EnemyStateChase>(typeof(EnemyStateChase).ToString());
			LbStateMachine.Factory.Register<EnemyStateFlee>(typeof(EnemyStateFlee).ToString());
			LbStateMachine.Factory.Register<EnemyStateAttack>(typeof(EnemyStateAttack).ToString());
			LbStateMachine.Factory.Register<EnemyStateDeath>(typeof(EnemyStateDeath).ToString());
			LbStateMachine.Factory.Register<EnemyStateMoveToPos>( typeof( EnemyStateMoveToPos ).ToString() );
		}
	}

	private void RegisterControlMappings()
	{
		// One rect covering 0 to 1 on both axes is shared by every mapping, so no gesture is
		// limited to part of the screen.
		Rect maximalTouchRect = new Rect(0, 0, 1, 1);
		if (MonoSingleton<LbInput>.Instance.MultiTouchEnabled())
		{
			// Full Multi-Touch Support
			MonoSingleton<LbInput>.Instance.RegisterDriver(LbInput.DeviceType.MultiTouch,new LbInputDriverMultiTouch());
			// Both branches register the same action names, so code that asks for "Click" or
			// "Swipe" works the same on touch and mouse.
			MonoSingleton<LbInput>.Instance.AddTouchMapping("Pressed",LbInput.Gesture.Pressed,maximalTouchRect);
			MonoSingleton<LbInput>.Instance.AddTouchMapping("Held",LbInput.Gesture.Held,maximalTouchRect);
			MonoSingleton<LbInput>.Instance.AddTouchMapping("Released",LbInput.Gesture.Released,maximalTouchRect);
			MonoSingleton<LbInput>.Instance.AddTouchMapping("Drag",LbInput.Gesture.Drag,maximalTouchRect);
			MonoSingleton<LbInput>.Instance.AddTouchMapping("Click",LbInput.Gesture.Tap,maximalTouchRect);
			MonoSingleton<LbInput>.Instance.AddTouchMapping("DblClick",LbInput.Gesture.DoubleTap,maximalTouchRect);
			MonoSingleton<LbInput>.Instance.AddTouchMapping("Swipe",LbInput.Gesture.Swipe,maximalTouchRect);
		}
		else
		{
			MonoSingleton<LbInput>.Instance.RegisterDriver(LbInput.DeviceType.Mouse,new LbInputDriverMouse());
			MonoSingleton<LbInput>.Instance.AddButtonMapping("Pressed",KeyCode.Mouse0,LbInput.Gesture.Pressed,maximalTouchRect);
			MonoSingleton<LbInput>.Instance.AddButtonMapping("Held",KeyCode.Mouse0,LbInput.Gesture.Held,maximalTouchRect);
			MonoSingleton<LbInput>.Instance.AddButtonMapping("Released",KeyCode.Mouse0,LbInput.Gesture.Released,maximalTouchRect);
			MonoSingleton<LbInput>.Instance.AddButtonMapping("Drag",KeyCode.Mouse0,LbInput.Gesture.Drag,maximalTouchRect);
			MonoSingleton<LbInput>.Instance.AddButtonMapping("Click",KeyCode.Mouse0,LbInput.Gesture.Tap,maximalTouchRect);
			MonoSingleton<LbInput>.Instance.AddButtonMapping("DblClick",KeyCode.Mouse0,LbInput.Gesture.DoubleTap,maximalTouchRect);
			MonoSingleton<LbInput>.Instance.AddButtonMapping("Swipe",KeyCode.Mouse0,LbInput.Gesture.Swipe,maximalTouchRect);
			
			// The gamepad is registered only on the non-multi-touch path. Its two movement actions
			// read Unity's "Horizontal" and "Vertical" input axes.
			MonoSingleton<LbInput>.Instance.RegisterDriver(LbInput.DeviceType.Gamepad,new LbInputDriverGamepad());
			MonoSingleton<LbInput>.Instance.AddAxisMapping("MoveHorizontal","Horizontal");
			MonoSingleton<LbInput>.Instance.AddAxisMapping("MoveVertical","Vertical");
		}
	}

	// CALLBACKS
	public override void Awake()
	{
		// When a singleton instance already exists, this object is destroyed at once and returns
		// before base.Awake. The rest of the setup then runs only on the object that passes this
		// check.
		if (MonoSingleton<AppConfig>.Instance != null)
		{
			DestroyImmediate(gameObject);
			return;
		}
		base.Awake ();

		LbUtil.SetLoggingLevel(LbUtil.LogLevel.Debug);
		
		// Built first so that scene queries work as soon as Awake finishes.
		mSceneManifest = new LbSceneManifest<Game.SceneType>(mSceneArray);

		RegisterGameplayStates();
		
		if (MonoSingleton<GameControl>.Instance == null && mGameControlPrefab != null)
		{
			GameControl control = Instantiate(mGameControlPrefab) as GameControl;
			if (control != null)
			{
				DontDestroyOnLoad(control.gameObject);
			}
			
		}

		AudioSystem = new AudioSystem();
		// Receives this component. Start polls its Initialized flag before using anything it
		// loads.
		DataManager = new GameDataManager(this);							// System data to load and create player data
		
		HOTween.Init(true, true, true);
	}

	IEnumerator Start()
	{
		// Guards against doing the setup twice.
		if (bInitialized)
		{
			yield break;
		}

		while (!DataManager.Initialized)
		{
			// Yields once per frame until the data manager is ready. The audio groups and
			// everything after this depend on that data.
			yield return false;
		}
		
		Leaderboard = new SimpleLeaderboard();
		// The prize table path is one directory above Application.dataPath.
		PrizeSystem = new PrizeSystem(Application.dataPath + "/../prizetable.json");
		AudioSystem.LoadAudioGroups(DataManager.AudioGroupDefinitions);
		
		RegisterControlMappings();
		// Fourteen is the number of gesture settings mSensitivitySettings must hold, applied by
		// casting each index to LbInput.Gesture.
		for (int i = 0; i < 14;i++)
		{
			MonoSingleton<LbInput>.Instance.SetGestureSensitivity((LbInput.Gesture)i,mSensitivitySettings[i]);
		}
		
		// Forcing horizontal orientation
		
        Screen.autorotateToLandscapeLeft = true;
        // Allows only the two landscape orientations, then lets the device auto-rotate between
        // them.
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
		
		Screen.orientation = ScreenOrientation.AutoRotation;
		
		this.bInitialized = true;
	}

	void Update()
	{
		if (!this.bInitialized)
		{
			return;
		}
		AudioSystem.Update();
		// Player data may not exist yet, so it is updated only when present.
		if (DataManager.LocalPlayerData != null)
		{
			DataManager.LocalPlayerData.Update();
		}
	}

	void OnDestroy()
	{
	}

	void OnApplicationQuit()
	{

	}

	void OnApplicationPause(bool paused)
	{

	}
	
}
