/*
 * Acts as the scene-wide gameplay hub. Static accessors reach the board, its zones, the
 * objectives, the score and the VFX through the singleton instance, and actor requests are passed
 * to the board's zones. Awake removes a duplicate object, then fills unassigned references. Start
 * binds the attached state machine and subscribes to five control events, which NotifyEvent passes
 * on to that machine.
 */
using System;
using UnityEngine;

[AddComponentMenu("GamePlay Systems/MatchZ/Manager/Game Control")]

/// <summary>
/// Main GameControl object for gameplay.
/// </summary>
public class GameControl : MonoSingleton<GameControl>, ILbEventListener
{
	public enum GameState : int { Paused, FrontEnd, Playing }

	public BoardManager mGameBoard;
	public GameObjective mGameObjective;
	public GameScore mGameScore;

	[NonSerialized] public float mScreenRatio;
	
	protected GameState mGameState;
	protected LbStateMachine mStateMachine;

	protected GameCollectionVFX mGameVFX;

	public GameState gameState { get { return mGameState; } set { mGameState = value; } }
	public static BoardManager Board()			{ return MonoSingleton<GameControl>.Instance.mGameBoard; }
	public static BoardManagerZones Zones()		{ return MonoSingleton<GameControl>.Instance.mGameBoard.mBoardZones; }
	public static BoardZone ActiveZone()		{ return MonoSingleton<GameControl>.Instance.mGameBoard.mBoardZones.SelectedZone; }
	public static GameObjective Objectives()	{ return MonoSingleton<GameControl>.Instance.mGameObjective; }
	public static GameScore Score()				{ return MonoSingleton<GameControl>.Instance.mGameScore; }
	public static GameCollectionVFX GameVFX()	{ return MonoSingleton<GameControl>.Instance.mGameVFX; }

	public void CalculateScreenRatio()
	{
		// The float casts avoid integer division; for example, an active height of 720 on a
		// 1440-pixel screen gives 720 / 1440 * 0.5 = 0.25.
		mScreenRatio = 
			(float)MonoSingleton<UIController>.Instance.GetComponent<UIRoot>().activeHeight / (float)Screen.height * 0.5f;
	}

	public bool IsPlaying()
	{
		// Both this object's state and the board must report playing.
		if (gameState != GameState.Playing)			return false;
		if (!mGameBoard.IsPlaying())				return false;
		
		return true;
	}

	public string CurrentStateName()
	{
		if (mStateMachine != null)
			return mStateMachine.CurrentStateName();
		
		// Returns the literal text "null" rather than a null reference when no machine is
		// attached.
		return "null";
	}

	public Actor GetActorFrom(BoardZone.ZoneID zoneID, Actor.Type type)
	{
		return mGameBoard.mBoardZones.GetActorFrom(zoneID, type);
	}

	public bool SetActorPathToGameBoard(Actor actor)
	{
		return mGameBoard.mBoardZones.SetActorPathToGameBoard(actor);
	}

	public bool SetActorExitPath(Actor actor)
	{
		return mGameBoard.mBoardZones.SetActorExitPath(actor);
	}

	public virtual bool NotifyEvent(LbEventID eventID, LbEventData data)
	{
		bool bHandled = false;

		if (mStateMachine != null)
		{
			// Without a state machine, every event is reported as unhandled.
			bHandled = mStateMachine.NotifyEvent(eventID, data);
		}

		return bHandled;
	}

	public override void Awake()
	{
		// Delete redundant sync instance (e.g. switching between harness or not)
		if (GameControl.Instance != null)
		{
			// Returning at once keeps the duplicate from running base setup or the reference
			// lookups.
			DestroyImmediate(this.gameObject);
			return;
		}

		base.Awake();
		
		// These lookups fill only fields left unassigned; mGameScore is never looked up here.
		if (mGameBoard == null)				mGameBoard = GetComponentInChildren<BoardManager>();
		if (mGameObjective == null)			mGameObjective = GetComponentInChildren<GameObjective>();

		if (mGameVFX == null)				mGameVFX = GetComponent<GameCollectionVFX>();
	}

	void Start()
	{
		// Binding the machine before subscribing means events delivered after subscription find it
		// set.
		InitStateMachine();
		
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlQuit);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlStartPlay);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlGameLose);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlGameWin);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlContinuePlay);
	}

	// Update is called once per frame
	void Update() 
	{
	}

	protected virtual void InitStateMachine()
	{
		// If no LbStateMachine is on this object, the field stays null and the null checks
		// elsewhere take over.
		mStateMachine = gameObject.GetComponent<LbStateMachine>();
		if (mStateMachine != null)
		{
			mStateMachine.SetOwnerGameObject(gameObject);
		}
	}
}
