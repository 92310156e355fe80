/*
 * Base component for indexed collections of sprites or prefabs. Its virtual lookups return empty
 * defaults, so IsIndexInUse stays false until a subclass overrides GetSpriteName or HasPrefab. Two
 * static helpers list the names of a set and compute a widget's corners.
 */
using UnityEngine;
using System;
using PathologicalGames;

public class GameCollection : MonoBehaviour
{
	public static string msNullSpriteName = "NONE";

	public virtual void InitForLevel()
	{
	}

	public SpawnPool SetupSpawnPool(string poolName, Transform parent)
	{
		return null;
	}

	/// <summary>
	/// An index is in use when it has a non-empty sprite name or a prefab, and is free only when
	/// both are missing.
	/// </summary>
	public virtual bool IsIndexInUse(int index)
	{
		if (string.IsNullOrEmpty(GetSpriteName(index)) && !HasPrefab(index))
		{
			return false;
		}

		return true;
	}

	public virtual void ApplySpriteAtlasInUseToSprite(UISprite sprite)
	{
	}

	public virtual string GetSpriteName(int index)
	{
		return null;
	}

	public virtual bool HasPrefab(int index)
	{
		return false;
	}

	public virtual string IDToString(int index)
	{
		return null;
	}

	public virtual string GetInfoString(int index)
	{
		return null;
	}

	/// <summary>
	/// Null entries are skipped and the array is shrunk, so [A, null, B] yields the names of A and
	/// B; null input, an empty array or all-null entries return null.
	/// </summary>
	public static string[] GetSetNameList<T> (T[] setArray) where T : GameCollection
	{
		if (setArray != null && setArray.Length > 0)
		{
			string[] nameList = new string[setArray.Length];
			int nameCount = 0;
			for (int i = 0; i < setArray.Length; i++)
			{
				if (setArray[i] != null)
				{
					nameList[nameCount] = setArray[i].gameObject.name;
					nameCount++;
				}
			}

			if (nameCount > 0)
			{
				Array.Resize(ref nameList, nameCount);
				return nameList;
			}
		}

		return null;
	}

	/// <summary>
	/// Rotation is cleared while the corners are placed, then restored; with pivotOffset (0.5,
	/// 0.5), width 100 and height 40, the local box runs from (-50, -20) to (50, 20).
	/// </summary>
	public static void CalculateWidgetCorners(UIWidget w, ref Vector3[] corners)
	{
		var pivotOffset = w.pivotOffset;

		var x0 = -pivotOffset.x * w.width;
		var y0 = -pivotOffset.y * w.height;
		var x1 = x0 + w.width;
		var y1 = y0 + w.height;

		Transform t = w.cachedTransform;
		var rot = w.cachedTransform.rotation;
		w.cachedTransform.rotation = Quaternion.identity;

		corners[0] = t.TransformPoint(x0, y0, 0f);
		corners[1] = t.TransformPoint(x0, y1, 0f);
		corners[2] = t.TransformPoint(x1, y1, 0f);
		corners[3] = t.TransformPoint(x1, y0, 0f);

		w.cachedTransform.rotation = rot;
	}
}
