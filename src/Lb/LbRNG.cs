// A source of random numbers for the filtered RNGs.
public abstract class LbRNG
{
	// A number in [0, range).
	public abstract int Next( int range );

	// A number in [0, 1).
	public virtual double NextDouble()
	{
		return( Next( int.MaxValue ) / (double)int.MaxValue );
	}
}
