/*
 * Stores per-user Web Admin settings as UserSettings elements in one Registration.xml document and
 * serves them to the ASP.NET profile system. These settings include registered servers,
 * repositories, distributed-process entries, agents, grid and column choices, and display
 * preferences. The constructor loads the file once into xmlDoc. GetPropertyValues looks a user up
 * in the userSettings cache; on a miss, LoadProfile parses that user's element into an
 * LfProfileProperty and caches it. SetPropertyValues copies dirty values into the cached profile
 * and drops repositories whose server is no longer registered; SaveProfile then rebuilds the
 * user's element and writes the whole document to disk. Cache keys are lower-cased user names, and
 * once the cache holds more than 100 profiles, idle ones are pruned on each read.
 */
using System;
using System.Configuration.Provider;
using System.IO;
using System.Web.Profile;
using System.Xml;
using WebAdminShared;
using System.Collections.Generic;
using System.Configuration;
using DistributeProcessInterface;
using WebAdminUtil;
using System.Linq;

namespace WebAdmin
{
    /// <summary>
    /// Custom implementation of the ProfileProvider class
    /// </summary>
    public class XmlFileProfileProvider : ProfileProvider
    {
        private string application = "Web Admin";

        /// <summary>
        /// Threshold used by DeleteInactiveProfileFromMemory. Idle profiles are pruned only while
        /// the cache holds more than this many entries, so up to 100 cached profiles are kept
        /// whatever their age.
        /// </summary>
        private const int MAX_USERS_IN_MEMORY = 100;
        /// <summary>
        /// Hidden-column list that GetPropertyValues hands out when the user has no UserSettings
        /// element. A stored profile supplies its own HiddenColumns instead.
        /// </summary>
        private const String DEFAULT_HIDDEN_COLUMNS = "CurrentSize,DocumentCount,ImageCount,WindowsDirectoryEntryName,LDAPDirectoryEntryName";

        /// <summary>
        /// Static, so it serialises the constructor's check, copy and load of the file across all
        /// provider instances. Later reads and writes lock xmlDoc or userSettings instead.
        /// </summary>
        private static object updatelock = new Object();


        /// <summary>
        /// In-memory copy of the whole registration file for every user. SaveProfile and
        /// TryToUpdateProfile edit it under lock(xmlDoc) and write all of it back; LoadProfile
        /// queries it.
        /// </summary>
        private XmlDocument xmlDoc = null;
        /// <summary>
        /// Cache of parsed profiles keyed by lower-cased user name. The dictionary itself is the
        /// lock object for adds, lookups and pruning.
        /// </summary>
        private Dictionary<String, LfProfileProperty> userSettings = new Dictionary<string, LfProfileProperty>();
        private String configPath;
        /// <summary>
        /// Set when a file exists on disk but could not be loaded. From then on SaveProfile changes
        /// only the in-memory document, so the unreadable file is not replaced by a near-empty one.
        /// </summary>
        private bool loadFailed;

        /// <summary>
        /// Idle limit used when pruning: a cached profile whose LastActivityDate is 30 minutes or
        /// more in the past is removed.
        /// </summary>
        readonly TimeSpan InactiveTimeSpan = new TimeSpan(0, 30, 0);

        /// <summary>
        /// Constructor
        /// </summary>
        public XmlFileProfileProvider()
        {
            // Reads HttpContext.Current, so the provider must be created while a request is being
            // handled. Both paths resolve under the application root.
            xmlDoc = new System.Xml.XmlDocument();
            configPath = System.Web.HttpContext.Current.Server.MapPath("~/Registration.xml");
            String defaultConfigPath = System.Web.HttpContext.Current.Server.MapPath("~/Registration.default.xml");
            lock (updatelock)
            {
                try
                {
                    // On first run the default file is copied into place, so later saves edit
                    // Registration.xml and never the default. If neither file exists, Load throws
                    // and the catch below builds an empty document and saves it.
                    if (!File.Exists(configPath) && File.Exists(defaultConfigPath))
                        File.Copy(defaultConfigPath, configPath, true);
                    xmlDoc.Load(configPath);
                }
                catch (Exception)
                {
                    // Create a default configuration file in memory in case of a problem with the file on disk.
                    xmlDoc.LoadXml("<?xml version='1.0' encoding='utf-8'?><Registration></Registration>");
                    // If the load fails, the empty Registration root is written to disk only when
                    // no file exists there; an existing file is left as it is and never saved over.
                    loadFailed = File.Exists(configPath);
                    if (!loadFailed)
                        xmlDoc.Save(configPath);
                }
            }
        }
        /// <summary>
        /// Unused method.  Required by the abstract class.
        /// </summary>
        /// <param name="authenticationOption"></param>
        /// <param name="userInactiveSinceDate"></param>
        /// <returns></returns>
        public override int DeleteInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate)
        {
            // Returns zero and changes nothing. Profiles leave the cache only through
            // DeleteInactiveProfileFromMemory.
            return 0;
        }
        /// <summary>
        /// Unused method.  Required by the abstract class.
        /// </summary>
        /// <param name="usernames"></param>
        /// <returns></returns>
        public override int DeleteProfiles(string[] usernames)
        {
            // Returns zero without removing anything from the cache or the file.
            return 0;
        }
        /// <summary>
        /// Unused method.  Required by the abstract class.
        /// </summary>
        /// <param name="profiles"></param>
        /// <returns></returns>
        public override int DeleteProfiles(ProfileInfoCollection profiles)
        {
            // Returns zero without removing anything from the cache or the file.
            return 0;
        }
        /// <summary>
        /// Unused method.  Required by the abstract class.
        /// </summary>
        /// <param name="authenticationOption"></param>
        /// <param name="usernameToMatch"></param>
        /// <param name="userInactiveSinceDate"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="totalRecords"></param>
        /// <returns></returns>
        public override ProfileInfoCollection FindInactiveProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords)
        {
            // Reports an empty result with a total of zero.
            totalRecords = 0;
            return new ProfileInfoCollection();
        }

        /// <summary>
        /// Returns the profile of the given user if it is held in memory
        /// </summary>
        /// <param name="authenticationOption"></param>
        /// <param name="usernameToMatch"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="totalRecords"></param>
        /// <returns></returns>
        public override ProfileInfoCollection FindProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            // Returns only the cached profile whose key equals this name, after lower-casing.
            // Profiles that exist only on disk are not found and the paging arguments are ignored,
            // so the result holds zero or one entry.
            ProfileInfoCollection p = new ProfileInfoCollection();

            // Lower-cased to match the keys written by GetPropertyValues and SetPropertyValues.
            string key = usernameToMatch.ToLowerInvariant();
            if (userSettings.ContainsKey(key))
                p.Add(userSettings[key]);

            totalRecords = p.Count;
            return p;
        }
        /// <summary>
        /// Unused method.  Required by the abstract class.
        /// </summary>
        /// <param name="authenticationOption"></param>
        /// <param name="userInactiveSinceDate"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="totalRecords"></param>
        /// <returns></returns>
        public override ProfileInfoCollection GetAllInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords)
        {
            // Returns an empty collection and a total of zero.
            totalRecords = 0;
            return new ProfileInfoCollection();
        }
        /// <summary>
        /// Returns all profiles held in memory
        /// </summary>
        /// <param name="authenticationOption"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="totalRecords"></param>
        /// <returns></returns>
        public override ProfileInfoCollection GetAllProfiles(ProfileAuthenticationOption authenticationOption, int pageIndex, int pageSize, out int totalRecords)
        {
            // Lists the cache, not the file, so only users read or written since start-up and not
            // yet pruned appear. Paging arguments are ignored and totalRecords equals the number
            // returned.
            ProfileInfoCollection p = new ProfileInfoCollection();

            foreach (var v in userSettings)
                p.Add(v.Value);

            totalRecords = p.Count;
            return p;
        }
        /// <summary>
        /// Unused method.  Required by the abstract class.
        /// </summary>
        /// <param name="authenticationOption"></param>
        /// <param name="userInactiveSinceDate"></param>
        /// <returns></returns>
        public override int GetNumberOfInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate)
        {
            // Always zero.
            return 0;
        }
        /// <summary>
        /// The application name
        /// </summary>
        public override string ApplicationName
        {
            get { return this.application;  }
            set { this.application = value; }
        }

        //------------------------ My functions ------------------------
        private static string XPathLiteral(string value)
        {
            // Quotes a value for an XPath 1.0 expression, which has no escape characters. A value
            // without single quotes is wrapped in single quotes; one with single but no double
            // quotes is wrapped in double quotes; otherwise it is split into a concat. For a'b"c
            // the Replace yields a',"'",'b"c, giving concat('a',"'",'b"c'). A null value becomes
            // ''.
            value = value ?? "";
            if (!value.Contains("'"))
                return "'" + value + "'";
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        private LfProfileProperty LoadProfile(String userName)
        {
            // Finds the first UserSettings element whose UserName attribute equals the name. XPath
            // equality is case-sensitive, so it matches the lower-cased names that SaveProfile
            // writes from the lower-cased keys.
            XmlNode userNode = xmlDoc.SelectSingleNode("/Registration/UserSettings[@UserName = " + XPathLiteral(userName) + "]");

            if (userNode != null)
            {
                // Starts from the LfProfileProperty defaults. Each attribute or child below
                // overrides a field only when it is present, so an element that lacks some
                // settings still loads.
                LfProfileProperty p = new LfProfileProperty(userName, false, DateTime.Now, DateTime.Now, 0);
                bool needSave = false;

                XmlAttribute tempAttribute;
                tempAttribute = userNode.Attributes["ShowNote"];
                if (tempAttribute != null)
                    p.ShowNote = tempAttribute.Value;

                tempAttribute = userNode.Attributes["ShowEmailNotification"];
                if (tempAttribute != null)
                    p.ShowEmailNotification = tempAttribute.Value;

                tempAttribute = userNode.Attributes["TimeZone"];
                if (tempAttribute != null)
                    p.TimeZone = tempAttribute.Value;

                tempAttribute = userNode.Attributes["UseHijri"];
                if (tempAttribute != null)
                    p.UseHijri = tempAttribute.Value;

                tempAttribute = userNode.Attributes["HelpLocal"];
                // Boolean.Parse accepts the True or False text that SaveProfile writes from
                // bool.ToString(), in any case. Any other text throws FormatException out of
                // LoadProfile and GetPropertyValues.
                if (tempAttribute != null)
                    p.HelpLocal = Boolean.Parse(tempAttribute.Value);

                tempAttribute = userNode.Attributes["NeedSystemCheck"];
                if (tempAttribute != null)
                    p.NeedSystemCheck = tempAttribute.Value;

                tempAttribute = userNode.Attributes["AutoLoginChecked"];
                if (tempAttribute != null)
                    p.AutoLoginChecked = tempAttribute.Value;

                tempAttribute = userNode.Attributes["ToolbarType"];
                // Stored as the enum's integer value by SaveProfile. int.Parse throws on
                // non-numeric text, and any number is cast to TType without a range check.
                if (tempAttribute != null)
                    p.ToolbarType = (TType)int.Parse(tempAttribute.Value);

                tempAttribute = userNode.Attributes["HelpLocation"];
                if (tempAttribute != null)
                    p.HelpLocation = int.Parse(tempAttribute.Value);

                tempAttribute = userNode.Attributes["Language"];
                if (tempAttribute != null)
                    p.Language = tempAttribute.Value;

                // CustomizeColumns is optional because SaveProfile writes it only when either list
                // is non-empty. Without it the profile keeps its default Columns and
                // HiddenColumns.
                XmlNode columnNode = userNode.SelectSingleNode("child::CustomizeColumns");
                if (columnNode != null)
                {
                    tempAttribute = columnNode.Attributes["shown"];
                    if (tempAttribute != null)
                        p.Columns = tempAttribute.Value;

                    tempAttribute = columnNode.Attributes["hidden"];
                    if (tempAttribute != null)
                        p.HiddenColumns = tempAttribute.Value;
                }
                XmlNode licensedToNode = userNode.SelectSingleNode("child::LastLicensedTo");
                if (licensedToNode != null)
                {
                    tempAttribute = licensedToNode.Attributes["User"];
                    if (tempAttribute != null)
                        p.LastLicensedToUser = tempAttribute.Value;

                    tempAttribute = licensedToNode.Attributes["Company"];
                    if (tempAttribute != null)
                        p.LastLicensedToCompany = tempAttribute.Value;

                    tempAttribute = licensedToNode.Attributes["Server"];
                    if (tempAttribute != null)
                        p.LastLicensedToServer = tempAttribute.Value;
                }

                // additional servers list
                XmlNode additionServerListNode = userNode.SelectSingleNode("child::AdditionServerList");
                if (additionServerListNode != null)
                {
                    tempAttribute = additionServerListNode.Attributes["additions"];
                    if (tempAttribute != null)
                        p.AdditionServerList = tempAttribute.Value;
                }

                // Server entries without a non-empty name are skipped. A missing ssl means false,
                // and only the text 1 means true. A missing port reads as 0, which is the value
                // SaveProfile leaves out. PromptWinPwd holds an enum name for Enum.Parse, which
                // throws on text that is neither a member name nor a number.
                XmlNode serverListNode = userNode.SelectSingleNode("child::Servers");
                if (serverListNode != null)
                {
                    XmlNodeList servers = serverListNode.SelectNodes("child::Server");
                    List<RegisteredServer> rs = new List<RegisteredServer>();
                    foreach (XmlNode server in servers)
                    {
                        tempAttribute = server.Attributes["name"];
                        if (tempAttribute != null && !String.IsNullOrEmpty(tempAttribute.Value))
                        {
                            rs.Add(new RegisteredServer
                            {
                                ServerName = server.Attributes["name"].Value,
                                UseSSL = server.Attributes["ssl"] != null ? server.Attributes["ssl"].Value == "1" : false,
                                ColumnFilter = server.Attributes["filtercol"] != null ? server.Attributes["filtercol"].Value : "",
                                Port = server.Attributes["port"] != null ? int.Parse(server.Attributes["port"].Value) : 0,
                                PromptWinPwd = server.Attributes["PromptWinPwd"] != null ? (WebAdminShared.DataObjects.PType)Enum.Parse(typeof(WebAdminShared.DataObjects.PType), server.Attributes["PromptWinPwd"].Value) : WebAdminShared.DataObjects.PType.NOSET
                            });
                        }
                    }
                    // Replaces the profile's servers even when the list is empty, so an empty
                    // Servers element yields an empty array.
                    p.RegisteredServers = rs.ToArray();
                }

                // A repository is kept only when both server and repo are non-empty. authtype
                // stays 0 when it is missing or non-numeric, since a failed TryParse sets its out
                // value to 0 and the result is ignored. autologin is true only for the text 1.
                XmlNode repoListNode = userNode.SelectSingleNode("child::Repositories");
                if (repoListNode != null)
                {
                    XmlNodeList repoList = repoListNode.SelectNodes("child::Repository");
                    List<RegisteredRepository> rr = new List<RegisteredRepository>();
                    foreach (XmlNode repo in repoList)
                    {
                        tempAttribute = repo.Attributes["server"];
                        if (tempAttribute != null && !String.IsNullOrEmpty(tempAttribute.Value))
                        {
                            tempAttribute = repo.Attributes["repo"];
                            if (tempAttribute != null && !String.IsNullOrEmpty(tempAttribute.Value))
                            {
                                tempAttribute = repo.Attributes["authtype"];
                                int authType = 0;
                                if (tempAttribute != null)
                                    int.TryParse(tempAttribute.Value, out authType);
                                rr.Add(new RegisteredRepository
                                {
                                    ServerName = repo.Attributes["server"].Value,
                                    RepositoryName = repo.Attributes["repo"].Value,
                                    AuthType = (WebAdminShared.DataObjects.AuthType)authType,
                                    AutoLogin = repo.Attributes["autologin"] != null ? repo.Attributes["autologin"].Value == "1" : false
                                });
                            }
                        }
                    }
                    p.RegisteredRepositories = rr.ToArray();
                }

                // Distributed-process entries need a non-empty id. The scheduler attribute is read
                // without a null check, so every such entry must carry one. The port falls back to
                // 8107 when missing or not a number, and nodeId falls back to an empty string,
                // which TryToUpdateProfile later fills in.
                XmlNode DPListNode = userNode.SelectSingleNode("child::DPS");
                if (DPListNode != null)
                {
                    XmlNodeList DPList = DPListNode.SelectNodes("child::DistributeProcess");
                    List<RegisteredDistributeProcess> rs = new List<RegisteredDistributeProcess>();
                    foreach (XmlNode dp in DPList)
                    {
                        tempAttribute = dp.Attributes["id"];
                        if (tempAttribute != null && !String.IsNullOrEmpty(tempAttribute.Value))
                        {
                            string clusterName = tempAttribute.Value;
                            int port = 0;
                            if (dp.Attributes["port"] == null || !int.TryParse(dp.Attributes["port"].Value, out port))
                                port = 8107;
                            RegisteredDistributeProcess d = new RegisteredDistributeProcess
                            {
                                ClusterName = clusterName,
                                Scheduler = dp.Attributes["scheduler"].Value,
                                NodeId = dp.Attributes["nodeId"] != null ? dp.Attributes["nodeId"].Value : String.Empty,
                                Port = port
                            };
                            // An entry with an empty scheduler is dropped and needSave is set, so
                            // the user's element is rewritten below without it. For example, DPS
                            // entries (id A, empty scheduler) and (id B, scheduler S1) load only
                            // B, and the saved element keeps only B.
                            if(String.IsNullOrEmpty(d.Scheduler))
                            {
                                needSave = true;
                                continue;
                            }
                            if (String.IsNullOrEmpty(d.ClusterName))
                            {
                                needSave = true;
                                d.ClusterName = d.Scheduler;
                            }
                            rs.Add(d);
                        }
                    }
                    p.RegisteredDPs = rs.ToArray();
                }

                // QFA
                XmlNode QFAListNode = userNode.SelectSingleNode("child::QFA");
                // Agents need a non-empty name. The port uses the same 8107 fallback as the
                // distributed-process entries.
                if (QFAListNode != null)
                {
                    XmlNodeList QFAList = QFAListNode.SelectNodes("child::QuickFieldsAgent");
                    List<RegisteredQuickFieldsAgent> rs = new List<RegisteredQuickFieldsAgent>();
                    foreach (XmlNode qfa in QFAList)
                    {
                        tempAttribute = qfa.Attributes["name"];
                        if (tempAttribute != null && !String.IsNullOrEmpty(tempAttribute.Value))
                        {
                            int port = 0;
                            if (qfa.Attributes["port"] == null || !int.TryParse(qfa.Attributes["port"].Value, out port))
                                port = 8107;
                            rs.Add(new RegisteredQuickFieldsAgent(){Name = qfa.Attributes["name"].Value,Port = port});
                        }
                    }
                    p.Registeredqfa = rs.ToArray();
                }

                // Grid column selection settings
                XmlNode GridListNode = userNode.SelectSingleNode("child::Grids");
                // Grids need a non-empty id. cols is read without a check, so each such Grid must
                // have it. Every loaded grid is marked IsDefault false.
                if (GridListNode != null)
                {
                    XmlNodeList GridList = GridListNode.SelectNodes("child::Grid");
                    List<GridSettings> rs = new List<GridSettings>();
                    foreach (XmlNode grid in GridList)
                    {
                        tempAttribute = grid.Attributes["id"];
                        if (tempAttribute != null && !String.IsNullOrEmpty(tempAttribute.Value))
                        {
                            rs.Add(new GridSettings() { Id = grid.Attributes["id"].Value, Cols = grid.Attributes["cols"].Value, IsDefault = false });
                        }
                    }
                    p.GridCustomSettings = rs.ToArray();                    
                }

                // Another request may have cached the same user in the meantime. The first cached
                // instance is kept, but this call still returns its own parsed object p.
                lock (userSettings)
                {
                    if (!userSettings.ContainsKey(userName))
                        userSettings.Add(userName, p);

                    // SaveProfile runs while userSettings is held and takes lock(xmlDoc) inside
                    // it, writing the cleaned DPS list back to the document.
                    if (needSave)
                        SaveProfile(p);
                }

                return p;
            }
            // No element exists for this user. Returning null makes GetPropertyValues fall back to
            // its defaults, and since nothing is cached, the next request queries the document
            // again.
            return null;
        }

        public void TryToUpdateProfile()
        {
            // Fills in missing nodeId attributes on the distributed-process entries of every user
            // in the document by asking each scheduler for its host name. dict keeps one answer
            // per scheduler, so repeated schedulers cost one call. Only the XML changes; profiles
            // already in the cache are not touched.
            bool needSave = false;
            lock (xmlDoc)
            {
                Dictionary<String, String> dict = new Dictionary<string, string>();
                XmlNodeList nodeDPList = xmlDoc.SelectNodes("/Registration/UserSettings/DPS/DistributeProcess");
                foreach (XmlNode nodeDP in nodeDPList)
                {
                    // An entry counts as missing when the attribute is absent or empty. This
                    // includes entries that SaveProfile wrote with an empty nodeId.
                    if (nodeDP.Attributes["nodeId"] == null || String.IsNullOrEmpty(nodeDP.Attributes["nodeId"].Value))
                    {
                        // update node id
                        string scheduler = nodeDP.Attributes["scheduler"].Value;
                        int portno = 0;
                        // Same 8107 fallback that LoadProfile uses for a missing or non-numeric
                        // port.
                        if (nodeDP.Attributes["port"] == null || !int.TryParse(nodeDP.Attributes["port"].Value, out portno))
                            portno = 8107;
                        string nodeId = String.Empty;

                        // When the scheduler cannot be reached, the exception is swallowed and
                        // nothing is cached. A later entry with the same scheduler then tries the
                        // call again.
                        if (!dict.TryGetValue(scheduler, out nodeId))
                        {
                            try
                            {
                                nodeId = DistributeProcessAdmin.GetSchedulerHostName(scheduler, portno);
                                dict.Add(scheduler, nodeId);
                            }
                            catch
                            {
                                // fail silenty if it is not reachable
                            }
                        }

                        // XmlAttributeCollection.Append replaces an existing attribute of the same
                        // name, so an empty nodeId is overwritten rather than duplicated. The
                        // attribute is appended even when the lookup failed.
                        var attr = xmlDoc.CreateAttribute("nodeId");
                        attr.Value = nodeId;
                        nodeDP.Attributes.Append(attr);

                        needSave = true;
                    }
                }

                // The file is written once, after all entries are processed, and only when at
                // least one entry was changed.
                if (needSave)
                    xmlDoc.Save(configPath);
            }
        }

        private void SaveProfile(LfProfileProperty profile)
        {
            // Rebuilds the user's element from the profile rather than patching it. Every
            // UserSettings element with this UserName is removed, so duplicates collapse to one,
            // and a new element built from all profile fields is appended.
            lock (xmlDoc)
            {
                XmlNode usersnode = xmlDoc.SelectSingleNode("/Registration");
                XmlNodeList nodeList = xmlDoc.SelectNodes("/Registration/UserSettings[@UserName = " + XPathLiteral(profile.UserName) + "]");
                foreach (XmlNode node in nodeList)
                {
                    usersnode.RemoveChild(node);
                }

                // Attribute and element names here must match the ones LoadProfile reads. UserName
                // is written as the profile holds it, which is the lower-cased key the callers
                // use.
                XmlElement userNode = xmlDoc.CreateElement("UserSettings");
                userNode.SetAttribute("UserName", profile.UserName);
                userNode.SetAttribute("ShowNote", profile.ShowNote);
                userNode.SetAttribute("ShowEmailNotification", profile.ShowEmailNotification);
                userNode.SetAttribute("TimeZone", profile.TimeZone);
                userNode.SetAttribute("UseHijri", profile.UseHijri);
                // bool.ToString() gives True or False, which Boolean.Parse in LoadProfile reads
                // back.
                userNode.SetAttribute("HelpLocal", profile.HelpLocal.ToString());
                userNode.SetAttribute("NeedSystemCheck", profile.NeedSystemCheck);
                userNode.SetAttribute("AutoLoginChecked", profile.AutoLoginChecked);
                // Written as the integer value so LoadProfile can int.Parse it and cast it back to
                // TType.
                userNode.SetAttribute("ToolbarType", ((int)profile.ToolbarType).ToString());
                userNode.SetAttribute("HelpLocation", profile.HelpLocation.ToString());
                userNode.SetAttribute("Language", profile.Language);

                // LastLicensedTo is always written, so after a save LoadProfile always finds it.
                XmlElement licensedToNode = xmlDoc.CreateElement("LastLicensedTo");
                licensedToNode.SetAttribute("User", profile.LastLicensedToUser);
                licensedToNode.SetAttribute("Company", profile.LastLicensedToCompany);
                licensedToNode.SetAttribute("Server", profile.LastLicensedToServer);
                userNode.AppendChild(licensedToNode);

                // Skipped when both lists are empty, leaving LoadProfile to use the profile
                // defaults on the next load.
                if (profile.Columns != "" || profile.HiddenColumns != "")
                {
                    XmlElement columnNode = xmlDoc.CreateElement("CustomizeColumns");
                    columnNode.SetAttribute("shown", profile.Columns);
                    columnNode.SetAttribute("hidden", profile.HiddenColumns);
                    userNode.AppendChild(columnNode);
                }

                // additional servers list
                XmlElement additionServerListNode = xmlDoc.CreateElement("AdditionServerList");
                additionServerListNode.SetAttribute("additions", profile.AdditionServerList);
                userNode.AppendChild(additionServerListNode);

                XmlElement serverListNode = xmlDoc.CreateElement("Servers");
                // Each list of the profile is iterated directly, so every one must be non-null
                // when a profile is saved. An empty list still writes its empty container element.
                foreach (RegisteredServer server in profile.RegisteredServers)
                {
                    XmlElement servernode = xmlDoc.CreateElement("Server");
                    servernode.SetAttribute("name", server.ServerName);
                    servernode.SetAttribute("ssl", server.UseSSL ? "1" : "0");
                    servernode.SetAttribute("filtercol", server.ColumnFilter ?? "");

                    // A zero port is left out because LoadProfile reads a missing port as 0, so
                    // the round trip gives back the same value.
                    if (server.Port != 0)
                        servernode.SetAttribute("port", server.Port.ToString());
                        
                    // PType.NOSET is left out for the same reason: LoadProfile reads a missing
                    // PromptWinPwd as None.
                    if (server.PromptWinPwd != WebAdminShared.DataObjects.PType.NOSET)
                        servernode.SetAttribute("PromptWinPwd", server.PromptWinPwd.ToString());

                    serverListNode.AppendChild(servernode);
                }
                userNode.AppendChild(serverListNode);

                XmlElement repoListNode = xmlDoc.CreateElement("Repositories");
                foreach (RegisteredRepository repo in profile.RegisteredRepositories)
                {
                    XmlElement reponode = xmlDoc.CreateElement("Repository");
                    reponode.SetAttribute("server", repo.ServerName);
                    reponode.SetAttribute("repo", repo.RepositoryName);
                    // authtype is stored as the enum's integer, matching the int.TryParse and cast
                    // in LoadProfile.
                    reponode.SetAttribute("authtype", ((int)repo.AuthType).ToString());
                    reponode.SetAttribute("autologin", repo.AutoLogin ? "1" : "0");
                    repoListNode.AppendChild(reponode);
                }
                userNode.AppendChild(repoListNode);

                XmlElement dpListNode = xmlDoc.CreateElement("DPS");
                foreach (RegisteredDistributeProcess dp in profile.RegisteredDPs)
                {
                    XmlElement dpnode = xmlDoc.CreateElement("DistributeProcess");
                    dpnode.SetAttribute("id", dp.ClusterName);
                    dpnode.SetAttribute("scheduler", dp.Scheduler);
                    dpnode.SetAttribute("nodeId", dp.NodeId ?? String.Empty); // empty string is for backward compatibility
                    // The port is always written, so LoadProfile's 8107 fallback applies only to
                    // entries that lack a valid port.
                    dpnode.SetAttribute("port", dp.Port.ToString());
                    dpListNode.AppendChild(dpnode);
                }
                userNode.AppendChild(dpListNode);

                // QFA
                XmlElement qfaListNode = xmlDoc.CreateElement("QFA");
                // Agents are stored with name and port only, which is all LoadProfile reads.
                foreach (RegisteredQuickFieldsAgent qfa in profile.Registeredqfa)
                {
                    XmlElement dpnode = xmlDoc.CreateElement("QuickFieldsAgent");
                    dpnode.SetAttribute("name", qfa.Name);
                    dpnode.SetAttribute("port", qfa.Port.ToString());
                    qfaListNode.AppendChild(dpnode);
                }
                userNode.AppendChild(qfaListNode);

                // Grid settings
                XmlElement gridListNode = xmlDoc.CreateElement("Grids");
                // Only Id and Cols are stored. IsDefault is not, and LoadProfile sets it false on
                // every loaded grid.
                foreach (GridSettings gs in profile.GridCustomSettings)
                {
                    XmlElement gridnode = xmlDoc.CreateElement("Grid");
                    gridnode.SetAttribute("id", gs.Id);
                    gridnode.SetAttribute("cols", gs.Cols);
                    gridListNode.AppendChild(gridnode);
                }
                userNode.AppendChild(gridListNode);
                
                // Appending at the end means a user's element moves to the last position under
                // Registration each time it is saved.
                usersnode.AppendChild(userNode);
                // The whole document is written back on every save, including other users' nodes,
                // unless it is the empty stand-in for a file that could not be loaded.
                if (!loadFailed)
                    xmlDoc.Save(configPath);
            }
        }

        /// <summary>
        /// Get Properties from file
        /// </summary>
        /// <param name="context"></param>
        /// <param name="collection"></param>
        /// <returns></returns>
        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            // Windows authentication is required to register servers
            WebAdmin.WindowsAuthentication.NeedWindowsAuthentication();

            // The context must carry UserName as a string. Lower-casing makes user names
            // case-insensitive for the cache.
            string userName = ((string)context["UserName"]).ToLowerInvariant();

            SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();

            // Checks the cache first under the lock. On a miss, LoadProfile is called outside the
            // lock and adds the profile itself.
            LfProfileProperty profile = null;
            lock (userSettings)
                userSettings.TryGetValue(userName, out profile);
            if (profile == null)
                profile = LoadProfile(userName);

            // A null profile means the user has no element in the file; every setting below then
            // gets a fixed default instead.
            if(profile != null)
                profile.NoteActivity();

            // Each requested property is matched by name. Names not listed are still added, with
            // no PropertyValue assigned here.
            foreach (SettingsProperty setting in collection)
            {
                SettingsPropertyValue value = new SettingsPropertyValue(setting);

                switch (setting.Name)
                {
                    case "HiddenColumns":
                        value.PropertyValue = (profile != null) ? profile.HiddenColumns : DEFAULT_HIDDEN_COLUMNS;
                        break;
                    case "Columns":
                        value.PropertyValue = (profile != null) ? profile.Columns : "";
                        break;
                    case "RegisteredServers":
                        value.PropertyValue = (profile != null) ? profile.RegisteredServers : new RegisteredServer[] { };
                        break;
                    case "RegisteredRepositories":
                        value.PropertyValue = (profile != null) ? profile.RegisteredRepositories : new RegisteredRepository[] { };
                        break;
                    case "ShowNote":
                        value.PropertyValue = (profile != null) ? profile.ShowNote : "1";
                        break;
                    case "ShowEmailNotification":
                        value.PropertyValue = (profile != null) ? profile.ShowEmailNotification : "1";
                        break;
                    case "TimeZone":
                        value.PropertyValue = (profile != null) ? profile.TimeZone : "";
                        break;
                    case "UseHijri":
                        value.PropertyValue = (profile != null) ? profile.UseHijri : "0";
                        break;
                    case "HelpLocal":
                        value.PropertyValue = (profile != null) ? profile.HelpLocal : false;
                        break;
                    case "NeedSystemCheck":
                        value.PropertyValue = (profile != null) ? profile.NeedSystemCheck : "false";
                        break;
                    case "AutoLoginChecked":
                        value.PropertyValue = (profile != null) ? profile.AutoLoginChecked : "false";
                        break;
                    case "Language":
                        value.PropertyValue = (profile != null) ? profile.Language : "";
                        break;
                    case "ToolbarType":
                        // The default is TEXT and IMAGE combined as flags.
                        value.PropertyValue = (profile != null) ? profile.ToolbarType : TType.TEXT | TType.IMAGE;
                        break;
                    case "HelpLocation":
                        value.PropertyValue = (profile != null) ? profile.HelpLocation : 0;
                        break;
                    case "AdditionServerList":
                        value.PropertyValue = (profile != null) ? profile.AdditionServerList : "";
                        break;
                    case "LastLicensedTo":
                        // LastLicensedTo is handed out as a new LicenseData built from three
                        // separate profile fields; SetPropertyValues splits it back the same way.
                        value.PropertyValue = (profile != null) ? new LicenseData(profile.LastLicensedToUser, profile.LastLicensedToCompany, profile.LastLicensedToServer) : new LicenseData();
                        break;
                    case "RegisteredDPs":
                        value.PropertyValue = (profile != null) ? profile.RegisteredDPs : new RegisteredDistributeProcess[] { };
                        break;
                    case "Registeredqfa":
                        value.PropertyValue = (profile != null) ? profile.Registeredqfa : new RegisteredQuickFieldsAgent[] { };
                        break;
                    case "GridCustomSettings":
                        value.PropertyValue = (profile != null) ? profile.GridCustomSettings : new GridSettings[] { };
                        break;
                }
                // Assigning PropertyValue marks the value dirty. Clearing the flag means
                // SetPropertyValues skips a value unless the caller changes it afterwards.
                value.IsDirty = false;
                values.Add(value);
            }

            // Pruning runs on every read, after the values are built.
            DeleteInactiveProfileFromMemory();

            return values;
        }

        /// <summary>
        /// Save settings
        /// </summary>
        /// <param name="context"></param>
        /// <param name="collection"></param>
        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            // Windows authentication is required to register servers
            WebAdmin.WindowsAuthentication.NeedWindowsAuthentication();

            // Both context entries must be present. IsAuthenticated is unboxed to bool and throws
            // if it is absent.
            string userName = ((string)context["UserName"]).ToLowerInvariant();
            bool isAuthenticated = (bool)context["IsAuthenticated"];

            LfProfileProperty profile;
            lock (userSettings)
            {
                // A user who is not cached gets a fresh profile from defaults, not one loaded from
                // the file. The profile receives !isAuthenticated as its second argument, and
                // IsAnonymous decides below whether it is written.
                if (!userSettings.ContainsKey(userName))
                    userSettings.Add(userName, new LfProfileProperty(userName, !isAuthenticated, DateTime.Now, DateTime.Now, 0));
                profile = userSettings[userName];
            }

            profile.NoteUpdated();

            bool needsave = false;

            foreach (SettingsPropertyValue value in collection)
            {
                // Only values marked dirty are copied. Any dirty value, even one with an unlisted
                // name, causes the profile to be saved.
                if (value.IsDirty)
                {
                    switch (value.Name)
                    {
                        case "HiddenColumns":
                            profile.HiddenColumns = (string)value.PropertyValue;
                            break;
                        case "Columns":
                            profile.Columns = (string)value.PropertyValue;
                            break;
                        case "RegisteredServers":
                            // Array Equals compares references, so this skip happens only when the
                            // exact array the profile already holds is handed back. A new array
                            // with the same servers still counts as a change.
                            if (profile.RegisteredServers.Equals((RegisteredServer[])value.PropertyValue))
                            {
                                value.IsDirty = false;
                                continue;
                            }
                            profile.RegisteredServers = (RegisteredServer[])value.PropertyValue;
                            break;
                        case "RegisteredRepositories":
                            if (profile.RegisteredRepositories.Equals((RegisteredRepository[])value.PropertyValue))
                            {
                                value.IsDirty = false;
                                continue;
                            }
                            profile.RegisteredRepositories = (RegisteredRepository[])value.PropertyValue;
                            break;
                        case "ShowNote":
                            profile.ShowNote = (string)value.PropertyValue;
                            break;
                        case "ShowEmailNotification":
                            profile.ShowEmailNotification = (string)value.PropertyValue;
                            break;
                        case "TimeZone":
                            profile.TimeZone = (string)value.PropertyValue;
                            break;
                        case "UseHijri":
                            profile.UseHijri = (string)value.PropertyValue;
                            break;
                        case "HelpLocal":
                            profile.HelpLocal = (bool)value.PropertyValue;
                            break;
                        case "NeedSystemCheck":
                            profile.NeedSystemCheck = (string)value.PropertyValue;
                            break;
                        case "AutoLoginChecked":
                            profile.AutoLoginChecked = (string)value.PropertyValue;
                            break;
                        case "Language":
                            profile.Language = (string)value.PropertyValue;
                            break;
                        case "ToolbarType":
                            profile.ToolbarType = (TType)value.PropertyValue;
                            break;
                        case "HelpLocation":
                            profile.HelpLocation = (int)value.PropertyValue;
                            break;
                        case "AdditionServerList":
                            profile.AdditionServerList = (string)value.PropertyValue;
                            break;
                        case "LastLicensedTo":
                            // The three license fields are copied from one LicenseData, mirroring
                            // how GetPropertyValues builds it.
                            profile.LastLicensedToUser = ((LicenseData)value.PropertyValue).User;
                            profile.LastLicensedToCompany = ((LicenseData)value.PropertyValue).Company;
                            profile.LastLicensedToServer = ((LicenseData)value.PropertyValue).Server;
                            break;
                        case "RegisteredDPs":
                            profile.RegisteredDPs = (RegisteredDistributeProcess[])value.PropertyValue;
                            break;
                        case "Registeredqfa":
                            profile.Registeredqfa = (RegisteredQuickFieldsAgent[])value.PropertyValue;
                            break;
                        case "GridCustomSettings":
                            profile.GridCustomSettings = (GridSettings[])value.PropertyValue;
                            break;
                        default:
                            break;
                    }
                    needsave = true;
                }
            }
            if(needsave)
            {
                // Runs after every saved change, not only server changes, and drops repositories
                // whose server is no longer registered.
                RegisteredRepository[] repos = profile.RegisteredRepositories;

                // Clean up repo list
                RegisteredServer[] registeredServers = profile.RegisteredServers;
                if (repos != null)
                {
                    // With no registered servers, every repository is removed.
                    if(registeredServers == null)
                        profile.RegisteredRepositories = new RegisteredRepository[] { };
                    else
                    {
                        var repoList = repos.ToList();
                        var serverList = registeredServers.Select(rule => rule.ServerName).ToList();

                        // Walks backwards so RemoveAt does not shift entries still to be checked.
                        // Server names compare without case: with server SrvA and repositories
                        // (srva, R1) and (SrvB, R2), only (srva, R1) is kept.
                        for (int i = repoList.Count - 1; i >= 0; i--)
                        {
                            var currentRepo = repoList[i];
                            bool exists = serverList.Contains(currentRepo.ServerName, StringComparer.InvariantCultureIgnoreCase);
                            if (!exists)
                            {
                                repoList.RemoveAt(i);
                            }
                        }

                        // Distinct removes repeats by RegisteredRepository's own equality and
                        // keeps first occurrences in order.
                        profile.RegisteredRepositories = repoList.Distinct().ToArray();
                    }
                }

                // Anonymous profiles stay in memory only and are not written to the file.
                if (!profile.IsAnonymous)
                    SaveProfile(profile);
            }
        }

        private void DeleteInactiveProfileFromMemory()
        {
            // The count is read before the lock is taken. Nothing is pruned until the cache holds
            // more than 100 profiles; then all idle ones go, which can leave more than 100 if most
            // are active.
            if (userSettings.Count > MAX_USERS_IN_MEMORY)
            {
                List<String> deletedUsers = new List<String>();
                lock (userSettings)
                {
                    // Keys are collected first and removed after the loop, because a Dictionary
                    // cannot be changed while it is being enumerated.
                    foreach (KeyValuePair<String, LfProfileProperty> user in userSettings)
                    {
                        // Null entries are dropped as well. For the idle test: with now 10:45 and
                        // LastActivityDate 10:15, the difference is exactly 30 minutes, CompareTo
                        // returns 0 and the profile is removed; with 10:16 it stays.
                        if (user.Value == null)
                            deletedUsers.Add(user.Key);
                        else if (DateTime.Now.Subtract(user.Value.LastActivityDate).CompareTo(InactiveTimeSpan) >= 0)
                            deletedUsers.Add(user.Key);
                    }

                    foreach (String deletedUser in deletedUsers)
                    {
                        userSettings.Remove(deletedUser);
                    }
                }
            }
        }
    }
}
