namespace FenviDex
{
    /// <summary>
    /// Channel of an installer found by UpdateChecker: anything but Release downloads the beta installer.
    /// </summary>
    public enum VersioningType
    {
        Release,
        Beta
    }
}
