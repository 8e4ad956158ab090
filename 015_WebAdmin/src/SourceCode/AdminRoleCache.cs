/*
 * Caches, per session, whether a Windows user is treated as administrator of a server for a
 * product type. The single instance lives in session state, and GetCurrent returns it or creates
 * it through Initialize. IsAdmin answers from the dictionary or from a WMI query through
 * WindowsAuthentication. ClearItem discards one entry, and ClearAll discards the whole cache.
 */
using System;
using System.Security.Principal;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Management;
using WebAdminShared.DataObjects;

namespace WebAdmin.SourceCode
{
    public class AdminRoleCache
    {
        const string SessionKey = "AdminRoleCache_{7305FE51-CC83-46E9-AEA2-8EE257AD4EE5}";
        /// <summary>
        /// Lookup table serverType:LfWebServerName:WindowsUserName -> isAdmin
        /// </summary>
        ConcurrentDictionary<string, bool> m_dict = new ConcurrentDictionary<string, bool>();

        private AdminRoleCache() { }

        internal static AdminRoleCache GetCurrent(HttpSessionState session)
        {
            return session[SessionKey] as AdminRoleCache ?? Initialize(session);
        }

        internal static AdminRoleCache Initialize(HttpSessionState session)
        {
            AdminRoleCache instance = session[SessionKey] as AdminRoleCache;
            if (instance == null)
            {
                // Storing a new instance writes to session, so a read-only session fails with
                // WebAdminRequiresRWException.
                if (session.IsReadOnly)
                {
                    throw new WebAdminRequiresRWException();
                }
                session[SessionKey] = instance = new AdminRoleCache();
            }
            return instance;
        }

        static string GetKey(string serverType, string server, string userName)
        {
            // Names are upper-cased so lookups ignore case: QFA, "srv1", "dom\bob" gives
            // T:QFAS:SRV1U:DOM\BOB; a null name throws.
            return string.Format("T:{0}S:{1}U:{2}", serverType, server.ToUpper(), userName.ToUpper());
        }

        internal bool IsAdmin(LFProductType type, string serverName, string userName)
        {
            string key = GetKey(type.ToString(), serverName, userName);
            bool value = false;
            if (!m_dict.TryGetValue(key, out value))
            {
                // The WMI query takes only the server name; the user name only shapes the cache
                // key.
                value  = WindowsAuthentication.TryGetIsSMByWmi(serverName);
                m_dict.TryAdd(key, value);
            }
            // Just try one more time to make sure it's wrong.
            if (!value)
            {
                // A cached false is re-checked on every call; if the retry throws, false is
                // returned.
                try
                {
                    value = WindowsAuthentication.TryGetIsSMByWmi(serverName);
                    m_dict[key] = value;
                }
                catch { }           
            }
            return value;
        }

        /// <summary>
        /// clear the roll check cache.
        /// </summary>
        internal void ClearItem(LFProductType type, string serverName, string userName)
        {
            string key = GetKey(type.ToString(), serverName, userName);
            bool value = false;
            // try to remove item 
            m_dict.TryRemove(key, out value);
        }

        /// <summary>
        /// clear the cache
        /// </summary>
        internal void ClearAll(HttpSessionState session)
        {
            // Afterwards this instance is unusable; GetCurrent builds a fresh one.
            m_dict = null;
            session.Remove(SessionKey);
        }
    }
}
