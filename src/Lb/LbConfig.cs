using UnityEngine;

/// <summary>
/// Shared tuning constants. Next in LbFilteredRNGChance subtracts epsilon from a reflected target
/// so it sits just below 1 - chance.
/// </summary>
public class LbConfig
{
	// full precision, undivided, test value
	// normalized value test: epsilon*mInvRange
	public const float epsilon = 0.00001f;

}

/// <summary>
/// Process-wide debug flags and references. SetDefaults clears the flags and selGOStateMachine but
/// leaves MainCamera as it was.
/// </summary>
public static class LbLibrarySettings
{
	public static bool DebugCamera;
	public static bool DebugTouchRegions;
	public static bool DebugStateMachines;
	public static bool DebugPaths;

	public static Camera MainCamera;
	public static GameObject selGOStateMachine;

	//-----------------------------------------------------------
	public static void SetDefaults()
	{
		// debug flags
		DebugCamera=false;          // test ui overlapping UI
		DebugTouchRegions=false;    // toggle hover boxes
		DebugStateMachines = false;
		DebugPaths=false;           // e.g. within Hyperion paths
		selGOStateMachine = null;
	}

	//-----------------------------------------------------------
	public static void SetMainCamera( Camera mainCam )
	{
		MainCamera = mainCam;
	}
}
