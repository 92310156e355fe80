using UnityEngine;

// One state of an LbStateMachine. Made once per machine by LbStateMachine.Factory and reused;
// it reaches its machine (and through it the owner's GameObject) by mParentMachine.
public class LbState : ILbEventListener
{
	protected internal LbStateMachine	mParentMachine;
	protected internal float			mTimeEntered;

	public virtual void OnStateInitialize()
	{
	}

	public virtual void OnStateEnter( LbEventID eventID, LbEventData data )
	{
	}

	public virtual void OnStateUpdate()
	{
	}

	public virtual void OnStateExit( LbEventID eventID, LbEventData data )
	{
	}

	// An event offered to the current state first; true means handled, so the machine takes no transition.
	public virtual bool NotifyEvent( LbEventID eventID, LbEventData data = null )
	{
		return( false );
	}

	protected bool QueueInternalEvent( LbEventID eventID, LbEventData data = null )
	{
		return( mParentMachine.QueueInternalEvent( eventID, data ) );
	}

	protected bool QueueHighPriorityInternalEvent( LbEventID eventID, LbEventData data = null )
	{
		return( mParentMachine.QueueHighPriorityInternalEvent( eventID, data ) );
	}

	// Seconds since the state was last entered.
	protected float ElapsedTime()
	{
		return( Time.time - mTimeEntered );
	}
}
