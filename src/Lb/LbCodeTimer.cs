using System.Collections.Generic;
using System.Diagnostics;

// Named stopwatches for timing code: Begin starts one, EndLogResult logs its time (nothing when it was never begun).
public static class LbCodeTimer
{
	static Dictionary<string, Stopwatch> msTimers = new Dictionary<string, Stopwatch>();

	public static void Begin( string name )
	{
		msTimers[name] = Stopwatch.StartNew();
	}

	public static void EndLogResult( string name )
	{
		Stopwatch watch;
		if( msTimers.TryGetValue( name, out watch ) )
		{
			msTimers.Remove( name );
			LbUtil.Log( "{0}: {1} ms", name, watch.Elapsed.TotalMilliseconds );
		}
	}
}
