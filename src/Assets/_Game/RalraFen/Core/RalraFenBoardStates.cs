/*
 * Board state classes for an LbState-driven state machine: each state acts on enter, per-frame
 * update and exit, and moves control on by queueing internal events such as Exit, ZoneScrollEnd or
 * an objective result. Populate spawns or respawns tiles and leaves at once. ZoneTransition waits
 * for the board to empty before telling the zone manager. ZoneScroll drives a panel scroll and
 * ends it on exit. Playing updates the board and polls the player's movement. FinishPlaying
 * evaluates objectives, then steps a small status machine that waits on a timer or on a UI
 * coroutine before sending the result.
 */
using System;
using UnityEngine;
using System.Collections;


/// <summary>
/// Empty overrides, so derived states only override the callbacks they need.
/// </summary>
public class BoardStateBase : LbState
{
	public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{
	}
	
	public override void		OnStateUpdate()
	{
	}

	public override void		OnStateExit( LbEventID eventID, LbEventData data )
	{
	}
}

public class BoardStateWaitingForStart : BoardStateBase
{
	public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{
	}
	
	public override void		OnStateUpdate()
	{
	}

	public override void		OnStateExit( LbEventID eventID, LbEventData data )
	{
	}
}

public class BoardStateWaitingForRestart : BoardStateBase
{
	public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{
		// Play is paused as soon as this state is entered; nothing in this state resumes it.
		GameControl.Zones().OnPausePlay();
	}
		
	public override void		OnStateUpdate()
	{
	}
	
	public override void		OnStateExit( LbEventID eventID, LbEventData data )
	{
	}
}

public class BoardStatePopulate : BoardStateBase
{
	public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{
		BoardManager board = GameControl.Board();
		
		// Shuffle tiles
		if( eventID == LbEventID.CtrlRestartPlay )
	    {
			board.RespawnAllGameTiles();
	    }
		else
	    {
			board.SpawnAllGameTiles();
	    }
		
		// Population is done inside OnStateEnter, so Exit is queued right away and OnStateUpdate
		// has nothing to do.
		QueueInternalEvent( LbEventID.Exit, null );
	}
	
	public override void		OnStateUpdate()
	{
	}
}

public class BoardStateZoneTransition : BoardStateBase
{
	protected enum eStatus
	{
		ClearingPrevious,
		SpawningCurrent,
		Finished
	}
	
	protected eStatus			mStatus;

	public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{
		// Reset on every entry, so a reused state instance starts by clearing again.
		mStatus = eStatus.ClearingPrevious;
	}
	
	public override void		OnStateUpdate()
	{ 
		switch ( mStatus )
		{
		case eStatus.ClearingPrevious:
			// Checked once per update until no in-play tiles match the untyped/unclassified query;
			// OnZoneTransitionEnd is called only once, at the switch to SpawningCurrent.
			if( GameControl.Board().CountMatchedGameTilesInPlay( Tile.Type.UNTYPED, Tile.MatchType.UNCLASSIFIED ) == 0 )
			{
				mStatus = eStatus.SpawningCurrent;
				GameControl.Zones().OnZoneTransitionEnd( );
			}
			break;
		// SpawningCurrent lasts one update. For example, if the board is empty on update 1 the
		// state becomes SpawningCurrent, on update 2 it becomes Finished, and on update 3 Exit is
		// queued.
		case eStatus.SpawningCurrent:
			mStatus = eStatus.Finished;
			break;
		// Covers Finished; Exit is queued again on each later update until the state machine
		// leaves.
		default:
			QueueInternalEvent( LbEventID.Exit, null );
			break;
		}
	}

	public override void		OnStateExit( LbEventID eventID, LbEventData data )
	{
	}
}

public class BoardStateZoneScroll : BoardStateBase
{
	/// <summary>
	/// Panel being scrolled; when it is null, OnStateUpdate ends the state.
	/// </summary>
	protected BoardPanelWidget	mUIPanelWidget;
	
	public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{	 
		// Without event data there are no scroll parameters, so the state ends at once.
		if( data == null )
		{
			mUIPanelWidget = null;
			QueueInternalEvent( LbEventID.ZoneScrollEnd, null );
			return;
		}
		
		mUIPanelWidget = GameControl.Zones().SelectedZone.GetUIPanelWidget();
		if( mUIPanelWidget == null )
		{
			QueueInternalEvent( LbEventID.ZoneScrollEnd, null );
			return;
		}
		
		// If the scroll cannot begin, ZoneScrollEnd is queued but the widget is kept, so
		// OnStateExit still calls ScrollPanelEnd on it.
		if( !mUIPanelWidget.ScrollPanelBegin( data.miParam0, data.miParam1 ) )
		{
			QueueInternalEvent( LbEventID.ZoneScrollEnd, null );
		}
		
		// Also reached when ScrollPanelBegin fails, so the ZoneScroll mode is set, and later
		// cleared in OnStateExit, in that case too.
		GameControl.Board().SetBoardMode( Game.BoardMode.ZoneScroll, true );
	}
	
	public override void		OnStateUpdate()
	{
		// A false return from ScrollPanel ends the scroll; ZoneScrollEnd may be queued on each
		// update until the state exits.
		if( mUIPanelWidget == null || !mUIPanelWidget.ScrollPanel() )
		{
			QueueInternalEvent( LbEventID.ZoneScrollEnd, null );
		}
	}

	public override void		OnStateExit( LbEventID eventID, LbEventData data )
	{
		// Pairs with the SetBoardMode call in OnStateEnter; it also runs on the early exits where
		// that mode was never set.
		GameControl.Board().ClearBoardMode( Game.BoardMode.ZoneScroll );
		
		if( mUIPanelWidget != null )
		{
			mUIPanelWidget.ScrollPanelEnd();
		}

		// Broadcast that the zone is fully unlocked
		MonoSingleton<LbEventSys>.Instance.Broadcast( LbEventID.ZoneScrollEnd );
	}
}

public class BoardStateWaitingForPlayerTool : BoardStateBase
{
	public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{
	}
	
	public override void		OnStateUpdate()
	{
		// The board keeps updating here, but the player's move ability is not polled.
		GameControl.Board().OnUpdateGameBoard();
	}
	
	public override void		OnStateExit( LbEventID eventID, LbEventData data )
	{
	}
}

public class BoardStateWaitingForGameEffect : BoardStateBase
{
	public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{
	}
		
	public override void		OnStateUpdate()
	{
	}
	
	public override void		OnStateExit( LbEventID eventID, LbEventData data )
	{
	}
}

public class BoardStatePlaying : BoardStateBase
{
	protected LbUtilTimer		mTimer = new LbUtilTimer();

	public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{
		// PlayInProgress is set on enter and cleared on exit, so it covers exactly the time this
		// state is active.
		GameControl.Board().SetBoardMode( Game.BoardMode.PlayInProgress, true );
	}
	
	public override void		OnStateUpdate()
	{
        BoardManager            board               = GameControl.Board();
        
		board.OnUpdateGameBoard();
		
		// Poll the player for changes
		ActorHero				player				= GameControl.Zones().GetPlayerHero();
		if( player != null )
		{
		    // The move ability is driven from this state's update, after the board, and is skipped
		    // while there is no player hero.
		    player.mMoveAbility.OnUpdate();
		}
	}
	
	public override void		OnStateExit( LbEventID eventID, LbEventData data )
	{
		GameControl.Board().SetBoardMode(Game.BoardMode.PlayInProgress, false);
	}
}

public class BoardStateFinishPlaying : BoardStateBase
{
    // *** Internal eStatus
	protected enum eStatus
	{
		/// <summary>
		/// The win and lose paths wait in InProgress. The continue path waits in WaitingForUi for
		/// the coroutine, then passes through RespawnBegin. Every path reaches Finalize, which
		/// sends the result once, and then idles in WaitForReset.
		/// </summary>
		WinBegin,
		LoseBegin,
		RespawnBegin,
		InProgress,
		Finalize,
		WaitForReset,
        WaitingForUi
	}

	// *** Constants
    protected const float       mcRespawnDelayTime = 0.33f;
	/// <summary>
	/// Seconds the win effect plays before Finalize.
	/// </summary>
	protected const float		mcWinDelayTime = 2.0f;
    protected const float       mcFinalizeDelayTime = 1.0f;

    // *** Data
	protected eStatus			mStatus;

	/// <summary>
	/// Set to CtrlGameWin or CtrlGameLose, or forced to CtrlContinuePlay for any other evaluation
	/// result.
	/// </summary>
	protected LbEventID			mObjectiveResultID;

	protected LbUtilTimer		mTimer = new LbUtilTimer();

	// *** Callback

	public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{
		// No expire duration is set after this reset on the lose path, nor on the win path when
		// there is no hero.
		mTimer.ResetTimer();
		GameControl.Objectives().EvaluateObjectivesFinal( out mObjectiveResultID );
		GameControl.Zones().OnPausePlay();

        if( mObjectiveResultID == LbEventID.CtrlGameWin )
		{
			mStatus = eStatus.WinBegin;
		}
		else if( mObjectiveResultID == LbEventID.CtrlGameLose )
		{
			mStatus = eStatus.LoseBegin;
		}
        else
        {
            mObjectiveResultID = LbEventID.CtrlContinuePlay;
			
            // Show the smack talk widget, then respawn
            mStatus = eStatus.WaitingForUi;
            // The coroutine runs on the UIController singleton, not on this state's updates; when
            // it finishes it sets mStatus to RespawnBegin.
            MonoSingleton<UIController>.Instance.StartCoroutine(WaitForSmacktalk());
        }
	}

    public override void		OnStateUpdate()
	{
		BoardManager			board				= GameControl.Board();
		
		// The board updates in every status, including while waiting for the UI.
		board.OnUpdateGameBoard();

		switch( mStatus )
		{
		case eStatus.WinBegin:
			ActorHero			player				= GameControl.Zones().GetPlayerHero();
			if( player != null )
			{
				// The timer and win effect apply only when a hero exists; the status moves to
				// InProgress either way.
				mTimer.SetExpireDuration( mcWinDelayTime );
				GameControl.GameVFX().AttachParticleSystemByName( player, "FX_Win" );
			}
			mStatus = eStatus.InProgress;
			break;

		case eStatus.LoseBegin:
			mStatus = eStatus.InProgress;
			break;

        case eStatus.RespawnBegin:
            // On the next update Finalize sends CtrlContinuePlay, with no timer wait.
            GameControl.Zones().InitForRespawn();
            mStatus = eStatus.Finalize;
            break;

		case eStatus.InProgress:
			if( mTimer.IsTimerExpired() )
			{
                mStatus = eStatus.Finalize;
			}
			break;

        case eStatus.Finalize:
            // The result is broadcast and also queued as this machine's internal event;
            // WaitForReset then keeps it from being sent again.
            MonoSingleton<LbEventSys>.Instance.Broadcast( mObjectiveResultID );
		    QueueInternalEvent( mObjectiveResultID, null );
            mStatus = eStatus.WaitForReset;
		    break;

		case eStatus.WaitForReset:
		    break;
		    
		case eStatus.WaitingForUi:
		    return;
		}
	}

	public override void		OnStateExit( LbEventID eventID, LbEventData data )
	{
	} // OnStateExit
	
	private IEnumerator WaitForSmacktalk()
	{
	    SmackTalkWidget widget  = MonoSingleton<UIController>.Instance.GetWidget<SmackTalkWidget>();
	    // Music is ducked for the widget's display time.
	    float duration          = widget.ShowAndReturnTime();
	    MonoSingleton<AudioMusicComponent>.Instance.DuckMusic(duration, 0.075f);
	    
        yield return new WaitForSeconds(duration);
        widget.Hide();
        // Hands control back to OnStateUpdate, which leaves WaitingForUi on its next call.
        mStatus = eStatus.RespawnBegin;
	}
} // BoardStateFinishPlaying
