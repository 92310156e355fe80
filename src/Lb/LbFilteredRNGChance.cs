using UnityEngine;

/// <summary>
/// RNG method is passed in from global persistent method
/// </summary>
public class LbFilteredRNGChance{

	//////////////////////////////////////////
	// Pregenerated static globals
	//////////////////////////////////////////
	private const int FR_CHANCE_HISTORY_LENGTH = 20;
	
	// Dynamic filter parameters based upon chance % (e.g. chance 0.4f applies to index 0.4*100-1 to make a zero-index into the table)
	int[] MaxAlternations = { 2,4,4,4,4,4,4,4,4,6,6,6,6,6,6,8,8,8,8,8,10,10,10,10,10,12,12,12,12,12,12,12,12,12,12,12,12,12,12,12,12,12,12,12,12,12,14,14,14,14,14 };
	/// <summary>
	/// Every table here is read at lookupIndex, which Next keeps within 0..49, so each table needs
	/// at least 50 entries.
	/// </summary>
	int[] MinAlternations = { 0,0,0,0,0,1,1,1,1,1,1,1,1,4,4,4,4,4,4,4,4,4,4,6,6,6,6,6,6,6,8,8,8,8,8,8,8,8,8,8,8,8,10,10,10,12,12,12,12,12 };
	int[] MaxTrueRun    = { 1,1,1,1,1,1,1,1,1,1,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,3,3,3,3,3,3,3,3,3,3,3,3,3,3,3,3 };
	int[] MaxFalseRun   = { 25,25,25,25,25,25,25,15,15,15,14,14,14,12,12,12,12,10,10,10,10,10,10,10,10,10,10,7,7,7,7,7,7,7,7,6,6,5,5,5,5,5,4,4,4,4,4,3,3,3 };
	/// <summary>
	/// Seeds the 20-entry history so that even the first calls have runs and alternations to filter
	/// against.
	/// </summary>
	bool[] InitialHistoryChance = { false,true,true,true,false,false,true,true,false,false,false,true,false,true,false,false,true,true,false,false };

	//////////////////////////////////////////
	// Globals Attributes
	//////////////////////////////////////////
	protected LbRNG mRNGMethodDefault;
	public LbRNG mRNGMethodCurrent;

	//////////////////////////////////////////
	// Instance Attributes
	//////////////////////////////////////////
	protected bool[] m_hist = new bool[FR_CHANCE_HISTORY_LENGTH];

	//////////////////////////////////////////
	public LbFilteredRNGChance()
	{
		// instantiation into
		mRNGMethodDefault = new LbRNGDefault();
		mRNGMethodCurrent = mRNGMethodDefault;

		// static table
		for( int i=0; i<FR_CHANCE_HISTORY_LENGTH; ++i ) {
			m_hist[i] = InitialHistoryChance[i];
		}
	}

	///////////////////////////////////////////////////////////////
	///
	/// Global Static RNG methods
	///
	//////////////////////////////////////////////////////////////

	public bool Next( float chance )
	{
		// Clamping sends any input outside 0..1 to one of the fast exits below.
		chance = Mathf.Clamp( chance, 0.0f, 1.0f );

		int i;
		int numAlternations = 0;
		
		// Tailor algorithm to satisfy chance 0<=chance<=1.00001 (e.g. max target is just above 1.0f)
		float targetChance = chance;
		// Rounds to the nearest percent, then shifts to a zero-based index. Example: 0.3 gives
		// (int)30.5 - 1 = 29. Chances under 0.005 give -1, which is clamped later.
		int lookupIndex = (int)(chance * 100.0f + 0.5f) - 1;    // zero-based indexing into precomputed table, -1
		bool reflectChance = false;
		
		// Shuffle history of last n=10(-2=8)  chances in last n=FR_CHANCE_HISTORY_LENGTH calls
		i=0;
		// The history shifts before the fast exits, so forced 0 and 1 results also count in later
		// filtering.
		while( i<FR_CHANCE_HISTORY_LENGTH-1 ) {
			m_hist[i] = m_hist[i+1];
			i++;
		}

		// Expediated exit for DC-limit conditions
		if( chance <= 0.0f ) {
			m_hist[FR_CHANCE_HISTORY_LENGTH-1] = false;
			return( m_hist[FR_CHANCE_HISTORY_LENGTH-1] );
		}
		if( chance >= 1.0f ) {
			m_hist[FR_CHANCE_HISTORY_LENGTH-1] = true;
			return( m_hist[FR_CHANCE_HISTORY_LENGTH-1] );
		}
		
		//////////////////////
		// Config for Robustness
		// Determine target and reflect as necessary
		// Override lookup if >0.5
		if( chance>0.5f ) {
			// Above 0.5 the filter works on the chance of false and negates the result at the end.
			// Example: 0.7 gives a target near 0.3 and lookupIndex 29.
			targetChance = (1.0f-chance) - LbConfig.epsilon;    // +epsilon because rand() never hits 1.0f
			lookupIndex = (int)((1.0f-chance) * 100.0f + 0.5f) - 1;   // Zero-based indexing into precomputed table
			reflectChance = true;
		}
		// Ensure reasonability
		if( lookupIndex<0 ) { lookupIndex=0; }
		
		//////////////////////
		// Generate a new value based upon our newly scaled target
		m_hist[FR_CHANCE_HISTORY_LENGTH-1] = randChance( targetChance );

		///////////////////////////////////////////////////////////////
		// Advanced pattern filtering based upon look at last n boolean returns
		///////////////////////////////////////////////////////////////
		for( i=0; i<FR_CHANCE_HISTORY_LENGTH-1; ++i ) {
			// Counts value changes between neighbours across all 20 entries, including the new
			// draw.
			if( m_hist[i] != m_hist[i+1] ) {
				numAlternations++;
			}
		}
		
		// Stop long repeating runs with interferance
		int maxAlt = MaxAlternations[lookupIndex];
		int minAlt = MinAlternations[lookupIndex];
		// Too many alternations forces a repeat of the previous value. Too few forces its
		// opposite. At most one of the two applies.
		if( numAlternations > maxAlt ) {
			// Force a repeat - swaps would work just fine too
			m_hist[FR_CHANCE_HISTORY_LENGTH-1] = m_hist[FR_CHANCE_HISTORY_LENGTH-2];
		}
		
		// Stop runaway conditions with interferance
		else if( numAlternations < minAlt ) {
			m_hist[FR_CHANCE_HISTORY_LENGTH-1] = !m_hist[FR_CHANCE_HISTORY_LENGTH-2];
		}
		
		///////////////////////////////////////////////////////////////
		// Advanced pattern filtering (running)
		///////////////////////////////////////////////////////////////
		int currentRunLength = 1;
		// Walks back from the newest entry to measure the length of the run it ends.
		i=FR_CHANCE_HISTORY_LENGTH-2;
		while( i>=0 ) {
			if( m_hist[i] == m_hist[i+1] ) {
				currentRunLength++;
			} else {
				break;
			}
			i--;
		}
		
		// Stop runs with interferance, do it as early as you can
		// stop run of true above static limit based upon index in table
		// stop run of false below static limit based upon index in table
		if( m_hist[FR_CHANCE_HISTORY_LENGTH-1] && (currentRunLength > MaxTrueRun[lookupIndex]) ) {
			// A run longer than the table limit is ended by flipping the newest value. The same
			// index serves both the plain and the reflected case.
			m_hist[FR_CHANCE_HISTORY_LENGTH-1] = false;
			
		// stop run of false below static limit based upon index in table
		} else if( (!m_hist[FR_CHANCE_HISTORY_LENGTH-1]) && (currentRunLength > MaxFalseRun[lookupIndex]) ){
			m_hist[FR_CHANCE_HISTORY_LENGTH-1] = true;
		}
		
		// NOTE: When true or false run legnth is reached, alternations and runaway conditions circumvent the implied anti-run-safeguard
		
		
		///////////////////////////////////////////////////////////////
		// Common cycle repetition breaking
		///////////////////////////////////////////////////////////////
		// first level, 50% predictability: 
		// compare state != state -2 = T F H H (break the 2-length cycle)
		// state is not n=-2 stated
		
		// second level, 06-04% predictability
		// compare state != state -1 stated
		// more difficult because the simple 1 bit history may not be enough
		// but T.T.T.T.F.F.F.F.T.T.T.T.F.F.F.F... style fail
		if( chance>=0.4f && chance<=0.6f && m_hist[FR_CHANCE_HISTORY_LENGTH-1] == m_hist[FR_CHANCE_HISTORY_LENGTH-1-4] && m_hist[FR_CHANCE_HISTORY_LENGTH-1-1] == m_hist[FR_CHANCE_HISTORY_LENGTH-1-5] &&  m_hist[FR_CHANCE_HISTORY_LENGTH-1-2] == m_hist[FR_CHANCE_HISTORY_LENGTH-1-6] &&  m_hist[FR_CHANCE_HISTORY_LENGTH-1-3] == m_hist[FR_CHANCE_HISTORY_LENGTH-1-7] ) {
			// Only for chances 0.4..0.6: if the last four values repeat the four before them, the
			// newest is flipped to break a period-4 cycle.
			if( !m_hist[FR_CHANCE_HISTORY_LENGTH-1] ) { m_hist[FR_CHANCE_HISTORY_LENGTH-1] = true; } else { m_hist[FR_CHANCE_HISTORY_LENGTH-1] = false; }
		}
		
		///////////////////////////////////////////////////////////////
		// Third level, 06-04% predictability
		// stop or force alternations when T alternate with F... in either order    [2 length: alternate T T T T F F F F T T T T F F F F ...]
		if( chance>=0.4f && chance<=0.6f ) {
			// Matches three equal values preceded by three of the opposite value, oldest first (T
			// T T F F F or F F F T T T), and flips the newest.
			if( !m_hist[FR_CHANCE_HISTORY_LENGTH-1] && m_hist[FR_CHANCE_HISTORY_LENGTH-1-3] &&  !m_hist[FR_CHANCE_HISTORY_LENGTH-1-2] && m_hist[FR_CHANCE_HISTORY_LENGTH-1-4] && !m_hist[FR_CHANCE_HISTORY_LENGTH-1-1] && m_hist[FR_CHANCE_HISTORY_LENGTH-1-5] ||
			    m_hist[FR_CHANCE_HISTORY_LENGTH-1] && !m_hist[FR_CHANCE_HISTORY_LENGTH-1-3] &&  m_hist[FR_CHANCE_HISTORY_LENGTH-1-2] && !m_hist[FR_CHANCE_HISTORY_LENGTH-1-4] &&  m_hist[FR_CHANCE_HISTORY_LENGTH-1-1] && !m_hist[FR_CHANCE_HISTORY_LENGTH-1-5] ) {
				if( !m_hist[FR_CHANCE_HISTORY_LENGTH-1] ) { m_hist[FR_CHANCE_HISTORY_LENGTH-1] = true; } else { m_hist[FR_CHANCE_HISTORY_LENGTH-1] = false; }
			}
		}
		
		// reflect if chance was >0.5
		if( reflectChance ) {
			// The history keeps the unreflected value; only the returned result is negated.
			return( !m_hist[FR_CHANCE_HISTORY_LENGTH-1] );
		}
		
		return( m_hist[FR_CHANCE_HISTORY_LENGTH-1] );
	}

	//////////////////////////////////////////
	protected bool randChance( float chance )
	{
		// True when the draw is at or below chance. NextDouble is narrowed to float before the
		// compare.
		return( (float)mRNGMethodCurrent.NextDouble() <= chance );
	}
}
