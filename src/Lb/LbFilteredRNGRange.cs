using UnityEngine;

//////////////////////////////////////////
// 																		//
//	Description - Filtered RNG algorithm to compute a pick out of a 	//
//				   range.		 										//
//				 Expects RNG algorithm methd.							//
//																		//
//////////////////////////////////////////

public class LbFilteredRNGRange
{
	//////////////////////////////////////////
	// Pregenerated static globals
	//////////////////////////////////////////
	protected const int FR_RANGE_HISTORY_LENGTH = 10;
	/// <summary>
	/// Seeds take part in every pattern test until ten calls have shifted them out.
	/// </summary>
	protected int[] InitialHistoryRange = { 3,8,0,6,7,9,7,0,3,5 };

	//////////////////////////////////////////
	// Globals Attributes
	//////////////////////////////////////////
	protected int m_repeatingRunLength;
	protected LbRNG mRNGMethodDefault;
	public LbRNG mRNGMethodCurrent;

	//////////////////////////////////////////
	// Instance Attributes
	//////////////////////////////////////////
	protected int[] m_hist = new int[FR_RANGE_HISTORY_LENGTH];

	//////////////////////////////////////////
	public LbFilteredRNGRange()
	{
		// instantiation into
		mRNGMethodDefault = new LbRNGDefault();
		mRNGMethodCurrent = mRNGMethodDefault;
		m_repeatingRunLength = 2; // static constant to start, can reconfigure later

		// static table
		for( int i=0; i<FR_RANGE_HISTORY_LENGTH; ++i ) {
			m_hist[i] = InitialHistoryRange[i];
		}
	}

	//////////////////////////////////////////
	public void SetCurrentRNGMethodology( LbRNG method )
	{
		mRNGMethodCurrent = method;
	}
	
	//////////////////////////////////////////
	public void SetRepeatingRunLength( int length )
	{
		// Longest run of equal consecutive picks that is allowed. With 2, a pick equal to the two
		// before it is rejected.
		m_repeatingRunLength = length;
	}

	///////////////////////////////////////////////////////////////
	/// Global Static RNG methods
	//////////////////////////////////////////////////////////////

	public int Next()
	{
		// Uses int.MaxValue as the range, so every range-dependent test takes its large-range
		// branch.
		return( Next( int.MaxValue ) );
	}
	
	//////////////////////////////////////////
	public int Next( int range )
	{
		int i;                          // enumeration
		int genAttempts = 0;            // try, retry kind of design
		bool initialGeneration = true;

		///////////////////////////////////////
		// Shift-left the $numPicks of history
		i=0;
		while( i<FR_RANGE_HISTORY_LENGTH-1 ) {
			m_hist[i] = m_hist[i+1];
			i++;
		}

		// At most 50 tries. After the last one the latest pick is returned even if it failed a
		// test, so Next always returns.
		while( initialGeneration && genAttempts<50 ) {

			initialGeneration = false;
			genAttempts++;

			///////////////////////////////////////
			// Initial generation
			m_hist[FR_RANGE_HISTORY_LENGTH-1] = mRNGMethodCurrent.Next( range );

			///////////////////////////////////////
			// Repeating digits in a row
			///////////////////////////////////////

			// m_hist[loc] == m_hist[loc-runLength]
			int runLength = 2; // array dependant: number of digits counted in finding a non-repeat
			int runCount = 1; // number of digits in run
			// Counts how many of the most recent picks equal the new one, back from the newest,
			// and stops at the full history length.
			while( m_hist[FR_RANGE_HISTORY_LENGTH-1] == m_hist[FR_RANGE_HISTORY_LENGTH-runLength] ) {
				runCount++;
				if( runCount>m_repeatingRunLength ) {
					initialGeneration = true;
					break;
				}
				runLength++;
				if( runLength>FR_RANGE_HISTORY_LENGTH ) {
					break;
				}
			}
			if( initialGeneration ) continue;
			
			
			///////////////////////////////////////
			// N recent in a row
			///////////////////////////////////////

			// if m[GEN] == m[X] ...
			if ( range>=8 ) { // expecting dice
				int nRow = 1;
				// Counts matches anywhere in the last 10 entries, not only consecutive ones. The
				// limit is 3 for range >= 8, 4 for range 5..7 and 5 below that.
				i=1; while( i < FR_RANGE_HISTORY_LENGTH ) { if( m_hist[FR_RANGE_HISTORY_LENGTH-1-i] == m_hist[FR_RANGE_HISTORY_LENGTH-1] ) { nRow++; } i++; }
				const int N_IN_ROW = 3; if( nRow>N_IN_ROW ) { initialGeneration = true; continue; }
			}
			else if( range>=5 ) { // expecting dice
				int nRow = 1;
				i=1; while( i < FR_RANGE_HISTORY_LENGTH ) { if( m_hist[FR_RANGE_HISTORY_LENGTH-1-i] == m_hist[FR_RANGE_HISTORY_LENGTH-1] ) { nRow++; } i++; }
				const int N_IN_ROW = 4; if( nRow>N_IN_ROW ) { initialGeneration = true; continue; }
			}
			else { // expecting coins
				int nRow = 1;
				i=1; while( i < FR_RANGE_HISTORY_LENGTH ) { if( m_hist[FR_RANGE_HISTORY_LENGTH-1-i] == m_hist[FR_RANGE_HISTORY_LENGTH-1] ) { nRow++; } i++; }
				const int N_IN_ROW = 5; if( nRow>N_IN_ROW ) { initialGeneration = true; continue; }
			}

			///////////////////////////////////////
			// 1D Alternations
			///////////////////////////////////////
			
			if( range>6 ) {
				// Rejects three picks stepping by one, oldest first, such as 5,4,3 or 3,4,5.
				// Ranges of 6 or less need four steps before a reject.
				if( m_hist[FR_RANGE_HISTORY_LENGTH-1] + 1 == m_hist[FR_RANGE_HISTORY_LENGTH-2] && m_hist[FR_RANGE_HISTORY_LENGTH-1] + 2 == m_hist[FR_RANGE_HISTORY_LENGTH-3] ||
					m_hist[FR_RANGE_HISTORY_LENGTH-1] == m_hist[FR_RANGE_HISTORY_LENGTH-2] + 1 && m_hist[FR_RANGE_HISTORY_LENGTH-1] == m_hist[FR_RANGE_HISTORY_LENGTH-3] + 2 )
				{
					// N pattern
					// nothing else is as important but could add the following
					initialGeneration = true;
					continue;
				}
				
			} else {

				if( m_hist[FR_RANGE_HISTORY_LENGTH-1] + 1 == m_hist[FR_RANGE_HISTORY_LENGTH-2] && m_hist[FR_RANGE_HISTORY_LENGTH-1] + 2 == m_hist[FR_RANGE_HISTORY_LENGTH-3] && m_hist[FR_RANGE_HISTORY_LENGTH-1] + 3 == m_hist[FR_RANGE_HISTORY_LENGTH-4] ||
					m_hist[FR_RANGE_HISTORY_LENGTH-1] == m_hist[FR_RANGE_HISTORY_LENGTH-2] + 1 && m_hist[FR_RANGE_HISTORY_LENGTH-1] == m_hist[FR_RANGE_HISTORY_LENGTH-3] + 2 && m_hist[FR_RANGE_HISTORY_LENGTH-1] == m_hist[FR_RANGE_HISTORY_LENGTH-4] + 3 )
				{
					// N pattern
					// nothing else is as important but could add the following
					initialGeneration = true;
					continue;
				}
			}

			///////////////////////////////////////////
			// Alternate between big and small numbers
			///////////////////////////////////////////
			if( range>8 ) {
				// Rejects five picks in a row that all fall on one side of range/2. Example: for
				// range 10 the split is at 5.
				if( m_hist[FR_RANGE_HISTORY_LENGTH-1] < range/2 && m_hist[FR_RANGE_HISTORY_LENGTH-2] < range/2 && m_hist[FR_RANGE_HISTORY_LENGTH-3] < range/2 && m_hist[FR_RANGE_HISTORY_LENGTH-4] < range/2 && m_hist[FR_RANGE_HISTORY_LENGTH-5] < range/2 ||
					m_hist[FR_RANGE_HISTORY_LENGTH-1] >= range/2 && m_hist[FR_RANGE_HISTORY_LENGTH-2] >= range/2 && m_hist[FR_RANGE_HISTORY_LENGTH-3] >= range/2 && m_hist[FR_RANGE_HISTORY_LENGTH-4] >= range/2 && m_hist[FR_RANGE_HISTORY_LENGTH-5] >= range/2 ) {
					// alternating pattern (...(small small small multitude...)...(big big big multitude)...(small..
					initialGeneration = true;
					continue;
				}
			}
			

			/////////////////////////////////////////
			// Y patterns: larger range routine, larger anti-cluster-together; good for range>4
			/////////////////////////////////////////
			if( m_hist[FR_RANGE_HISTORY_LENGTH-1] == m_hist[FR_RANGE_HISTORY_LENGTH-2] && m_hist[FR_RANGE_HISTORY_LENGTH-3] == m_hist[FR_RANGE_HISTORY_LENGTH-4] ) {
				// Rejects two back-to-back pairs, oldest first, such as 4,4,7,7.
				initialGeneration = true;
				continue;
			}
			
			if( range>3 ) {
				// For range > 3, rejects a two-value repeat such as 2,5,2,5.
				if( m_hist[FR_RANGE_HISTORY_LENGTH-1] == m_hist[FR_RANGE_HISTORY_LENGTH-3] && m_hist[FR_RANGE_HISTORY_LENGTH-2] == m_hist[FR_RANGE_HISTORY_LENGTH-4] ) {
					initialGeneration = true;
					continue;
				}
			}
			
			// Y pattern, 3 Long
			if( range>5 ) {
				// Rejects the last three picks when they repeat, forward or reversed, a triple
				// that started 3 to 6 steps earlier. i stops at 6, so the lowest index read is 1.
				i=3; while( i<7 ) {
					if ( m_hist[FR_RANGE_HISTORY_LENGTH-1] == m_hist[FR_RANGE_HISTORY_LENGTH-1-i] && m_hist[FR_RANGE_HISTORY_LENGTH-2] == m_hist[FR_RANGE_HISTORY_LENGTH-1-i-1] && m_hist[FR_RANGE_HISTORY_LENGTH-3] == m_hist[FR_RANGE_HISTORY_LENGTH-1-i-2] ||
						 m_hist[FR_RANGE_HISTORY_LENGTH-1] == m_hist[FR_RANGE_HISTORY_LENGTH-1-i-2] && m_hist[FR_RANGE_HISTORY_LENGTH-2] == m_hist[FR_RANGE_HISTORY_LENGTH-1-i-1] && m_hist[FR_RANGE_HISTORY_LENGTH-3] == m_hist[FR_RANGE_HISTORY_LENGTH-1-i] ) {
						initialGeneration = true;
						break;
					}
					i++;
				}
				
				// The break above only leaves the inner loop; this continue is what starts a new
				// draw.
				if( initialGeneration ) continue;
			}
		} // runs while inital generation is true && attempts not max
		
		// good enough result
		return( m_hist[FR_RANGE_HISTORY_LENGTH-1] );
	}
}
