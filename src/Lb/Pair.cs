// Two values kept together.
public class Pair<T1, T2>
{
	/// <summary>
	/// Set only in the constructor, so a pair never changes afterwards.
	/// </summary>
	public T1 First { get; private set; }
	public T2 Second { get; private set; }

	public Pair( T1 first, T2 second )
	{
		First = first;
		Second = second;
	}
}
