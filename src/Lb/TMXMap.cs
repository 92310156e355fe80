using System.Collections.Generic;

namespace TMXJson
{
	// A Tiled JSON map (width/height in tiles, tilewidth/tileheight in pixels, layers).
	public class TMXMap
	{
		public int Width;
		public int Height;
		public int TileWidth;
		public int TileHeight;
		public List<TMXLayer> Layers;
	}
}
