using System.Collections.Generic;

namespace FenviDex
{
    /// <summary>
    /// Game-state tracker of the program. Core builds it (InitializeGuinan) from a type a game
    /// plugin gives, which derives from this class; the plugin feeds it the game's events.
    /// TrackedMethods holds the streak tracking of each method group of the loaded game state and
    /// is what scripts bind to as GameState.
    /// </summary>
    public class Guinan
    {
        protected StatTracker m_statTracker;
        protected SoundPlayer m_soundPlayer;
        protected D3DXInterface m_d3d;

        /// <summary>
        /// statTracker is null when no stat tracker was initialised before.
        /// </summary>
        public Guinan(StatTracker statTracker, SoundPlayer soundPlayer, D3DXInterface d3d)
        {
            m_statTracker = statTracker;
            m_soundPlayer = soundPlayer;
            m_d3d = d3d;
            TrackedMethods = new Dictionary<MethodGroup, MethodStreakGroupTracking>();
        }

        /// <summary>
        /// Keyed by method group (equal by guid). Replaced as a whole by LoadMethods, so a reader
        /// holding the previous dictionary is not disturbed.
        /// </summary>
        public Dictionary<MethodGroup, MethodStreakGroupTracking> TrackedMethods { get; private set; }

        /// <summary>
        /// Builds TrackedMethods from the method groups of the current game state. Groups already
        /// tracked keep their counts, new groups start empty, groups no longer loaded are dropped.
        /// The custom tracking attributes of each group are bound to this tracker and the stat
        /// tracker.
        /// </summary>
        public virtual void LoadMethods()
        {
            Dictionary<MethodGroup, MethodStreakGroupTracking> trackedMethods = new Dictionary<MethodGroup, MethodStreakGroupTracking>();
            GameStateComponents gameState = GlobalVariables.gameState;

            if (gameState != null && gameState.groupManager != null && gameState.groupManager.methodGroups != null)
            {
                foreach (MethodGroup group in gameState.groupManager.methodGroups)
                {
                    if (group == null || trackedMethods.ContainsKey(group))
                        continue;

                    MethodStreakGroupTracking tracking;
                    if (!TrackedMethods.TryGetValue(group, out tracking))
                        tracking = new MethodStreakGroupTracking();

                    tracking.customTracking.AssignAttributes(m_statTracker, this, group.customTracking);
                    trackedMethods.Add(group, tracking);
                }
            }

            TrackedMethods = trackedMethods;
        }
    }
}
