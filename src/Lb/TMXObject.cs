using System.Collections.Generic;
using Newtonsoft.Json;

namespace TMXJson
{
	// A Tiled object: all its own fields (type, name, x, y in pixels, ...) by name.
	public class TMXObject
	{
		[JsonExtensionData]
		public Dictionary<string, object> Properties;
	}
}
