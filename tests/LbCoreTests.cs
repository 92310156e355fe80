/*
 * Exercises the framework's core pieces one at a time: event broadcast, the frame-stepped state
 * machine, the managed grid array, the shuffle bag, the three filtered random generators and the
 * interpolator. Tests that create components or draw random numbers begin with Engine.Reset. The
 * two test states at the end write to static lists, which the state machine test empties first.
 * The random tests draw 5000 values each and check properties of every run rather than exact
 * values.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LbCoreTests
{
	class Listener : ILbEventListener
	{
		/// <summary>
		/// Counts every delivery, including the one during which the listener removes itself.
		/// </summary>
		public int mReceived;
		/// <summary>
		/// Optional hook run inside delivery; the broadcast test uses it to unsubscribe
		/// mid-broadcast.
		/// </summary>
		public System.Action mOnNotify;

		public bool NotifyEvent( LbEventID eventID, LbEventData data )
		{
			mReceived++;
			if( mOnNotify != null )
			{
				mOnNotify();
			}
			return( true );
		}
	}

	[Fact]
	public void BroadcastReachesEveryListenerAndSurvivesRemovalDuringDelivery()
	{
		Engine.Reset();
		LbEventSys eventSys = new GameObject( "EventSys" ).AddComponent<LbEventSys>();
		Listener first = new Listener();
		Listener second = new Listener();
		Listener third = new Listener();
		// The first listener unsubscribes while the first broadcast is still delivering, so it
		// must get exactly one event while the others are still reached.
		first.mOnNotify = () => eventSys.RemoveListener( first, LbEventID.ScoreChanged );
		foreach( Listener listener in new[] { first, second, third } )
		{
			eventSys.AddListener( listener, LbEventID.ScoreChanged );
		}

		Assert.True( eventSys.Broadcast( LbEventID.ScoreChanged ) );
		// The second broadcast carries two data values and no longer reaches the removed listener,
		// giving counts 1, 2, 2.
		Assert.True( eventSys.Broadcast( LbEventID.ScoreChanged, 5, 6 ) );

		Assert.Equal( new[] { 1, 2, 2 }, new[] { first.mReceived, second.mReceived, third.mReceived } );
		// Adding the component made it the static instance.
		Assert.Same( eventSys, LbEventSys.Instance );
	}

	[Fact]
	public void StateMachineMovesOnQueuedEventWithinTheFrameAndReusesStates()
	{
		Engine.Reset();
		// The logs are static, so they are emptied before the machine creates any state.
		TestStateIdle.msLog.Clear();
		TestStateIdle.msMade.Clear();
		Register<TestStateIdle>();
		Register<TestStateMove>();
		LbStateMachine machine = new GameObject( "Brain" ).AddComponent<LbStateMachine>();
		// Names match the registered keys, since Register uses the type name.
		machine.mInitialState = "TestStateIdle";
		machine.AddTransition( "TestStateIdle", LbEventID.MoveToPos, "TestStateMove" );
		// StateAny lets Exit lead back to Idle from whichever state is current.
		machine.AddTransition( "StateAny", LbEventID.Exit, "TestStateIdle" );

		// One step is enough for Idle to enter, queue MoveToPos in its update and be left for Move
		// within the same frame.
		Engine.Step();
		Assert.Equal( new[] { "TestStateIdle.enter", "TestStateIdle.exit MoveToPos", "TestStateMove.enter MoveToPos" }, TestStateIdle.msLog );
		Assert.Equal( "TestStateMove", machine.CurrentStateName() );

		Engine.Step();
		Engine.Step();
		// Over these steps Move queues Exit on an even-numbered update, the StateAny rule returns
		// to Idle, and Idle's next update moves on to Move again.
		Engine.Step();
		Assert.Equal( new[] { "TestStateIdle.enter", "TestStateIdle.exit MoveToPos", "TestStateMove.enter MoveToPos",
			"TestStateMove.exit Exit", "TestStateIdle.enter Exit", "TestStateIdle.exit MoveToPos", "TestStateMove.enter MoveToPos" }, TestStateIdle.msLog );
		// TestStateMove's constructor also runs the base one, so every instance of either type is
		// listed; two entries mean re-entered states are reused, which also keeps Move's update
		// count across visits.
		Assert.Equal( 2, TestStateIdle.msMade.Count );
	}

	static void Register<T>() where T : LbState, new()
	{
		// Registers only when the factory doesn't know the name's hash yet, so repeated runs in
		// one process don't register a state twice.
		if( LbStateMachine.Factory.GetStateNameFromHashCode( typeof(T).ToString().GetHashCode() ) == null )
		{
			LbStateMachine.Factory.Register<T>( typeof(T).ToString() );
		}
	}

	[Fact]
	public void ManagedArrayGridReadsOutsideTheGridGiveNull()
	{
		LbManagedArray<string> grid = new LbManagedArray<string>( 3, 2 );
		// Items sit row by row at col + 3 * row, so these fill flat slots 5 and 3.
		grid[2 + 3 * 1] = "corner";
		grid[0 + 3 * 1] = "next row";

		Assert.Equal( "corner", grid.GetItem( 2, 1 ) );
		// Column 3 is past the width even though flat slot 3 holds "next row", so the lookup
		// checks each axis rather than the flat index.
		Assert.Null( grid.GetItem( 3, 0 ) );
		Assert.Null( grid.GetItem( -1, 1 ) );
		Assert.Null( grid.GetItem( 0, 2 ) );
		// Count reports the two filled slots, not the grid's six.
		Assert.Equal( 2, grid.Count );
	}

	[Fact]
	public void ShuffleBagDealsEveryItemByWeightBeforeRefilling()
	{
		Engine.Reset();
		// Weight 3 puts three copies of "a" in the bag; with one "b" that makes Count 4.
		LbRNGShuffleBag<string> bag = new LbRNGShuffleBag<string>( 4 );
		bag.Add( "a", 3 );
		bag.Add( "b" );

		// Three full rounds show the bag refills with the same contents once used up; the sort
		// makes the check ignore deal order.
		for( int round = 0; round < 3; ++round )
		{
			List<string> dealt = new List<string>();
			for( int i = 0; i < bag.Count; ++i )
			{
				dealt.Add( bag.NextItem() );
			}
			dealt.Sort();
			Assert.Equal( new[] { "a", "a", "a", "b" }, dealt );
		}
	}

	[Fact]
	public void FilteredChanceKeepsRunsWithinItsLimits()
	{
		Engine.Reset();
		LbFilteredRNGChance rng = new LbFilteredRNGChance();
		int longestTrue = 0, longestFalse = 0, run = 0;
		bool previous = false;
		for( int i = 0; i < 5000; ++i )
		{
			bool value = rng.Next( 0.3f );
			// A run restarts at 1 on the first draw or whenever the value flips, else grows by
			// one.
			run = ( i > 0 && value == previous ) ? run + 1 : 1;
			previous = value;
			if( value ) { longestTrue = Mathf.Max( longestTrue, run ); } else { longestFalse = Mathf.Max( longestFalse, run ); }
		}
		// chance 0.3: at most 2 trues and 7 falses in a row (the tables at index 29)
		Assert.InRange( longestTrue, 1, 2 );
		Assert.InRange( longestFalse, 1, 7 );
	}

	[Fact]
	public void FilteredRangeNeverRepeatsAValueThreeTimes()
	{
		Engine.Reset();
		LbFilteredRNGRange rng = new LbFilteredRNGRange();
		int[] values = new int[5000];
		for( int i = 0; i < values.Length; ++i )
		{
			values[i] = rng.Next( 6 );
			Assert.InRange( values[i], 0, 5 );
			// From the third draw on, a value may repeat once but never three times in a row.
			Assert.False( i > 1 && values[i] == values[i - 1] && values[i] == values[i - 2] );
		}
	}

	[Fact]
	public void FilteredRealAvoidsCloseRepeatsAndLongClimbs()
	{
		Engine.Reset();
		LbFilteredRNGReal rng = new LbFilteredRNGReal();
		float[] values = new float[5000];
		for( int i = 0; i < values.Length; ++i )
		{
			values[i] = rng.Next();
			Assert.InRange( values[i], 0f, 1f );
			if( i > 0 )
			{
				// Consecutive values always differ by more than 0.02.
				Assert.True( Mathf.Abs( values[i] - values[i - 1] ) > 0.02f );
			}
			if( i > 3 )
			{
				// Five values moving the same way over four steps is what the generator must
				// avoid.
				bool climbing = values[i] > values[i - 1] && values[i - 1] > values[i - 2] && values[i - 2] > values[i - 3] && values[i - 3] > values[i - 4];
				bool falling = values[i] < values[i - 1] && values[i - 1] < values[i - 2] && values[i - 2] < values[i - 3] && values[i - 3] < values[i - 4];
				Assert.False( climbing || falling );
			}
		}
	}

	[Fact]
	public void InterpReachesItsGoal()
	{
		LbInterp spring = new LbInterp( LbInterp.eType.kITSpring, 0.2f );
		LbInterp linear = new LbInterp( LbInterp.eType.kITLinear, 2.0f );
		Vector3 goal = new Vector3( 1f, 2f, 0f );
		Vector3 position = Vector3.zero;
		float value = 0f;
		int steps = 0;
		bool moving = true, sliding = true;
		// The && stops calling an interpolator once it reports arrival, so its value stays put;
		// the cap is 600 frames.
		while( ( moving || sliding ) && steps++ < 600 )
		{
			moving = moving && spring.AsVector( position, goal, 1f / 60f, out position );
			sliding = sliding && linear.AsFloat( value, 1f, 1f / 60f, out value );
		}
		// Exact equality: on arrival the interpolators land on the goal itself, not just near it.
		Assert.Equal( goal, position );
		Assert.Equal( 1f, value );
		Assert.True( steps < 600 );

		LbInterp timed = new LbInterp( LbInterp.eType.kITTime, 0.5f );
		float current = 0f;
		// Loops while AsFloat reports it is still moving, feeding each output back in as the next
		// current value.
		for( steps = 0; timed.AsFloat( current, 10f, 1f / 60f, out value ); ++steps )
		{
			// Each frame must advance by at least 0.001 and never overshoot 10.
			Assert.InRange( value, current + 0.001f, 10f );
			current = value;
		}
		Assert.Equal( 10f, value );
		// A 0.5 s duration at 1/60 s per frame is 30 frames, so the count sits near 30.
		Assert.InRange( steps, 28, 30 );

		LbInterp turning = new LbInterp( LbInterp.eType.kITLinear, 10.0f );
		Quaternion rotation = Quaternion.identity, facing = Quaternion.Euler( 0f, 0f, 90f );
		for( steps = 0; turning.AsQuaternion( rotation, facing, 1f / 60f, out rotation ) && steps < 600; ++steps ) {}
		Assert.InRange( steps, 10, 100 );
		// A dot near 1 means the rotation ended on the facing; the bound excludes the
		// opposite-sign quaternion of the same turn, which gives -1.
		Assert.InRange( Quaternion.Dot( rotation, facing ), 0.9999f, 1.0001f );
	}
}

// Two states for the state machine test: Idle moves on at its first update, Move goes back after two updates.
public class TestStateIdle : LbState
{
	/// <summary>
	/// Shared by every instance of both state types.
	/// </summary>
	public static List<string> msLog = new List<string>();
	/// <summary>
	/// Every constructed instance of either state type, used to count how many the machine creates.
	/// </summary>
	public static List<LbState> msMade = new List<LbState>();

	public TestStateIdle()
	{
		msMade.Add( this );
	}

	public override void OnStateEnter( LbEventID eventID, LbEventData data )
	{
		// GetType gives the runtime type, so TestStateMove entries carry its own name; the initial
		// enter has eventID NULL and gets no suffix.
		msLog.Add( GetType() + ".enter" + ( eventID == LbEventID.NULL ? "" : " " + eventID ) );
	}

	public override void OnStateUpdate()
	{
		QueueInternalEvent( LbEventID.MoveToPos );
	}

	public override void OnStateExit( LbEventID eventID, LbEventData data )
	{
		msLog.Add( GetType() + ".exit " + eventID );
	}
}

public class TestStateMove : TestStateIdle
{
	/// <summary>
	/// Counts updates over the instance's life and is not reset on enter, so a reused Move instance
	/// keeps counting.
	/// </summary>
	int mUpdates;

	public override void OnStateUpdate()
	{
		// Queues Exit on every second update: counts 2, 4 and so on.
		if( ++mUpdates % 2 == 0 )
		{
			QueueHighPriorityInternalEvent( LbEventID.Exit );
		}
	}
}
