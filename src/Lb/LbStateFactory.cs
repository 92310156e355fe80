// Makes states by their registered name (typeof(State).ToString()).
public class LbStateFactory : LbFactory<string, LbState>
{
	// The registered name whose string hash is hashCode, or null.
	public string GetStateNameFromHashCode( int hashCode )
	{
		for( int i = 0; i < GetRegisteredItemCount(); ++i )
		{
			string name = GetKey( i );
			if( name.GetHashCode() == hashCode )
			{
				return( name );
			}
		}
		return( null );
	}
}
