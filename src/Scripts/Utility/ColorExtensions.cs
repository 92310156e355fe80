using UnityEngine;

public static class ColorExtensions
{
	// A colour kept in level data as 0xRRGGBB, opaque.
	public static Color32 ToColor32(this int rgb)
	{
		return new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
	}
}
