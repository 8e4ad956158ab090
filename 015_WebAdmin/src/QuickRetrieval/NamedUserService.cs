/*
 * Exposes named-user administration to the web layer at the level of a whole server rather than
 * one repository. Each server call builds a RepAccessInterface.ServerConnection for the given
 * server name and runs while a Windows impersonation context, taken from the request's serialized
 * connection, is held. The context is disposed in a finally block whether or not the call throws.
 * Copy and paste go through the session's ClipboardCache under the NamedUsers type. CopyAccounts
 * stores the source server and the selected IDs, GetNamedUsers reads that entry to set a grid
 * flag, and PasteAccounts sends the stored entry to the target server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;

using WebAdminShared;
using WebAdminShared.DataObjects;
using WebAdmin;
using LfAuthenticationLib;
using WebAdminShared.Interfaces;

namespace WebAdmin.QuickRetrieval
{
    public class NamedUserService : QuickRetrievalType
    {
        public NamedUserService()
        {
        }

        public NamedUserService(HttpContext c)
        {
            Context = c;
        }

        /// <summary>
        /// A new ServerConnection is built on every call and nothing is kept between calls, so each
        /// public method reaches the named server through its own connection object.
        /// </summary>
        INamedUser GetInterface(string server)
        {
            RepAccessInterface.ServerConnection connect = new RepAccessInterface.ServerConnection(server);
            return connect.NamedUser;
        }

        public bool HasLFNamedUsers(string server, string repository)
        {
            // The context is disposed on the normal path and also when the server call throws.
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            bool ret;
            try { ret = GetInterface(server).HasLFNamedUsers(repository); }
            finally { if (context != null) context.Dispose(); }
            return ret;
        }

        public JqGrid<NamedUsersDevice> GetNamedUsers(JqRequestData data, string server, bool isAvante)
        {
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            NamedUsersDevice[] devices;
            // The whole device array is fetched here, filtered only by isAvante. It is then
            // handed, with the grid request data, to JqGridHandler.Process.
            try { devices = GetInterface(server).GetContents(isAvante); }
            finally { if (context != null) context.Dispose(); }
            // Process runs after the impersonation context has been disposed, so it works only on
            // the local array.
            JqGrid<NamedUsersDevice> ret = new JqGridHandler().Process(data, devices.ToList());
            // The flag stays true when the session has no clipboard cache or no named-user entry.
            // When an entry exists, the flag is true only if that entry was copied from this same
            // server. For example, an entry copied from SRV1 gives true when viewed on SRV1 and
            // false on SRV2. The comparison is exact and case-sensitive.
            bool enablePaste = true;
            ClipboardCache cache = ClipboardCache.GetCurrent(Context.Session);
            if (cache != null)
            {
                ClipboardObject o = cache.GetObject(ClipboardObjectType.NamedUsers);
                if (o != null)
                {
                    enablePaste = (o.ServerName == server);
                }
            }

            // userdata is replaced by a new dictionary, so anything Process placed there is
            // discarded.
            ret.userdata = new Dictionary<string, object>();
            ret.userdata["enablePaste"] = !enablePaste;

            return ret;
        }

        public void DeleteNamedUser(string[] list, string server)
        {
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            try { GetInterface(server).DeleteNamedUser(list); }
            finally { if (context != null) context.Dispose(); }
        }

        public void EditNamedUser(string Server, string Sid, bool IsReadOnly)
        {
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            try { GetInterface(Server).EditNamedUser(Sid, IsReadOnly); }
            finally { if (context != null) context.Dispose(); }
        }

        public string[] GetAllRepos(string server)
        {
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            string[] ret;
            try { ret = GetInterface(server).GetAllRepos(); }
            finally { if (context != null) context.Dispose(); }
            return ret;
        }

        public void RegisterNamedUser(string name, string reposName, string macAddr, int type, bool readOnly, string server)
        {
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            // The int is cast straight to NamedUsersDevicesType without a range check, so callers
            // must pass a value of that enum.
            try { GetInterface(server).RegisterNamedUser(name, reposName, macAddr, (NamedUsersDevicesType)type, readOnly); }
            finally { if (context != null) context.Dispose(); }
        }

        public string LookupMacAddr(string machineName, string server)
        {
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            string ret;
            try { ret = GetInterface(server).LookupMacAddr(machineName); }
            finally { if (context != null) context.Dispose(); }
            return ret;
        }

        public void CopyAccounts(string server, string[] ids)
        {
            // Copying overwrites whatever NamedUsers entry the session clipboard held. It makes no
            // server call and takes no impersonation context.
            ClipboardObject o = new ClipboardObject();

            o.ServerName = server;
            o.RepoName = "";
            o.IDs = ids;

            ClipboardCache cache = ClipboardCache.GetCurrent(Context.Session);
            cache.SetObject(o, ClipboardObjectType.NamedUsers);
        }

        public bool GetClipIsEmpty()
        {
            ClipboardCache cache = ClipboardCache.GetCurrent(Context.Session);
            // Only the NamedUsers entry is checked, and true means PasteAccounts would do nothing.
            return (null == cache.GetObject(ClipboardObjectType.NamedUsers));
        }

        public void PasteAccounts(string server)
        {
            ClipboardCache cache = ClipboardCache.GetCurrent(Context.Session);
            ClipboardObject o = cache.GetObject(ClipboardObjectType.NamedUsers);

            // With nothing copied, paste returns silently without impersonating or contacting the
            // server.
            if (o != null)
            {
                ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
                // The whole clipboard object, including its source server name, is passed to the
                // target server. That server may differ from the one the accounts were copied
                // from.
                try { GetInterface(server).PasteAccounts(o); }
                finally { if (context != null) context.Dispose(); }
            }
        }
    }
}
