namespace FenviDex
{
    /// <summary>
    /// One entry of the StatTracker event log (shown to scripts as EventLogs.allEvents). The base
    /// event carries no data; game plugins derive from it.
    /// </summary>
    public class GameEvent
    {
        public GameEvent()
        {
        }

        /// <summary>
        /// Puts the event in its starting state. StatTracker calls it on the current event when it
        /// is created; derived events reset their own fields here.
        /// </summary>
        public virtual void Initialize()
        {
        }
    }
}
