/*
 * Scrolling state that re-aligns the game tile with its parent grid tile every frame and
 * recalculates the tile's bounds once on exit, after the final position is known.
 */
using UnityEngine;

public class GameTileStateScrolling : GameTileStateBase
{
	public GameTileStateScrolling()
	{
	}
	
	public override void OnStateEnter(LbEventID eventID, LbEventData data) 
	{
	}
	
	public override void OnStateUpdate()
	{
        GameTile gameTile = GetGameTile();

        //Align tile with its board tile:
        gameTile.AlignWithParentGridTile();
	}

	public override void OnStateExit(LbEventID eventID, LbEventData data)
	{
        GameTile gameTile = GetGameTile();
        gameTile.CalculateBounds();
	}
}
