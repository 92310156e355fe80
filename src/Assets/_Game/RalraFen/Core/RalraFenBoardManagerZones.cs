using UnityEngine;

[AddComponentMenu( "GamePlay Systems/RalraFen/Manager/Zone Manager" )]
public class RalraFenBoardManagerZones : BoardManagerZones
{
	public override void        InitBoardZonesForLevel( )
	{
		BoardZone				lastZone = GetZone( BoardZone.ZoneID.PrimaryZone );
		if( lastZone != null )
		{
			lastZone.InitForLevel();
		}
	}
	
	public override void        DeinitBoardZonesForLevel( )
	{
		BoardZone				lastZone = GetZone( BoardZone.ZoneID.PrimaryZone );
		if( lastZone != null )
		{
			lastZone.DeinitForLevel();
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
