using System;

// One transition of an LbStateMachine: in state mFromState (or any state, "StateAny"), event mEventID leads to mToState.
[Serializable]
public class LbStateTransition
{
	public string		mFromState;
	public LbEventID	mEventID;
	public string		mToState;

	public LbStateTransition()
	{
	}

	public LbStateTransition( string fromState, LbEventID eventID, string toState )
	{
		mFromState = fromState;
		mEventID = eventID;
		mToState = toState;
	}
}
