/*
 * Sets up and tears down only the primary board zone for each level, skipping it if absent. On
 * level start it empties the hero ability list, and for teardown it calls the base class helper
 * DeinitRemovePlayerToolsForLevel.
 */
using UnityEngine;

[AddComponentMenu( "GamePlay Systems/RalraFen/Manager/Zone Manager" )]
public class RalraFenBoardManagerZones : BoardManagerZones
{
	public override void        InitBoardZonesForLevel( )
	{
		BoardZone				primaryZone = GetZone( BoardZone.ZoneID.PrimaryZone );
		if( primaryZone != null )
		{
			primaryZone.InitForLevel();
		}
	}
	
	public override void        DeinitBoardZonesForLevel( )
	{
		BoardZone				primaryZone = GetZone( BoardZone.ZoneID.PrimaryZone );
		if( primaryZone != null )
		{
			primaryZone.DeinitForLevel();
		}
	}
	
	public override void        InitHeroAbilitiesForLevel()
	{
		ToolList.RemoveAllItems();
	}

	public override void        DeinitHeroAbilitiesForLevel()
	{
		DeinitRemovePlayerToolsForLevel();
	}
}
