// Stand-in for NGUI: UISpriteAnimation, which cycles the sprite on its object through the atlas sprites whose
// names start with namePrefix, framesPerSecond times a second (0 = paused).
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";

	List<string> mNames = new List<string>();
	string mPrefix;
	int mIndex;
	float mDelta;

	void Update()
	{
		UISprite sprite = GetComponent<UISprite>();
		if (framesPerSecond <= 0 || sprite == null || !Rebuild(sprite) || mNames.Count < 2)
		{
			return;
		}
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		if (mDelta < rate)
		{
			return;
		}
		// Catches up every whole frame the elapsed time covers, where NGUI moves the animation at
		// most one frame per Update.
		while (mDelta >= rate)
		{
			mDelta -= rate;
			mIndex = (mIndex + 1) % mNames.Count;
		}
		sprite.spriteName = mNames[mIndex];
	}

	public void Reset()
	{
		mIndex = 0;
		mDelta = 0f;
		UISprite sprite = GetComponent<UISprite>();
		if (sprite != null && Rebuild(sprite) && mNames.Count > 0)
		{
			sprite.spriteName = mNames[0];
		}
	}

	bool Rebuild(UISprite sprite)
	{
		if (sprite.atlas == null)
		{
			return false;
		}
		if (mPrefix != namePrefix)
		{
			mPrefix = namePrefix;
			mNames.Clear();
			foreach (UISpriteData s in sprite.atlas.spriteList)
			{
				if (s.name.StartsWith(namePrefix))
				{
					mNames.Add(s.name);
				}
			}
			mNames.Sort(string.CompareOrdinal);
			mIndex = 0;
		}
		return true;
	}
}
