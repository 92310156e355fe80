/*
 * Base for prop tile states that looks up the PropTile among the state machine object's parents
 * once, caches it, and fills that cache in OnStateInitialize before base initialization.
 */
using UnityEngine;

public class PropTileStateBase : GameTileStateBase
{
    protected PropTile parentPropTile = null;
    
    public PropTileStateBase() : base()
	{
	}

    public PropTile GetPropTile()
    {
        if (parentPropTile == null)
        {
            parentPropTile = LbUtil.GetComponentInParents<PropTile>(mParentMachine.gameObject);
        }

        return parentPropTile;
    }

    public override void OnStateInitialize()
    {
        GetPropTile();

        base.OnStateInitialize();
    }
}
