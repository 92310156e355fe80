/*
 * Keeps one listener list per event id, with no duplicates. Broadcast calls NotifyEvent in
 * registration order and returns true if any listener returned true. SendTo calls one listener
 * directly. Delivery is synchronous, so listeners may add or remove listeners during a broadcast.
 */
using System.Collections.Generic;
using UnityEngine;

// Delivers events at once: to every listener of an id (Broadcast) or to one listener (SendTo).
public class LbEventSys : MonoSingleton<LbEventSys>
{
	/// <summary>
	/// Shared by every Vector3 SendTo, so the next such call overwrites what a listener received;
	/// listeners must not keep it.
	/// </summary>
	public static LbEventData msDataBuffer = new LbEventData();

	Dictionary<LbEventID, List<ILbEventListener>> mListeners = new Dictionary<LbEventID, List<ILbEventListener>>();

	public void AddListener( ILbEventListener listener, LbEventID eventID )
	{
		List<ILbEventListener> list;
		if( !mListeners.TryGetValue( eventID, out list ) )
		{
			list = new List<ILbEventListener>();
			mListeners[eventID] = list;
		}
		if( !list.Contains( listener ) )
		{
			list.Add( listener );
		}
	}

	public void RemoveListener( ILbEventListener listener, LbEventID eventID )
	{
		List<ILbEventListener> list;
		if( mListeners.TryGetValue( eventID, out list ) )
		{
			list.Remove( listener );
		}
	}

	// Every listener registered when the broadcast starts gets the event, unless it is removed before its turn.
	public bool Broadcast( LbEventID eventID, LbEventData data = null )
	{
		List<ILbEventListener> list;
		if( !mListeners.TryGetValue( eventID, out list ) || list.Count == 0 )
		{
			return( false );
		}

		bool handled = false;
		// A copy, so changes made to the list during the broadcast don't disturb the loop. A
		// listener added mid-broadcast first hears the next one.
		ILbEventListener[] listeners = list.ToArray();
		for( int i = 0; i < listeners.Length; ++i )
		{
			if( list.Contains( listeners[i] ) )
			{
				// |= keeps calling the rest even after one listener has handled the event.
				handled |= listeners[i].NotifyEvent( eventID, data );
			}
		}
		return( handled );
	}

	public bool Broadcast( LbEventID eventID, int param0, int param1 )
	{
		LbEventData data = new LbEventData( param0 );
		data.miParam1 = param1;
		return( Broadcast( eventID, data ) );
	}

	public bool SendTo( ILbEventListener target, LbEventID eventID, LbEventData data = null )
	{
		return( target.NotifyEvent( eventID, data ) );
	}

	public bool SendTo( ILbEventListener target, LbEventID eventID, Vector3 param )
	{
		msDataBuffer.mvParam = param;
		return( target.NotifyEvent( eventID, msDataBuffer ) );
	}
}
