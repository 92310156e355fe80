namespace LansaLix.Audio
{
    // Indexes AudioSystem's volume settings, so the values run 0..N-1.
    public enum VolumeGroup
    {
        SoundEffect,
        Music,
    }
}
