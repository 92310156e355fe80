/*
 * Tracks up to five simultaneous touches in fixed slots that persist across frames, and exposes
 * each slot as an LbInputButton. FixedUpdate pairs each system touch with its slot by finger ID. A
 * new finger claims the first free slot. Any in-use slot that no system touch refreshed this frame
 * is then released. The virtual InitSysTouchInfo, GetSysTouchID and GetSysTouchPosition form the
 * hardware source. InitSysTouchInfo loads one touch into shared state that the other two read, so
 * it must be called first for each index.
 */
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// An input driver to work with MultiTouch hardware data 
/// memo: structure with same type fields; see http://msdn.microsoft.com/en-us/library/ms172538.aspx
/// </summary>
public class LbInputDriverMultiTouch : LbInputDriver {

	// a generic touch
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public class cGenericTouch {
		/// <summary>
		/// Four ints in declaration order with no padding, per the Sequential, Pack = 1 layout. The
		/// Windows subclass reads fingerID, xPos and yPos from here.
		/// </summary>
		public int xPos;
		public int yPos;
		public int fingerID;
		public int time;
	}

	//////////////////////////////////////////
	//	Attributes
	//////////////////////////////////////////
	protected const int mcNULL_INDEX = -1;
	protected const int mcMaxTouchCount = 5;
	protected bool mbInitialized = false;
	protected Touch mUnityTouchData;
	protected LbInputTouch[] mTouchData;
	protected cGenericTouch mGenericTouchData = new cGenericTouch();


	//////////////////////////////////////////
	//	Construction/Destruction
	//////////////////////////////////////////
	public LbInputDriverMultiTouch()
	{
		mTouchData = new LbInputTouch[mcMaxTouchCount];
		for( int i=0; i<mcMaxTouchCount; ++i ) { mTouchData[i] = new LbInputTouch(); }
	}


	//////////////////////////////////////////
	//	Methods: Inherited
	//////////////////////////////////////////
	override public void Init()
	{
		mbInitialized = true;
	}

	// Update hardware states before input device realizes its inputs for this sim-frame //
	override public void FixedUpdate()
	{
		if( !mbInitialized ) { Init(); }

		// Update new and currently tracked touches
		for( int i=0; i<GetSysTouchCount(); ++i )
		{
			InitSysTouchInfo( i );
			// Only in-use slots match, so a released slot still holding the same finger ID is not
			// revived, and the touch is treated as new.
			int dataIndex = GetDataIndexByTouchID( GetSysTouchID() );

			if( dataIndex != mcNULL_INDEX ) {    // discovered on past frame
				mTouchData[dataIndex].position = GetSysTouchPosition();
				mTouchData[dataIndex].timeHold = Time.time - mTouchData[dataIndex].timeDown;
				mTouchData[dataIndex].MarkAsUpdatedThisFrame();
			}
			else {   // discovered this frame
				// When all five slots are busy, a further finger gets no slot and is ignored this
				// frame.
				dataIndex = GetDataIndexUnused();
				if( dataIndex != mcNULL_INDEX ) {
					mTouchData[dataIndex].touchID = GetSysTouchID();
					mTouchData[dataIndex].position = GetSysTouchPosition();
					mTouchData[dataIndex].positionInit = GetSysTouchPosition();
					mTouchData[dataIndex].timeDown = Time.time;
					mTouchData[dataIndex].timeUp = 0.0f;
					mTouchData[dataIndex].timeHold = 0.0f;
					mTouchData[dataIndex].frameDown = Time.frameCount;
					mTouchData[dataIndex].frameUp = 0;
					mTouchData[dataIndex].bInUse = true;
					mTouchData[dataIndex].MarkAsUpdatedThisFrame();
				}
			}
		}

		// Update new released touches and update all tap states
		for( int i=0; i<mcMaxTouchCount; ++i )
		{
			// This relies on the first loop having marked every touch still present. An unmarked
			// slot had no matching system touch, so its press ends here, with hold time measured
			// from down to up.
			if( mTouchData[i].bInUse && !mTouchData[i].UpdatedThisFrame() ) { // just finished input sequence
				mTouchData[i].timeUp = Time.time;
				mTouchData[i].timeHold = mTouchData[i].timeUp - mTouchData[i].timeDown;
				mTouchData[i].frameUp = Time.frameCount;
				mTouchData[i].bInUse = false;
				mTouchData[i].MarkAsUpdatedThisFrame();
			}

            // Determine if Double-Tap-Up
			if( mTouchData[i].WasTapped() ) {
				// Keeps this press's down time as timeTapDownPrev.
				mTouchData[i].timeTapDownPrev = mTouchData[i].timeDown;
			}
		}
	}

	override public int GetSysTouchCount()
	{
		return( Input.touchCount );
	}

	override public int GetSysTouchCountMax()
	{
		return( mcMaxTouchCount );
	}

	override public LbInputButton GetTouchAsButton( int index )
	{
		if( LbUtil.INRANGE( index, 0, mcMaxTouchCount - 1 ) ) {
			return( mTouchData[index] );
		}

		return( invalidBtn );
	}

	virtual protected void InitSysTouchInfo( int index )
	{
		mUnityTouchData = Input.GetTouch(index);
	}

	virtual protected int GetSysTouchID()
	{
		return( mUnityTouchData.fingerId );
	}

	virtual protected Vector2 GetSysTouchPosition()
	{
		return( mUnityTouchData.position );
	}

	protected int GetDataIndexByTouchID( int hardwareID )
	{
		for( int i=0; i<mcMaxTouchCount; ++i ) {
			if( mTouchData[i].bInUse && mTouchData[i].touchID == hardwareID ) {
				return( i );
			}
		}

		return( mcNULL_INDEX );
	}

	protected int GetDataIndexUnused()
	{
		for( int i=0; i<mcMaxTouchCount; ++i ) {
			if( !mTouchData[i].bInUse ) {
				return( i );
			}
		}

		return( mcNULL_INDEX );
	}

}
