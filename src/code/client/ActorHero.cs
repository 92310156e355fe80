/*
 * A hero actor with its type and move ability. It can move while alive and not in limbo. It can
 * take over another hero's position, goal, path destination, facing and move-ability state.
 */
using UnityEngine;

public class ActorHero : Actor
{
    public enum HeroType
    {
        UNTYPED,
        Male,
        Female,
        RalraFen,
    };

    public HeroType mHeroType;
    public HeroAbilityMove mMoveAbility;

    public override bool CanMove()
    {
        return IsAlive() && !inLimbo;
    }

    public override void CopyActorSettings(Actor otherActor)
    {
        ActorHero otherHero = otherActor as ActorHero;
        // A non-hero actor is ignored and nothing is copied.
        if(otherHero == null)
            return;

        SetPosition(otherHero.GetPosition());
        SetGoalPosition(otherHero.mGoalPosMoveTo);
        pathNodeDestination = otherHero.pathNodeDestination;
        facing = otherHero.facing;
        // Ability state is copied only when both heroes have a move ability.
        if(mMoveAbility != null && otherHero.mMoveAbility != null)
            mMoveAbility.CopyAbilitySettings(otherHero.mMoveAbility);
    }

    public override void Awake()
    {
        // A move ability assigned in the prefab is kept; otherwise the one on this object is found
        // before base.Awake runs.
        if(mMoveAbility == null)
            mMoveAbility = GetComponent<HeroAbilityMove>();
        base.Awake();
    }

    protected override bool SetupAnimSequencer()
    {
        if(!base.SetupAnimSequencer())
            return false;

        mAnimSequencer.Init(mSprite, GetAnimator(), this);
        return true;
    }
}
