namespace FenviDex
{
    /// <summary>
    /// Output used by SoundPlayer. Saved as its number in the SoundType setting, so the order stays.
    /// </summary>
    public enum SoundType
    {
        WaveOut = 0,
        DirectSound = 1
    }
}
