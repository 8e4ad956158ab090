/*
 * Exposes a server's named-user records to the web admin layer: it lists, registers, edits,
 * deletes and copies three kinds of entry, and it can look up a machine's MAC address over WMI.
 * Each public method looks up a Server from the connection's server name and builds new database
 * objects for that call, so no call depends on an earlier one. Entries are keyed by strings of the
 * form key:digit, with 0 for LFNamedUser, 1 for named users and 2 for named devices. GetContents
 * writes these keys and DeleteNamedUser parses them, while PasteAccounts reads a longer
 * key:digit:name form from a clipboard object. The nested IpHandler class does local and remote IP
 * and MAC lookups of its own and shares no state with the handler.
 */
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Admin;
using WebAdminResources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using System.Management;

namespace RepAccessInterface
{
    class NamedUserHandler:WebAdminShared.Interfaces.INamedUser
    {
        /// <summary>
        /// Only the server name is read from this connection, and every method that needs a Server
        /// looks it up again from that name.
        /// </summary>
        private ServerConnection m_serverConn;
        /// <summary>
        /// Each of these three database fields gets a new instance inside the method that reads it,
        /// so none of them carries data from one call into another.
        /// </summary>
        private NamedUserDatabase m_NamedUserDatabase;
        private ObnevioNamedUserDatabase m_LfNamedUserDatabase;
        private NamedDeviceDatabase m_NamedDeviceDatabase;

        internal NamedUserHandler(ServerConnection serverConn)
        {
            m_serverConn = serverConn;
        }
        #region INamedUser Members

        /// <summary>
        /// Returns true as soon as one LFNamedUser belongs to the given repository, compared
        /// without regard to case, so a user registered under Main matches the argument MAIN. A
        /// count of zero returns false without fetching the collection.
        /// </summary>
        public bool HasLFNamedUsers(string repository)
        {
            string serverName = m_serverConn.ServerName;
            Server server = WebAdminUtil.WebNetUtil.GetServer(serverName);
            m_LfNamedUserDatabase = new ObnevioNamedUserDatabase(server);
            if (m_LfNamedUserDatabase.ObnevioUserCount == 0)
                return false;
            foreach(ObnevioNamedUser lfUser in m_LfNamedUserDatabase.GetObnevioNamedUserCollection())
            {
                if (lfUser.RepositoryName.Equals(repository, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds one flat list in a fixed order: LFNamedUser entries first, then, only when
        /// isAvante is true, named users followed by named devices. Each ID is the entry's key plus
        /// :0, :1 or :2, and DeleteNamedUser later parses that digit and casts it to
        /// NamedUsersDevicesType.
        /// </summary>
        public WebAdminShared.DataObjects.NamedUsersDevice[] GetContents(bool isAvante)
        {
            string serverName = m_serverConn.ServerName;
            List<WebAdminShared.DataObjects.NamedUsersDevice> users = new List<WebAdminShared.DataObjects.NamedUsersDevice>();
            Server server = WebAdminUtil.WebNetUtil.GetServer(serverName);
            m_NamedUserDatabase = new NamedUserDatabase(server);
            m_LfNamedUserDatabase = new ObnevioNamedUserDatabase(server);
            m_NamedDeviceDatabase = new NamedDeviceDatabase(server);
            // This binding string addresses a directory object by its SID, and the placeholder is
            // filled with the SID's string form.
            const string ldapSidPrefix = "LDAP://<SID={0}>";
            
            foreach (ObnevioNamedUser lfUser in m_LfNamedUserDatabase.GetObnevioNamedUserCollection())
            {
                WebAdminShared.DataObjects.NamedUsersDevice namedUserInfo = new WebAdminShared.DataObjects.NamedUsersDevice();
                namedUserInfo.Name = lfUser.Name;
                // Details joins repository and user with a colon, so repository Main and user jdoe
                // give Main:jdoe.
                namedUserInfo.Details = lfUser.RepositoryName + ":" + lfUser.Name;
                namedUserInfo.Type = WebAdminShared.DataObjects.NamedUsersDevicesType.LFNamedUser;
                namedUserInfo.ReadOnlyAccess = lfUser.ReadOnly;
                // Sid.Value is the SID string, so an ID reads like S-1-5-21-7:0.
                namedUserInfo.ID = lfUser.Sid.Value.ToString() + ":0"; //append 0 for sorting
                users.Add(namedUserInfo);
            }

            if (isAvante)
            {
                foreach (NamedUser user in m_NamedUserDatabase.GetNamedUserCollection())
                {
                    DirectoryEntry info = null;
                    WebAdminShared.DataObjects.NamedUsersDevice namedUserInfo = new WebAdminShared.DataObjects.NamedUsersDevice();

                    // For a Windows account SID, the display name is read from the directory
                    // object found by SID. Any exception, such as an unreachable directory or a
                    // missing name property, falls back to the stored name.
                    if (AccountReference.IsWindowsAccountSid(user.Sid))
                    {
                        info = new DirectoryEntry(string.Format(ldapSidPrefix, user.Sid));
                        try
                        {
                            namedUserInfo.Name = info.Properties["name"][0].ToString();   
                        }
                        catch (Exception ex)
                        {
                            namedUserInfo.Name = user.Name;
                        }
                    }

                    // For an LDAP account SID, a stored name without @ is treated as a directory
                    // path and bound directly, while a name containing @ is used as it is. A SID
                    // of neither kind leaves Name at the value the new object starts with.
                    if (AccountReference.IsLdapAccountSid(user.Sid))
                    {
                        if (-1 == user.Name.IndexOf("@"))
                        {
                            info = new DirectoryEntry("LDAP://" + user.Name);
                            try
                            {
                                namedUserInfo.Name = info.Properties["name"][0].ToString();
                            }
                            catch (Exception ex)
                            {
                                namedUserInfo.Name = user.Name;
                            }
                        }
                        else
                            namedUserInfo.Name = user.Name;
                    }

                    // Details always keeps the stored name, even when Name was replaced by the
                    // directory's display name.
                    namedUserInfo.Details = user.Name;
                    namedUserInfo.Type = WebAdminShared.DataObjects.NamedUsersDevicesType.NamedUser;
                    namedUserInfo.ReadOnlyAccess = user.ReadOnly;
                    namedUserInfo.ID = user.Sid.Value.ToString() + ":1"; //append 1 for sorting

                    users.Add(namedUserInfo);
                }

                // Devices are keyed by DeviceId instead of a SID, and it appears both in Details
                // and in the ID.
                foreach (NamedDevice user in m_NamedDeviceDatabase.GetNamedDeviceCollection())
                {
                    WebAdminShared.DataObjects.NamedUsersDevice namedUserInfo = new WebAdminShared.DataObjects.NamedUsersDevice();
                    namedUserInfo.Name = user.Name;
                    namedUserInfo.Details = user.DeviceId;
                    namedUserInfo.Type = WebAdminShared.DataObjects.NamedUsersDevicesType.NamedDevice;
                    namedUserInfo.ReadOnlyAccess = user.ReadOnly;
                    namedUserInfo.ID = user.DeviceId + ":2"; ; //append 2 for sorting
                    users.Add(namedUserInfo);
                }
            }
            return users.ToArray();
        }

        /// <summary>
        /// Each entry must be key:digit as produced by GetContents, and the digit picks the
        /// database. An entry with no colon throws IndexOutOfRangeException, and a non-numeric
        /// digit throws FormatException; either stops the loop, with earlier entries already
        /// unregistered. A digit that matches no case is skipped.
        /// </summary>
        public void DeleteNamedUser(string[] entryList)
        {
            Server server = WebAdminUtil.WebNetUtil.GetServer(m_serverConn.ServerName);
            foreach (string entry in entryList)
            {
                // Only the first colon-separated segment becomes the key, so a key that itself
                // contains ':' would be cut short here.
                string strId = entry.Split(':')[0];
                WebAdminShared.DataObjects.NamedUsersDevicesType type = (WebAdminShared.DataObjects.NamedUsersDevicesType)int.Parse(entry.Split(':')[1]);
                switch (type)
                {
                    case WebAdminShared.DataObjects.NamedUsersDevicesType.LFNamedUser:
                        ObnevioNamedUserDatabase db1 = new ObnevioNamedUserDatabase(server);
                        // SID keys are rebuilt with SecurityIdentifier, which throws on a string
                        // that is not a valid SID, while device keys at the third case pass
                        // through as plain strings.
                        db1.UnregisterObnevioNamedUser(new SecurityIdentifier(strId));
                        break;
                    case WebAdminShared.DataObjects.NamedUsersDevicesType.NamedUser:
                        NamedUserDatabase db2 = new NamedUserDatabase(server);
                        db2.UnregisterNamedUser(new SecurityIdentifier(strId));
                        break;
                    case WebAdminShared.DataObjects.NamedUsersDevicesType.NamedDevice:
                        NamedDeviceDatabase db3 = new NamedDeviceDatabase(server);
                        db3.UnregisterNamedDevice(strId);
                        break;
                }
            }
        }

        /// <summary>
        /// This only changes LFNamedUser records. Refresh is called on the newly created database
        /// object before the read-only flag is updated.
        /// </summary>
        public void EditNamedUser(string Sid, bool IsReadOnly)
        {
            Server server = WebAdminUtil.WebNetUtil.GetServer(m_serverConn.ServerName);
            m_LfNamedUserDatabase = new ObnevioNamedUserDatabase(server);
            m_LfNamedUserDatabase.Refresh();
            m_LfNamedUserDatabase.UpdateObnevioNamedUser(new SecurityIdentifier(Sid), IsReadOnly);
        }

        /// <summary>
        /// Returns every repository name registered on the server. It returns null, not an empty
        /// array, if the server lookup or the enumeration throws anything.
        /// </summary>
        public string[] GetAllRepos()
        {
            Server rServer;
            RepositoryRegistrationCollection rRepositories;
            string[] ret;
            try
            {
                rServer = WebAdminUtil.WebNetUtil.GetServer(m_serverConn.ServerName);
                rRepositories = rServer.GetRepositories();
                List<string> reposList = new List<string>();
                foreach (RepositoryRegistration rDatabase in rRepositories)
                {
                    reposList.Add(rDatabase.Name);
                }
                ret = reposList.ToArray();
            }
            catch (Exception)
            {
                return null;
            }
            return ret;
        }

        private string getReposName(RepositoryRegistration db)
        {
            return db.Name;
        }

        /// <summary>
        /// Dispatches on type: reposName is used only for LFNamedUser, and macAddr only for
        /// NamedDevice.
        /// </summary>
        public void RegisterNamedUser(string name, string reposName, string macAddr, WebAdminShared.DataObjects.NamedUsersDevicesType type, bool readOnly)
        {
            Server server = WebAdminUtil.WebNetUtil.GetServer(m_serverConn.ServerName);
            switch (type)
            {
                case WebAdminShared.DataObjects.NamedUsersDevicesType.LFNamedUser:
                    ObnevioNamedUserDatabase db1 = new ObnevioNamedUserDatabase(server);
                    db1.RegisterObnevioNamedUser(name, reposName, readOnly);
                    break;
                case WebAdminShared.DataObjects.NamedUsersDevicesType.NamedUser:
                    NamedUserDatabase db2 = new NamedUserDatabase(server);
                    // A name such as DOMAIN\jdoe is turned into its SID here, and Translate throws
                    // IdentityNotMappedException when the name cannot be resolved.
                    NTAccount account = new NTAccount(name);
                    SecurityIdentifier sid = (SecurityIdentifier)account.Translate(typeof(SecurityIdentifier));
                    db2.RegisterNamedUser(sid, readOnly);
                    break;
                case WebAdminShared.DataObjects.NamedUsersDevicesType.NamedDevice:
                    NamedDeviceDatabase db3 = new NamedDeviceDatabase(server);
                    db3.RegisterNamedDevice(name, macAddr, readOnly);
                    break;
            }
        }

        /// <summary>
        /// Copies clipboard entries from another server into this one. When the clipboard's server
        /// name equals this connection's, by exact case-sensitive comparison, nothing is done.
        /// </summary>
        public void PasteAccounts(WebAdminShared.DataObjects.ClipboardObject clipFieldObject)
        {
            Server server = WebAdminUtil.WebNetUtil.GetServer(m_serverConn.ServerName);
            // These three slots are reused for every entry and hold the key, the type digit and
            // the trailing name.
            string[] allIDs = new String[3];
            if (string.Equals(m_serverConn.ServerName, clipFieldObject.ServerName))
                return;
            foreach (string temp in clipFieldObject.IDs)
            {
                // Expects key:T:name with a one-character type. For S-1-5-21-7:1:DOMAIN\jdoe,
                // index is the first colon, which gives key S-1-5-21-7, type 1 and name
                // DOMAIN\jdoe. An entry with no colon makes index -1, and Substring then throws.
                int index = temp.IndexOf(':');
                allIDs[0] = temp.Substring(0, index);
                allIDs[1] = temp.Substring(index + 1, 1);
                allIDs[2] = temp.Substring(index + 3);
                switch (allIDs[1])
                {
                    // LFNamedUser entries are not copied to the target server.
                    case "0":
                        break;
                    case "1":
                        NamedUserDatabase db1 = new NamedUserDatabase(server);
                        // Named users are registered with the name and parsed SID, and on the
                        // target they are never read-only, whatever they were on the source.
                        db1.RegisterNamedUser(allIDs[2], new SecurityIdentifier(allIDs[0]), false);
                        break;
                    case "2":
                        NamedDeviceDatabase db2 = new NamedDeviceDatabase(server);
                        // For devices the trailing name goes in as the first argument and the key
                        // as the second, and both are registered as not read-only.
                        db2.RegisterNamedDevice(allIDs[2], allIDs[0], false);
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Opens root\cimv2 on serverName with a 15-second timeout. If the first Connect throws,
        /// authentication is switched to None and Connect is tried once more. A ManagementException
        /// or UnauthorizedAccessException from either attempt yields null, while any other
        /// exception from the retry propagates.
        /// </summary>
        private ManagementScope ConnectToWmiScope(string serverName)
        {
            try
            {
                ConnectionOptions options = new ConnectionOptions();
                options.Timeout = new TimeSpan(0, 0, 15);
                ManagementScope scope = new ManagementScope(@"\\" + serverName + @"\root\cimv2", options);
                try
                {
                    scope.Connect();
                }
                catch (System.Exception ex)
                {
                    // Windows 2000 does not support connecting with Authentication turned on, so try reconnecting with Authentication turned off
                    options.Authentication = AuthenticationLevel.None;
                    scope.Connect();
                }

                return scope;
            }
            catch (ManagementException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the MAC of the first IP-enabled adapter that WMI reports on machineName. Failure
        /// is reported by returning the resource key STR_FAILTO_FIND_MAC_ADDRESS, never null: this
        /// happens when no scope opens, when a COMException occurs, or when no adapter yields a
        /// MACAddress property.
        /// </summary>
        public string LookupMacAddr(string machineName)
        {
            try
            {
                ManagementScope scope = ConnectToWmiScope(machineName);
                if (scope == null)
                {
                    return "STR_FAILTO_FIND_MAC_ADDRESS";
                }

                WqlObjectQuery query = new WqlObjectQuery("SELECT * FROM Win32_NetworkAdapterConfiguration " + " WHERE IPEnabled = True");
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query))
                {
                    searcher.Get();
                    foreach (ManagementObject queryObj in searcher.Get())
                    {
                        foreach (System.Management.PropertyData o in queryObj.Properties)
                        {
                            string name = o.Name;

                            switch (name)
                            {
                                case "MACAddress":
                                    // Colons become dashes, so 00:1A:2B:3C:4D:5E becomes
                                    // 00-1A-2B-3C-4D-5E, which leaves no ':' to clash with the
                                    // separator in device ID strings.
                                    return o.Value.ToString().Replace(":", "-");
                            }
                        }// end of foreach oManageObj
                    }// end of for searcher.get()
                }
            }
            catch (COMException ex)
            {
                // server was valid, but didn't have WMI installed
                return "STR_FAILTO_FIND_MAC_ADDRESS";
            }
            return "STR_FAILTO_FIND_MAC_ADDRESS";
        }
        #region Useless IpHandler

        public class IpHandler
        {

            [DllImport("Iphlpapi.dll")]
            private static extern int SendARP(Int32 dest, Int32 host, ref Int64 mac, ref Int32 length);
            [DllImport("Ws2_32.dll")]
            private static extern Int32 inet_addr(string ip);

            public string getLocalIP()
            {
                //Get ip address
                string hostName = System.Net.Dns.GetHostName();
                System.Net.IPHostEntry ipEntry = System.Net.Dns.GetHostEntry(hostName);
                // Takes the first address DNS returns for the local host name, which may be IPv4
                // or IPv6 depending on resolver order; an empty list throws.
                string localIP = ipEntry.AddressList[0].ToString();
                return localIP;
            }

            public string getLocalMac()
            {
                //Get Mac address
                string returnValue = null;
                System.Management.ManagementObjectSearcher mos = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");
                System.Management.ManagementObjectCollection moc = mos.Get();

                // Every IP-enabled adapter overwrites returnValue, so the last one enumerated
                // wins. The result is null when no adapter is IP-enabled.
                foreach (System.Management.ManagementObject mo in moc)
                {
                    if (mo["IPEnabled"].ToString() == "True")
                    {
                        returnValue = mo["MacAddress"].ToString();
                    }
                }
                return returnValue;
            }

            public string[] getRemoteIP(string RemoteHostName)
            {
                //Get Remote IP...
                System.Net.IPHostEntry RemoteHost = System.Net.Dns.GetHostEntry(RemoteHostName);
                System.Net.IPAddress[] remoteIpAdd = RemoteHost.AddressList;
                string[] Result = new string[remoteIpAdd.Length];

                // Returns one string per resolved address, in the order DNS gave them.
                for (int j = 0; j < remoteIpAdd.Length; j++)
                    Result[j] = remoteIpAdd[j].ToString();
                return Result;
            }

            public string getRemoteMac(string localIP, string remoteIP)
            {
                //Get Remote Mac Addr...
                Int32 mydest = inet_addr(remoteIP);
                Int32 mysrc = inet_addr(localIP);
                string returnValue = "";

                try
                {
                    Int64 macinfo = new Int64();
                    Int32 len = 6;
                    int a = SendARP(mydest, 0, ref macinfo, ref len);

                    // SendARP writes the six address bytes into macinfo in memory order, so on a
                    // little-endian machine the first MAC byte is the lowest-order byte. For
                    // 00-1A-2B-3C-4D-5E, macinfo is 0x5E4D3C2B1A00, and PadLeft keeps the string
                    // at 12 digits even when the high bytes are zero.
                    string tmpMac = Convert.ToString(macinfo, 16).PadLeft(12, '0').ToUpper();
                    int x = 12;
                    // Pairs are read from the right end leftwards, so 5E4D3C2B1A00 yields 00, 1A,
                    // 2B, 3C, 4D, 5E, with a dash after each pair except the sixth.
                    for (int i = 0; i < 6; i++)
                    {
                        if (i == 5)
                        {
                            returnValue = returnValue + tmpMac.Substring(x - 2, 2);
                        }
                        else
                        {
                            returnValue = returnValue + tmpMac.Substring(x - 2, 2) + "-";
                        }
                        x -= 2;
                    }

                    return returnValue;
                }
                catch
                {
                }

                // Any exception from the lookup or the formatting returns the string 0 instead of
                // a MAC.
                return (0.ToString());
            }

        }

        #endregion
    }
}
