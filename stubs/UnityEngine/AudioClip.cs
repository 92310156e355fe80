// Stand-in for UnityEngine: AudioClip, a blank placeholder clip of a set length. Resources loads it from a
// placeholder file "<path>.clip" under Resources that holds the length in seconds (e.g. "1.5").
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}

#pragma warning disable CA2255 // registers the loader when the stand-ins load
		[ModuleInitializer]
		internal static void AddLoader()
		{
			Resources.AddLoader(typeof(AudioClip), (path, file) => file == null ? null
				: new AudioClip { length = float.Parse(File.ReadAllText(file).Trim(), CultureInfo.InvariantCulture) });
		}
	}
}
