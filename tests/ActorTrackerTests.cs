/*
 * Checks the actor tracker's cursor-style walk and its counters. AddItem hands out indexes in
 * order, and the FirstItem/NextItem walk survives removal of the current actor and skips actors
 * removed or destroyed mid-walk. Kills and escapes are counted by hand through the public
 * counters, and AllEscaped compares escapes with the count taken by RecordInitialCount, here 3.
 */
using UnityEngine;
using Xunit;

public class ActorTrackerTests
{
	static Actor NewActor(string name)
	{
		return new GameObject(name).AddComponent<ActorEnemy>();
	}

	[Fact]
	public void KillsAreCountedWhileEachActorIsRemovedDuringIteration()
	{
		ActorTracker tracker = new ActorTracker();
		Actor a = NewActor("a"), b = NewActor("b"), c = NewActor("c");
		Assert.Equal(0, tracker.AddItem(a));
		Assert.Equal(1, tracker.AddItem(b));
		Assert.Equal(2, tracker.AddItem(c));

		int visited = 0;
		for (Actor actor = tracker.FirstItem(); actor != null; actor = tracker.NextItem())
		{
			visited++;
			tracker.RemoveItem(actor);
			tracker.killedCount++;
		}

		Assert.Equal(3, visited);
		Assert.Equal(0, tracker.Count);
		Assert.Equal(3, tracker.Dead());
		Assert.Null(tracker.FirstItem());
		// Once all three are removed, adding one again gives index 0, so numbering starts over on
		// an empty tracker.
		Assert.Equal(0, tracker.AddItem(b));

		tracker.ResetStatistics();
		Assert.Equal(0, tracker.Dead());
	}

	[Fact]
	public void EscapesCountAgainstTheInitialCountAndRemovedOrDestroyedActorsAreSkipped()
	{
		ActorTracker tracker = new ActorTracker();
		Actor a = NewActor("a"), b = NewActor("b"), c = NewActor("c");
		tracker.AddItem(a);
		tracker.AddItem(b);
		tracker.AddItem(c);
		tracker.RecordInitialCount();

		Actor first = tracker.FirstItem();
		tracker.RemoveItem(c);
		Object.DestroyImmediate(b.gameObject);
		Assert.Same(a, first);
		Assert.Null(tracker.NextItem());
		Assert.Equal(1, tracker.Count);

		tracker.escapedCount += 2;
		Assert.False(tracker.AllEscaped());
		tracker.escapedCount++;
		Assert.True(tracker.AllEscaped());
	}
}
