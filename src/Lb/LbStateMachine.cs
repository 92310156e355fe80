using System;
using System.Collections.Generic;
using UnityEngine;

// A state machine component. Its states and transitions are data: mInitialState and mTransitions
// (or AddTransition), named as registered in Factory; a transition from "StateAny" applies in every state.
// Each state object is made once per machine and reused. Queued events are handled in Update, in the same frame.
public class LbStateMachine : MonoBehaviour
{
	public const string msStateAny = "StateAny";

	public static LbStateFactory Factory = new LbStateFactory();

	public string					mInitialState;
	public List<LbStateTransition>	mTransitions = new List<LbStateTransition>();

	[NonSerialized] public bool		mIsInitialized;

	Dictionary<string, LbState>				mStates;
	List<Pair<LbEventID, LbEventData>>		mEventQueue;
	LbState		mCurrentState;
	string		mCurrentStateName;
	bool		mResetQueued;
	GameObject	mOwnerGameObject;

	public void AddTransition( string fromState, LbEventID eventID, string toState )
	{
		mTransitions.Add( new LbStateTransition( fromState, eventID, toState ) );
	}

	public void SetOwnerGameObject( GameObject owner )
	{
		mOwnerGameObject = owner;
	}

	// Makes every state named by the data that is not made yet, and lets each initialize; no state is entered here.
	public void InitStateMachine()
	{
		if( mStates == null )
		{
			mStates = new Dictionary<string, LbState>();
			mEventQueue = new List<Pair<LbEventID, LbEventData>>();
		}
		mIsInitialized = true;

		GetState( mInitialState );
		foreach( LbStateTransition transition in mTransitions )
		{
			GetState( transition.mFromState );
			GetState( transition.mToState );
		}
	}

	public string CurrentStateName()
	{
		return( mCurrentStateName );
	}

	// Back to the initial state, entered afresh; the state left is not exited and pending events are dropped.
	public void ResetCurrentState()
	{
		if( !mIsInitialized )
		{
			InitStateMachine();
		}
		mResetQueued = false;
		mEventQueue.Clear();
		mCurrentState = null;
		mCurrentStateName = null;
		EnterState( mInitialState, LbEventID.NULL, null );
	}

	// The same reset, done before the next event or update.
	public void QueueCurrentStateReset()
	{
		if( !mIsInitialized )
		{
			InitStateMachine();
		}
		mEventQueue.Clear();
		mResetQueued = true;
	}

	public void ClearTransitionQueue()
	{
		if( mIsInitialized )
		{
			mEventQueue.Clear();
		}
	}

	public bool ChangeStateTo( string stateName )
	{
		if( !mIsInitialized )
		{
			InitStateMachine();
		}
		ApplyQueuedReset();
		if( GetState( stateName ) == null )
		{
			return( false );
		}
		ExitCurrentState( LbEventID.NULL, null );
		EnterState( stateName, LbEventID.NULL, null );
		return( true );
	}

	// An event from outside: offered to the current state, then taken as a transition at once if there is one.
	public bool NotifyEvent( LbEventID eventID, LbEventData data )
	{
		ApplyQueuedReset();
		if( mCurrentState != null && mCurrentState.NotifyEvent( eventID, data ) )
		{
			return( true );
		}
		return( SendInternalEventImmediate( eventID, data ) );
	}

	// Takes the transition for the event at once; false when the current state has none.
	public bool SendInternalEventImmediate( LbEventID eventID, LbEventData data )
	{
		ApplyQueuedReset();
		if( mCurrentState == null )
		{
			return( false );
		}
		string toState = FindTransition( eventID );
		if( toState == null )
		{
			return( false );
		}
		ExitCurrentState( eventID, data );
		EnterState( toState, eventID, data );
		return( true );
	}

	public bool QueueInternalEvent( LbEventID eventID, LbEventData data = null )
	{
		if( !mIsInitialized )
		{
			InitStateMachine();
		}
		mEventQueue.Add( new Pair<LbEventID, LbEventData>( eventID, data ) );
		return( true );
	}

	public bool QueueHighPriorityInternalEvent( LbEventID eventID, LbEventData data = null )
	{
		if( !mIsInitialized )
		{
			InitStateMachine();
		}
		mEventQueue.Insert( 0, new Pair<LbEventID, LbEventData>( eventID, data ) );
		return( true );
	}

	void Update()
	{
		if( !mIsInitialized )
		{
			InitStateMachine();
		}
		if( mResetQueued )
		{
			ResetCurrentState();
		}
		else if( mCurrentState == null )
		{
			EnterState( mInitialState, LbEventID.NULL, null );
		}
		ProcessEventQueue();
		if( mCurrentState != null )
		{
			mCurrentState.OnStateUpdate();
			ProcessEventQueue();
		}
	}

	void ProcessEventQueue()
	{
		while( mEventQueue.Count > 0 )
		{
			Pair<LbEventID, LbEventData> evt = mEventQueue[0];
			mEventQueue.RemoveAt( 0 );
			SendInternalEventImmediate( evt.First, evt.Second );
		}
	}

	void ApplyQueuedReset()
	{
		if( mResetQueued )
		{
			ResetCurrentState();
		}
	}

	string FindTransition( LbEventID eventID )
	{
		string anyState = null;
		foreach( LbStateTransition transition in mTransitions )
		{
			if( transition.mEventID != eventID )
			{
				continue;
			}
			if( transition.mFromState == mCurrentStateName )
			{
				return( transition.mToState );
			}
			if( transition.mFromState == msStateAny && anyState == null )
			{
				anyState = transition.mToState;
			}
		}
		return( anyState );
	}

	LbState GetState( string stateName )
	{
		if( string.IsNullOrEmpty( stateName ) || stateName == msStateAny )
		{
			return( null );
		}
		LbState state;
		if( !mStates.TryGetValue( stateName, out state ) )
		{
			state = Factory.Create( stateName );
			state.mParentMachine = this;
			mStates[stateName] = state;
			state.OnStateInitialize();
		}
		return( state );
	}

	void ExitCurrentState( LbEventID eventID, LbEventData data )
	{
		LbState state = mCurrentState;
		if( state != null )
		{
			mCurrentState = null;
			mCurrentStateName = null;
			state.OnStateExit( eventID, data );
		}
	}

	void EnterState( string stateName, LbEventID eventID, LbEventData data )
	{
		LbState state = GetState( stateName );
		if( state != null )
		{
			mCurrentState = state;
			mCurrentStateName = stateName;
			state.mTimeEntered = Time.time;
			state.OnStateEnter( eventID, data );
		}
	}
}
