using UnityEngine;

// Small helpers used everywhere: inclusive range tests, near-zero clamps, logging, hierarchy helpers.
public static class LbUtil
{
	public enum LogLevel
	{
		Debug,
		Warn,
		Error,
	}

	static LogLevel msLogLevel = LogLevel.Debug;

	public static void SetLoggingLevel( LogLevel level )
	{
		msLogLevel = level;
	}

	public static void Log( string format, params object[] args )
	{
		if( msLogLevel <= LogLevel.Debug )
		{
			UnityEngine.Debug.Log( Format( format, args ) );
		}
	}

	public static void Warn( string format, params object[] args )
	{
		if( msLogLevel <= LogLevel.Warn )
		{
			UnityEngine.Debug.LogWarning( Format( format, args ) );
		}
	}

	public static void Error( string format, params object[] args )
	{
		UnityEngine.Debug.LogError( Format( format, args ) );
	}

	static string Format( string format, object[] args )
	{
		return( args == null || args.Length == 0 ? format : string.Format( format, args ) );
	}

	// Both ends included.
	public static bool INRANGE( int value, int min, int max )
	{
		return( value >= min && value <= max );
	}

	public static bool INRANGE( float value, float min, float max )
	{
		return( value >= min && value <= max );
	}

	// 0 when the value is within LbConfig.epsilon of 0.
	public static float ZEROCLAMP( float value )
	{
		return( Mathf.Abs( value ) < LbConfig.epsilon ? 0.0f : value );
	}

	public static Vector3 ZEROCLAMP( Vector3 value )
	{
		return( new Vector3( ZEROCLAMP( value.x ), ZEROCLAMP( value.y ), ZEROCLAMP( value.z ) ) );
	}

	// The index of the name whose string hash is hashCode, or -1.
	public static int FindIndexFromHashCodeInList( int hashCode, string[] names )
	{
		for( int i = 0; i < names.Length; ++i )
		{
			if( names[i].GetHashCode() == hashCode )
			{
				return( i );
			}
		}
		return( -1 );
	}

	// A copy of prefab under parent, with its local transform reset and the parent's layer.
	public static GameObject AddChild( GameObject parent, GameObject prefab )
	{
		GameObject child = Object.Instantiate( prefab ) as GameObject;
		if( child != null && parent != null )
		{
			Transform xform = child.transform;
			xform.parent = parent.transform;
			xform.localPosition = Vector3.zero;
			xform.localRotation = Quaternion.identity;
			xform.localScale = Vector3.one;
			child.layer = parent.layer;
		}
		return( child );
	}

	// The component on the object itself or on the nearest parent that has one.
	public static T GetComponentInParents<T>( GameObject go ) where T : Component
	{
		Transform xform = go != null ? go.transform : null;
		while( xform != null )
		{
			T component = xform.GetComponent<T>();
			if( component != null )
			{
				return( component );
			}
			xform = xform.parent;
		}
		return( null );
	}
}
