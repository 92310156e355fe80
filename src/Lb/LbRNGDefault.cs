using UnityEngine;

// Uniform random numbers from the engine's generator.
public class LbRNGDefault : LbRNG
{
	public override int Next( int range )
	{
		return( Random.Range( 0, range ) );
	}
}
