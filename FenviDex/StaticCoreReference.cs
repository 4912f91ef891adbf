namespace FenviDex
{
    /// <summary>
    /// The game-state tracker and stat tracker of the running Core, set when Core creates them
    /// (InitializeGuinan, InitializeStatTracker), for code that holds no Core reference.
    /// </summary>
    public static class StaticCoreReference
    {
        public static Guinan guinan { get; set; }
        public static StatTracker statTracker { get; set; }
    }
}
