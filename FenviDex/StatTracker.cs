/*
 * Holds tracking state for a session: the current game event, a player, session stats and a
 * bindable event log that is also exposed through a dynamic object as allEvents. Players are
 * cached in a global dictionary keyed by id. SetPlayer replaces the current player and overwrites
 * that player's cache entry. IsRunning returns false here and SessionStarted defers to it, so
 * subclasses decide both.
 */
using System;
using System.Dynamic;
using System.ComponentModel;

namespace FenviDex
{
    public class Player : ICloneable
    {
        public long id;

        public virtual object Clone()
        {
            // MemberwiseClone copies fields shallowly, so any reference-type fields a subclass
            // adds are shared with the original.
            return MemberwiseClone();
        }
    }
    public class StatTracker
    {
        public class SessionStats
        {
            public SessionStats()
            {
            }
        }

        protected GameEvent m_currentEvent;
        protected SessionStats m_sessionStats;
        protected Player m_player;

        public SessionStats GetSessionStats()
        {
            return m_sessionStats;
        }

        protected BindingList<GameEvent> m_eventLog = new BindingList<GameEvent>();
        protected dynamic m_exposedEventLogs = new System.Dynamic.ExpandoObject();

        public StatTracker()
        {
            m_eventLog.Clear();
            m_exposedEventLogs = new System.Dynamic.ExpandoObject();
            // The expando holds the same list object, so entries added to m_eventLog show up
            // through GetExposedEventLogs().allEvents without copying.
            m_exposedEventLogs.allEvents = m_eventLog;

            m_currentEvent = new GameEvent();
            m_player = new Player();

            m_sessionStats = new SessionStats();
            m_currentEvent.Initialize();
        }

        public dynamic GetExposedEventLogs()
        {
            return m_exposedEventLogs;
        }

        public virtual bool IsRunning()
        {
            return false;
        }

        public virtual bool SessionStarted()
        {
            return IsRunning();
        }


        public Player GetPlayerFromCache(long id)
        {
            Player player = null;
            // An id not in the cache gives null rather than an exception.
            if (GlobalVariables.playerCache.TryGetValue(id, out player))
            {
                return player;
            }
            return null;
        }

        public void SetPlayer(Player player)
        {
            m_player = player;
            // A null player makes this line throw, after m_player has already been replaced.
            AddPlayerToCache(m_player.id, m_player);
        }

        public void AddPlayerToCache(long id, Player player)
        {
            //No exact times really, so just try to just get the latest cached player
            GlobalVariables.playerCache[id] = player;
        }

        public long TimeBetween(long timestamp1, long timestamp2)
        {
            // A plain difference in the timestamps' own unit, positive when the first is later:
            // TimeBetween(1500, 1000) gives 500.
            return (timestamp1 - timestamp2);
        }

        public void Shutdown()
        {
            GlobalVariables.network.Shutdown();
        }

        public Player GetPlayer()
        {
            return m_player;
        }

        public BindingList<GameEvent> GetEventLog()
        {
            return m_eventLog;
        }

        public GameEvent GetCurrentEvent()
        {
            return m_currentEvent;
        }
    }
}
