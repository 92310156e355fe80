/*
 * Settings for one named cue: its volume group, min and max volume and pitch, and the clip
 * definitions it holds.
 */
using System.Collections.Generic;

namespace LansaLix.Audio
{
    public class AudioGroup
    {
        /// <summary>
        /// Both ranges default to exactly 1 until set.
        /// </summary>
        public AudioGroup() { VolumeRangeMin = VolumeRangeMax = 1f; PitchRangeMin = PitchRangeMax = 1.0f; }
        public string CueName { get; set; }
        public VolumeGroup VolumeGroup { get; set; }
        public float VolumeRangeMin { get; set; }
        public float VolumeRangeMax { get; set; }
        public float PitchRangeMin { get; set; }
        public float PitchRangeMax { get; set; }
        public List<AudioData> AudioDefinitions = new List<AudioData>();
    }
}
