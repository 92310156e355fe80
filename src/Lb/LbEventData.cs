using UnityEngine;

// The payload of an event: a few plain parameters; game events derive from it.
public class LbEventData
{
	public int			miParam0;
	public int			miParam1;
	public float		mfParam;
	public Vector3		mvParam;

	public LbEventData()
	{
	}

	public LbEventData( int param0 )
	{
		miParam0 = param0;
	}

	public T AsType<T>() where T : LbEventData
	{
		return( this as T );
	}
}
