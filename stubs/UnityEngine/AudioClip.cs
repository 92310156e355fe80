// Stand-in for UnityEngine: AudioClip, a blank placeholder clip of a set length. Resources loads it from a
// placeholder file "<path>.clip" under Resources that holds the length in seconds (e.g. "1.5").
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}

		internal static AudioClip Load(string file)
		{
			float length = float.Parse(File.ReadAllText(file).Trim(), CultureInfo.InvariantCulture);
			return new AudioClip { name = Path.GetFileNameWithoutExtension(file), length = length };
		}
	}
}
