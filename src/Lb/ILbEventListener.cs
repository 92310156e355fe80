// Anything that events are delivered to.
public interface ILbEventListener
{
	bool NotifyEvent( LbEventID eventID, LbEventData data );
}
