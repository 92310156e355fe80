/*
 * Two hero states. ActorStateHeroPlaying moves the hero at run speed toward its position goal,
 * takes the next path node as the new goal on arrival and goes idle without a path, and keeps a
 * looping walk sound tied to movement. ActorStateHeroRalraFenPlaying moves the same way, but on
 * each update it also targets an enemy and kills it when in range, and carries a linked actor at
 * its own position and facing. Booster and change-soon events make it blink and hide or show that
 * linked actor.
 */
using System;
using UnityEngine;

// Player still active on a zone, triggered by placement to a zone
// Hero may be in one of the following states:
// - Hero on zone entrance
// - Hero running on board
// - Hero no longer on board, stopped moving, but still
//   running ( the next board panel active ). Untill board panel
//   is fully opened ( this automatically drops the SM to the
//   idle state ).
public class ActorStateHeroPlaying : ActorState
{
    /// <summary>
    /// Non-null only while a walk loop is playing. This keeps WalkSoundsOn from starting a second
    /// loop.
    /// </summary>
    protected AudioSource mWalkAudio = null;

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        Actor actor = GetActor();
        actor.SetMovementSpeed(actor.mSpeedRun);
    }

    public override void OnStateUpdate()
    {
        Actor actor = GetActor();

        actor.SetMovementSpeed(actor.mSpeedRun);
        // Facing and the walk sound are refreshed only while the move step reports progress toward
        // the goal.
        if (actor.UpdateMoveToPositionGoal())
        {
            actor.FacePositionGoal();
            actor.mAnimSequencer.TriggerInt("facing", (int)actor.facing);
            WalkSoundsOn();
        }
        else
        {
            if (actor.IsFollowingPath())
            {
                PathNode nextNode = actor.pathGridNodeNext;
                if (nextNode != null)
                {
                    // The new goal takes effect on the next update. The sound is still switched
                    // off below on this frame, so the next update starts a fresh loop.
                    actor.SetGoalPosition(nextNode.GetGraphPosition(actor.mUseCenterOfMass));
                }
            }
            else
            {
                actor.mAnimSequencer.TriggerIdle();
            }
            WalkSoundsOff();
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        Actor actor = GetActor();
        actor.mAnimSequencer.TriggerIdle();
        WalkSoundsOff();
    }

    protected void WalkSoundsOn()
    {
        if (mWalkAudio == null)
        {
            mWalkAudio = MonoSingleton<AppConfig>.Instance.AudioSystem.Play("PlayerWalk", true);
        }
    }

    protected void WalkSoundsOff()
    {
        if (mWalkAudio != null)
        {
            // Turning off the loop lets the current clip end on its own. Dropping the reference
            // lets the next WalkSoundsOn start a new one.
            mWalkAudio.loop = false;
            mWalkAudio = null;
        }
    }
};





//
// Hero transformed into a RalraFen Player
//
public class ActorStateHeroRalraFenPlaying : ActorState
{
    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        Actor actor = GetActor();
        actor.SetMovementSpeed(actor.mSpeedRun);
    }

    public override void OnStateUpdate()
    {
        Actor actor = GetActor();

        // An enemy is targeted on every update. A target within attack range is attacked and
        // killed at once.
        if (GameControl.ActiveZone().SetActorTarget(actor, Actor.Type.Enemy))
        {
            if (actor.IsWithinAttackRange())
            {
                actor.OnAttack();
                actor.mTargetActor.Kill();
            }
        }

        actor.SetMovementSpeed(actor.mSpeedRun);
        if (actor.UpdateMoveToPositionGoal())
        {
            actor.FacePositionGoal();
            actor.mAnimSequencer.TriggerInt("facing", (int)actor.facing);
        }
        else if (actor.IsFollowingPath())
        {
            PathNode nextNode = actor.pathGridNodeNext;
            if (nextNode != null)
            {
                actor.SetGoalPosition(nextNode.GetGraphPosition(actor.mUseCenterOfMass));
            }
        }
        else
        {
            actor.mAnimSequencer.TriggerIdle();
        }

        // The linked actor mirrors this actor's position and facing on every update.
        Actor linkedActor = actor.mLinkedActor;
        if (linkedActor != null)
        {
            linkedActor.SetPosition(actor.GetPosition());
            linkedActor.mAnimSequencer.TriggerInt("facing", (int) actor.facing);
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        Actor actor = GetActor();

        // Both actors stop blinking on exit, whichever event caused it.
        actor.mAnimSequencer.BlinkEnd();

        Actor linkedActor = actor.mLinkedActor;
        if (linkedActor != null)
        {
            linkedActor.mAnimSequencer.BlinkEnd();
        }
    }

    public override bool NotifyEvent(LbEventID eventID, LbEventData data = null)
    {
        Actor actor = GetActor();

        if (eventID == LbEventID.PlayerAwardBooster)
        {
            // A booster ends blinking on both actors and disables the linked actor.
            actor.mAnimSequencer.BlinkEnd();

            // Disappear the linked actor
            Actor linkedActor = actor.mLinkedActor;
            if (linkedActor != null)
            {
                linkedActor.mAnimSequencer.BlinkEnd();
                linkedActor.EnableActor(false);
            }
        }
        else if (eventID == LbEventID.PlayerChangingSoon)
        {
            // Blinking starts with the siren. The linked actor is enabled, put in limbo, forced
            // idle and blinks alongside.
            actor.mAnimSequencer.BlinkBegin(3.5f, 0.2f, 1.0f, 5, false);
            MonoSingleton<AppConfig>.Instance.AudioSystem.Play("Siren");

            // Bring the linked actor into view
            Actor linkedActor = actor.mLinkedActor;
            if (linkedActor != null)
            {
                linkedActor.EnableActor(true);
                linkedActor.inLimbo = true;
                linkedActor.ChangeStateTo("ActorStateHeroIdle");
                linkedActor.mAnimSequencer.BlinkBegin(3.5f, 0.1f, 0.9f, 5, true);
            }
        }
        // Returns false for every event, handled or not.
        return false;
    }
};
