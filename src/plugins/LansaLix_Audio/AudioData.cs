/*
 * Holds one clip's Resources path, which AudioRuntimeObject loads from.
 */
namespace LansaLix.Audio
{
    public class AudioData
    {
        public string AudioClipFilepath { get; set; }
    }
}
