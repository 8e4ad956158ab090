using System.Collections.Generic;
using System.Web.SessionState;
using System.Collections;

namespace WebAdmin.QuickRetrieval
{
    //Session cache. The major reason to have this caches to let quick types share the information on the Session State.

    public class SessionCache
    {
        /// <summary>
        /// Maps each cached item name to the server unique it belongs to (null is allowed). The
        /// data itself lives in the session under the same name.
        /// </summary>
        private Dictionary<string, string> colCachedSessionItems;
        private HttpSessionState m_state;
        /// <summary>
        /// Use this particular session state objects as cache
        /// </summary>
        /// <param name="state"></param>
        public SessionCache(HttpSessionState state)
        {
            // The same dictionary instance is shared by every SessionCache built on this session,
            // so all access to it locks on the per-session object.
            lock (LockSessionObject.RetrieveLockSessionObject(state.SessionID))
            {
                // locking for operations on the SesisonCache (e.g. adding and removing from the cache)
                if (state["Session_Cache"] == null)
                {
                    colCachedSessionItems = new Dictionary<string, string>();
                    state["Session_Cache"] = colCachedSessionItems;
                    // Store the cache into session if not exist
                }
                colCachedSessionItems = (Dictionary<string, string>)state["Session_Cache"];
                m_state = state;
            }
        }
        /// <summary>
        ///  check if this session state objects cache contains an item.
        /// </summary>
        /// <param name="item"></param>
        /// <returns>true if this session state objects cache contains an item</returns>
        public bool HasItem(string item)
        {
            lock (LockSessionObject.RetrieveLockSessionObject(m_state.SessionID))
            {
                return colCachedSessionItems.ContainsKey(item);
            }
        }

        /// <summary>
        /// Check an item has been fetched. If not, mark it as fetched and store the data.
        /// You should use this function when trying to fetech data for an item. 
        /// </summary>
        /// <param name="item">data name.</param>
        /// <param name="unique">This data can only accessed when this unique value. Can be null.</param>
        /// <returns>if this data has been fetched.</returns>
        public bool CheckAndSetHasItemLock(string item, object data, string unique)
        {
            // Returns true when the item was already present; otherwise claims it and stores the
            // data in one locked step, so only one caller sees false.
            lock (LockSessionObject.RetrieveLockSessionObject(m_state.SessionID))
            {
                if (!colCachedSessionItems.ContainsKey(item))
                {
                    colCachedSessionItems[item] = unique;
                    m_state[item] = data;
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Set an item to the cache
        /// </summary>
        /// <param name="item"></param>
        /// <param name="data"></param>
        /// <param name="unique"></param>
        public void SetItem(string item, object data, string unique)
        {
            // An existing item keeps its original unique; only the data is replaced.
            lock (LockSessionObject.RetrieveLockSessionObject(m_state.SessionID))
            {
                if (!colCachedSessionItems.ContainsKey(item))
                {
                    colCachedSessionItems[item] = unique;
                }
                m_state[item] = data;
            }
        }

        /// <summary>
        /// Get a data by item from the cache
        /// </summary>
        /// <param name="item">The item wanted to get</param>
        /// <returns>The data cached under this item</returns>
        public object GetItem(string item)
        {
            lock (LockSessionObject.RetrieveLockSessionObject(m_state.SessionID))
            {
                return m_state[item];
            }
        }

        /// <summary>
        /// Remove a particular item from the cache
        /// </summary>
        /// <param name="item"></param>
        public void RemoveItem(string item)
        {
            lock (LockSessionObject.RetrieveLockSessionObject(m_state.SessionID))
            {
                if (colCachedSessionItems.ContainsKey(item))
                {
                    colCachedSessionItems.Remove(item);
                }
                // Setting the session slot to null leaves the key in the session with an empty
                // value.
                m_state[item] = null;
            }
        }

        /// <summary>
        /// Remove all data under this particular unique value.
        /// This method only called when the unique server is disconnected, or disabled
        /// </summary>
        /// <param name="unique">The server unique</param>
        public void RemoveAll(string unique)
        {
            // Keys are gathered first and removed after the loop, because a Dictionary cannot be
            // changed while it is being enumerated. A null unique clears every item.
            lock (LockSessionObject.RetrieveLockSessionObject(m_state.SessionID))
            {
                ArrayList toDelete = new ArrayList();
                foreach (KeyValuePair<string, string> kvp in colCachedSessionItems)
                {
                    if (unique == null || colCachedSessionItems[kvp.Key] == unique)
                    {
                        toDelete.Add(kvp.Key);
                        m_state[kvp.Key] = null;
                    }
                }
                foreach (string key in toDelete)
                {
                    colCachedSessionItems.Remove(key);
                }
            }
        }

        /// <summary>
        /// Get profile Helper object from session cache. If object does not exist, a new instance is create and stored to the session cache.
        /// </summary>
        /// <returns> A profile helper object stored in the session cache. </returns>
        public ProfileHelper GetProfileHelper()
        {
            // HasItem and SetItem take the lock separately, so two concurrent first calls can each
            // create a helper, and the later one replaces the earlier.
            string cachedKey = "ProfileHelper";
            if (!HasItem(cachedKey))
            {
                ProfileHelper profileHelper = new ProfileHelper();
                SetItem(cachedKey, profileHelper, null);
            }
            return (ProfileHelper)GetItem(cachedKey);
        }

        /// <summary>
        /// Lock the session states object.
        /// 
        /// To prevent abuse from the clients when using the embedded browser to communicate with the repository,
        /// we need to lock the session state object for multi-thread support.
        /// Session state object that returned from HttpContext.Current.Session has already locked other request for other sessions, but
        /// the requests from the same session will not be lock automatically.
        /// </summary>
        public class LockSessionObject
        {
            /// <summary>
            /// Dictionary to save all the locked object corresponding to each session's SessionID.
            /// </summary>
            public static Dictionary<string, object> m_LockSessionDict = new Dictionary<string, object>();

            public static object RetrieveLockSessionObject(string SessionID)
            {
                string sessionID = SessionID;

                // The global lock keeps concurrent first requests of one session from creating two
                // different lock objects.
                lock (m_LockSessionDict)
                {
                    if (!m_LockSessionDict.ContainsKey(sessionID))
                    {
                        m_LockSessionDict[sessionID] = new object();
                    }
                    return m_LockSessionDict[sessionID];
                }
            }
        }
    }
}
