using UnityEngine;

//////////////////////////////////////////
// 																		//
//	Description - Filtered RNG algorithm on range of 0-1 non inclusive	//
//				   (.0001 - .9999)										//
//
//																		//
//////////////////////////////////////////

public class LbFilteredRNGReal
{

	//////////////////////////////////////////
	// Pregenerated static globals
	//////////////////////////////////////////
	protected const int FR_REAL_HISTORY_LENGTH = 5;
	/// <summary>
	/// Seeds the 5-entry history so the delta and trend tests work on the first call.
	/// </summary>
	protected float[] InitialHistoryReal = { 0.9f, 0.3f, 0.1f, 0.4f, 0.6f };

	//////////////////////////////////////////
	// Instance Attributes
	//////////////////////////////////////////
	protected LbFilteredRNGRange m_filteredRandomRange = new LbFilteredRNGRange();
	protected float[] m_hist = new float[FR_REAL_HISTORY_LENGTH];
	protected bool m_change;

	//////////////////////////////////////////
	public LbFilteredRNGReal()
	{
		// static table
		for( int i=0; i<FR_REAL_HISTORY_LENGTH; ++i ) {
			m_hist[i] = InitialHistoryReal[i];
		}
	}

	///////////////////////////////////////////////////////////////
	/// Global Static RNG methods
	//////////////////////////////////////////////////////////////

	public float Next()
	{
		int i;
		int genAttempts = 0;
		const int MAX_GEN_ATTEMPTS = 50;
		const float HIGH_VARIANCE_CONST = 0.1f;
		const float LOW_VARIANCE_CONST = 0.02f;

		///////////////////////////////////////
		// Shift-left the $numPicks of history
		i=0;
		while( i<FR_REAL_HISTORY_LENGTH-1 ) {
			m_hist[i] = m_hist[i+1];
			i++;
		}

		m_change = true;
		// Up to 50 tries. The last candidate is kept even if it was rejected.
		while( m_change && genAttempts<MAX_GEN_ATTEMPTS ) {

			 m_change = false;
			 genAttempts++;

			///////////////////////////////////////
			// Initial generation
			float initialGeneration;
			float secondaryGeneration;
			float lowRange;

			// Lower precendence to find in base 10
			initialGeneration = m_filteredRandomRange.Next( 10 );
			// Keeps the shared range filter at run length 2 for every later digit draw.
			m_filteredRandomRange.SetRepeatingRunLength( 2 ); // run length 2 or more of similarity are rejected
			// The fractional part comes straight from the underlying RNG and skips the range
			// filter.
			secondaryGeneration = (float)m_filteredRandomRange.mRNGMethodCurrent.NextDouble();

			// Root at 0 (.0) and normalize to root of 0.999(.9)
			lowRange = initialGeneration + secondaryGeneration;
			// Digit plus fraction, scaled by 0.1. Example: digit 7 and 0.42 give 0.742. The clamp
			// caps digit 9 with a fraction that rounds to 1.
			lowRange *= 0.1f;
			if( lowRange>1.0f ) {
				lowRange = 1.0f;
			}
			m_hist[FR_REAL_HISTORY_LENGTH-1] = lowRange;

			// handle incredibly narrow selection, such as 0.9 1.0 0.9 1.0 OR .12 .23 .11 .24
			float maxDelta = m_hist[FR_REAL_HISTORY_LENGTH-1]-m_hist[FR_REAL_HISTORY_LENGTH-1-1];
			float minDelta = m_hist[FR_REAL_HISTORY_LENGTH-1]-m_hist[FR_REAL_HISTORY_LENGTH-1-2];
			float pastDelta = m_hist[FR_REAL_HISTORY_LENGTH-1-1]-m_hist[FR_REAL_HISTORY_LENGTH-1-2];
			// Rejects when the new value and the two before it all lie within 0.1 of each other,
			// for example 0.42, 0.48, 0.51.
			if( maxDelta<=HIGH_VARIANCE_CONST && maxDelta>=-HIGH_VARIANCE_CONST && minDelta<=HIGH_VARIANCE_CONST && minDelta>=-HIGH_VARIANCE_CONST && pastDelta<=HIGH_VARIANCE_CONST && pastDelta>=-HIGH_VARIANCE_CONST ) { // condition for a prototypical close distance between two floats
				m_change = true;
			}

			// handle incrediblying narrow area of the history: {.9234 .9255} 2 sets of (2)
			else {
				float prevDelta = m_hist[FR_REAL_HISTORY_LENGTH-1]-m_hist[FR_REAL_HISTORY_LENGTH-1-1];

				// Otherwise rejects a new value within 0.02 of the previous one.
				if( prevDelta<=LOW_VARIANCE_CONST && prevDelta>=-LOW_VARIANCE_CONST ) {
					m_change = true;
				}

				// THIS SUCKS: handle the dual adjectency. Drop a |<x||x>| range. 2x(2) = 0.2-0.9f AND 2x(2.5) 0.3-0.6 (common 2.5 hist) = legit values
				else if( m_hist[FR_REAL_HISTORY_LENGTH-1] > m_hist[FR_REAL_HISTORY_LENGTH-1-1] && m_hist[FR_REAL_HISTORY_LENGTH-1-1] > m_hist[FR_REAL_HISTORY_LENGTH-1-2] && m_hist[FR_REAL_HISTORY_LENGTH-1-2] > m_hist[FR_REAL_HISTORY_LENGTH-1-3] && m_hist[FR_REAL_HISTORY_LENGTH-1-3] > m_hist[FR_REAL_HISTORY_LENGTH-1-4] ||
					m_hist[FR_REAL_HISTORY_LENGTH-1] < m_hist[FR_REAL_HISTORY_LENGTH-1-1] && m_hist[FR_REAL_HISTORY_LENGTH-1-1] < m_hist[FR_REAL_HISTORY_LENGTH-1-2] && m_hist[FR_REAL_HISTORY_LENGTH-1-2] < m_hist[FR_REAL_HISTORY_LENGTH-1-3] && m_hist[FR_REAL_HISTORY_LENGTH-1-3] < m_hist[FR_REAL_HISTORY_LENGTH-1-4] ) {
					// Five strictly rising or strictly falling values in a row are rejected.
					m_change = true;
				} else {
				}
			}
		}

		return( m_hist[FR_REAL_HISTORY_LENGTH-1] );	// passes the history test
	}
}
