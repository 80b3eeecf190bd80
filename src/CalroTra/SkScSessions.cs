using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace CalroTra
{
    // Static class that manages multiple sessions 
    public static class SkSc_Sessions
    {
        // Sessions list
        private static Object _lock = new Object();
        public static Dictionary<string, SkSc_Session> _sessionList = new Dictionary<string, SkSc_Session>();

        // Add a session to the list
        public static bool AddSession(SkSc_Session s)
        {
            // Returns false without replacing anything when the key is already present.
            lock (_lock)
            {
                if (!_sessionList.ContainsKey(s.key))
                {
                    _sessionList.Add(s.key, s);
                    return true;
                }
            }

            return false;
        }

        // Gets a session from the list
        public static SkSc_Session GetSession(string key)
        {
            lock (_lock)
            {
                // A null or empty key yields null instead of the exception Dictionary throws for a
                // null key.
                if (!String.IsNullOrEmpty(key) && _sessionList.ContainsKey(key))
                {
                    return _sessionList[key];
                }
            }

            return null;
        }

        // Flags all sessions to be refreshed next time they connect
        public static void ClearAllSessions()
        {
            lock (_lock)
            {
                // Besides flagging a refresh, ClearSession sets isToResetClient back to false, so
                // this cancels any pending ResetAllSessions.
                foreach (var s in _sessionList.Values)
                {
                    s.ClearSession();
                }
            }
        }
        
        // Flags all sessions to be reset clients.  The session will close all clients when next the monitor gets it
        public static void ResetAllSessions()
        {
            lock (_lock)
            {
                foreach (var s in _sessionList.Values)
                {
                    s.isToResetClient = true;
                }
            }
        }
    }


    // Class for client session managment
    public class SkSc_Session
    {
        // Global counter for session IDs
        private static int counter = 0;

        // Client behavior flags
        public bool isToRefreshSession { get; set; } //Client must refresh its entire ram caches
        public bool isToResetClient { get; set; } // Client must close itself
        // Session ID
        public int id { get; set; }

        // Unique session identifier (GUID since WEBApp is a possible discontinued product)
        public string key { get; set; }

        // Map filtering
        public List<string> mappedAirports { get; set; }
        public List<string> mappedRunways { get; set; }
        public List<string> mappedIls { get; set; }
        public List<string> mappedVorDme { get; set; }
        public List<string> mappedFixes { get; set; }
        public List<string> mappedNdb { get; set; }

        // Custom DataRefs (swappable SIM values that the pilot is watching)
        public List<string> customDataRefs { get; set; }
        
        // SkyMap_WEB store
        public ConcurrentDictionary<string, string> userData = new ConcurrentDictionary<string, string>();

        // Session class constructor
        public SkSc_Session()
        {
            // IDs start at 1 and are never reset while the process runs.
            id = System.Threading.Interlocked.Increment(ref counter); // Inc the Session counter and gets our session ID
            key = Guid.NewGuid().ToString("N"); // Using GUID as identifier


            isToRefreshSession = true; // Client must create its cache
            isToResetClient = false; // Flag to force client to close

            mappedAirports = new List<string>();
            mappedRunways = new List<string>();
            mappedIls = new List<string>();
            mappedVorDme = new List<string>();
            mappedFixes = new List<string>();
            mappedNdb = new List<string>();

            customDataRefs = new List<string>();
        }


        /// <summary>
        /// Leaves customDataRefs and userData untouched.
        /// </summary>
        public void ClearMapCache()
        {
            mappedAirports.Clear();
            mappedRunways.Clear();
            mappedIls.Clear();
            mappedVorDme.Clear();
            mappedFixes.Clear();
            mappedNdb.Clear();
        }

        // Flags that the client must completely refresh its ram cache
        public void ClearSession()
        {
            ClearMapCache();
            
            // userData is dropped here, but customDataRefs are kept.
            userData.Clear(); // SkyMap_WEB store            
            isToRefreshSession = true;
            // Cancels any reset that was flagged before.
            isToResetClient = false;
        }
    }
}
