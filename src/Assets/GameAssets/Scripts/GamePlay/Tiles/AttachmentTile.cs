/*
 * A tile that can be hidden, retyped to the tile-set entry for a requested type and match type,
 * and then shown only if that entry exists.
 */
using UnityEngine;
using System;

[AddComponentMenu("GamePlay Systems/MatchZ/Tiles/Attachment Tile")]
public class AttachmentTile : Tile
{
	public void Show(bool bShow = true)
	{
		gameObject.SetActive(bShow);
	}

	public void ChangeAttachmentTile(Type typeDesired, MatchType matchTypeDesired)
	{
		TileSet tileSet = MonoSingleton<LevelData>.Instance.GetTileSet();
		TileSet.ID desiredID = TileSet.ID.INVALID;

		if (tileSet.FindTileSetID(typeDesired, matchTypeDesired, out desiredID))
		{
			tileSet.ChangeTileToType(this, desiredID, false);
			Show();
		}
	}

	public void Update()
	{
		if (gameObject.activeInHierarchy)
		{
			// Resetting forward every frame cancels any rotation from this object or its parents.
			transform.forward = Vector3.forward;
		}
	}
}
