/*
 * Keeps one clipboard per ASP.NET session, holding at most one ClipboardObject for each
 * ClipboardObjectType. GetCurrent or InitializeClipboard fetches the instance from session state,
 * creating and storing it on first use. Callers then read, replace or clear entries through
 * methods that each take the private m_lock. This serialises dictionary access across requests
 * that share the session.
 */
using Obnevio.RepositoryAccess;
using System.Web.SessionState;
using WebAdminShared.DataObjects;
using System.Collections.Generic;

namespace WebAdmin
{
    public class ClipboardCache
    {		
        /// <summary>
        ///  private
        /// </summary>
        private ClipboardCache()
        {
        }

        internal static ClipboardCache GetCurrent(HttpSessionState Session)
        {
            ClipboardCache t = Session[SessionKey] as ClipboardCache;
            if (t == null)
            {
                Session[SessionKey] = t = InitializeClipboard(Session);
            }
            return t;
        }

        internal static ClipboardCache InitializeClipboard(HttpSessionState Session)
        {
            ClipboardCache t = Session[SessionKey] as ClipboardCache;
            if (t == null)
            {
                Session[SessionKey] = t = new ClipboardCache();
            }
            return t;
        }

        public ClipboardObject GetObject(ClipboardObjectType type)
        {
            ClipboardObject obj;
            lock (m_lock)
            {
                // When no object of that type is stored, TryGetValue leaves obj at its default, so
                // the method returns null.
                m_dict.TryGetValue(type, out obj);
            }
            return obj;
        }

        public void SetObject(ClipboardObject clipObject, ClipboardObjectType type)
        {
            lock (m_lock)
            {
                // Indexer assignment replaces any earlier object of the same type, so each type
                // keeps a single entry.
                m_dict[type] = clipObject;
            }
        }

        public void ClearAllObjects()
        {
            lock (m_lock)
            {
                m_dict.Clear();
            }
        }

        public void ClearObjects(string serverName, string repoName)
        {
            lock (m_lock)
            {
                // Loops over a copy of the entries, because removing from m_dict while enumerating
                // it directly would throw.
                foreach(KeyValuePair<ClipboardObjectType, ClipboardObject> kvp in new List<KeyValuePair<ClipboardObjectType, ClipboardObject>>(m_dict))
                {
                    if (serverName == kvp.Value.ServerName && repoName == kvp.Value.RepoName)
                    {
                        m_dict.Remove(kvp.Key);
                    }
                }
            }
        }

        private object m_lock = new object();
        private Dictionary<ClipboardObjectType, ClipboardObject> m_dict = new Dictionary<ClipboardObjectType, ClipboardObject>();
        private const string SessionKey = "ClipboardCache_{EBC7F9FE-51C5-4489-87FD-4A20C0FF5C30}";
    }
}
