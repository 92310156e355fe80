/*
 * Builds an actor with an Animator and a Mecanim-driven sequencer holding one state, then checks
 * that firing that state's bool with false marks it set until it is cleared.
 */
using UnityEngine;
using Xunit;

// An actor's animation sequencer driving an Animator (Mecanim), as the actors' states call it.
public class GameAnimSequencerTests
{
	[Fact]
	public void ABoolStateTriggeredByFalseIsSetUntilCleared()
	{
		Engine.Reset();
		GameObject actor = new GameObject("Actor");
		Animator animator = actor.AddComponent<Animator>();
		GameAnimSequencer sequencer = actor.AddComponent<GameAnimSequencer>();
		sequencer.mMethod = GameAnimSequencer.AnimMethod.Mecanim;
		sequencer.maAnimStates = new[] { new GameAnimState() };
		sequencer.maAnimStates[0].Set("Crouch", "Standing", false);
		// Init comes after the state array is filled, with only the animator passed.
		sequencer.Init(null, animator, null);

		Assert.True(sequencer.TriggerBool("Standing", false));
		Assert.True(sequencer.IsTriggerSet("Standing"));
		Assert.True(sequencer.ClearTrigger("Standing"));
		Assert.False(sequencer.IsTriggerSet("Standing"));
	}
}
