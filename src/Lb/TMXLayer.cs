using System.Collections.Generic;

namespace TMXJson
{
	// A Tiled layer: a tile layer has data (one gid per cell, row by row), an object group has objects.
	public class TMXLayer
	{
		public int Width;
		public List<int> Data;
		public List<TMXObject> Objects;

		public int GetTileIndex( int x, int y )
		{
			return( Data[x + y * Width] );
		}
	}
}
