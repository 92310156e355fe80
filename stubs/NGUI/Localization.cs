// Stand-in for NGUI: Localization. The strings file is the TextAsset "Localization" in Resources
// (src/Assets/Resources/Localization.txt): one entry a line, "KEY = text"; "\n" in the text is a line break;
// blank lines and lines starting with "//" are skipped. A key that is not there comes back as the key.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string> msStrings;

	public static string Get(string key)
	{
		if (msStrings == null)
		{
			msStrings = new Dictionary<string, string>();
			TextAsset asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
			string[] lines = asset != null ? asset.text.Split('\n') : new string[0];
			foreach (string line in lines)
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && !line.StartsWith("//"))
				{
					msStrings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
				}
			}
		}
		string text;
		return key != null && msStrings.TryGetValue(key, out text) ? text : key;
	}
}
