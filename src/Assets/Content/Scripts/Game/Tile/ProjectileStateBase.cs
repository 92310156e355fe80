/*
 * Shared base for projectile states. It finds the ProjectileTile among the state machine object's
 * parents on first use and caches it, and OnStateInitialize fills that cache before base
 * initialization. mInterpVel is the speed interpolator that derived states reconfigure.
 */
using UnityEngine;

public class ProjectileStateBase : GameTileStateBase
{
    private ProjectileTile parentProjectile = null;

    protected LbInterp      mInterpVel = new LbInterp(LbInterp.eType.kITLinear, 0.0f, 0.025f);

    public ProjectileStateBase()
        : base()
    {
    }

    public ProjectileTile GetProjectile()
    {
        if (parentProjectile == null)
        {
            parentProjectile = NGUITools.FindInParents<ProjectileTile>(mParentMachine.gameObject);
        }

        return parentProjectile;
    }

    public override void OnStateInitialize()
    {
        GetProjectile();

        base.OnStateInitialize();
    }
}
