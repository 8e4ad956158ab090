/*
 * Reads and writes the user-profile settings held by the XmlFileProfile that
 * XmlFileProfile.GetProfile() returns on each access. Simple settings pass straight through to
 * that profile. The server, repository, distributed-process, QuickFields agent and grid lists
 * follow one pattern: copy the array into a List, edit it, write it back through the array
 * property setter, then call profile.Save(). The setters by themselves never call Save.
 * RegisteredServer and RegisteredRepository compare case-insensitively by name, and Distinct and
 * IndexOf rely on that to collapse or find matching entries.
 */
namespace WebAdmin
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using RepAccessInterface;
    using WebAdminResources;
    using WebAdminShared.DataObjects;

    public class ProfileHelper
    {
        /// <summary>
        /// Separator for column lists kept as one string, such as "A,B,C". Every split uses
        /// RemoveEmptyEntries, so ",A,,B" yields just A and B.
        /// </summary>
        private const string SPLITTER = ",";

        /// <summary>
        /// Static, so it is shared by every ProfileHelper instance. Only the distributed-process
        /// register and unregister paths take it; the other lists are edited without locking.
        /// </summary>
        private static object dpsListLock = new object();

        /// <summary>
        /// Calls GetProfile on every access, so no profile reference is held between calls.
        /// </summary>
        private XmlFileProfile profile
        {
            get { return XmlFileProfile.GetProfile(); }
        }

        #region old.

        public string Columns
        {
            get
            {
                return this.profile.Columns;
            }

            // Adds the given columns to the visible list and takes them out of the hidden list; it
            // never removes a visible column. All three arrays are read before either write.
            // Example: Columns "A,B", HiddenColumns "C,D", value "D,E" gives Columns "D,E,A,B"
            // (Union puts the new names first and drops repeats) and HiddenColumns "C".
            set
            {
                var cols = this.Columns == null
                               ? new string[] { }
                               : this.Columns.Split(
                                   new string[] { SPLITTER }, StringSplitOptions.RemoveEmptyEntries);

                var newCols = value == null
                                  ? new string[] { }
                                  : value.Split(
                                      new string[] { SPLITTER }, StringSplitOptions.RemoveEmptyEntries);
                var hiddens = this.HiddenColumns == null
                                  ? new string[] { }
                                  : this.HiddenColumns.Split(
                                      new string[] { SPLITTER },
                                      StringSplitOptions.RemoveEmptyEntries);

                this.profile.Columns = string.Join(
                    SPLITTER,
                    newCols.Union(cols).ToArray());
                this.profile.HiddenColumns = string.Join(
                    SPLITTER,
                    hiddens.Except(newCols).ToArray());
            }
        }

        public string HiddenColumns
        {
            get
            {
                return this.profile.HiddenColumns;
            }

            // Mirror of the Columns setter: it moves the given columns from the visible list to
            // the hidden list. Example: Columns "A,B,C", HiddenColumns "D", value "B" gives
            // Columns "A,C" and HiddenColumns "D,B". The comparison is case-sensitive, so "b"
            // would not remove "B".
            set
            {
                var cols = this.Columns == null
                               ? new string[] { }
                               : this.Columns.Split(
                                   new string[] { SPLITTER }, StringSplitOptions.RemoveEmptyEntries);

                var newCols = value == null
                                  ? new string[] { }
                                  : value.Split(
                                      new string[] { SPLITTER }, StringSplitOptions.RemoveEmptyEntries);
                var hiddens = this.HiddenColumns == null
                                  ? new string[] { }
                                  : this.HiddenColumns.Split(
                                      new string[] { SPLITTER },
                                      StringSplitOptions.RemoveEmptyEntries);

                this.profile.Columns = string.Join(
                    SPLITTER,
                    cols.Except(newCols).ToArray());
                this.profile.HiddenColumns = string.Join(
                    SPLITTER,
                    hiddens.Union(newCols).ToArray());
            }
        }

        #endregion

        public string AdditionServerList
        {
            get { return this.profile.AdditionServerList; }
            set { this.profile.AdditionServerList = value; }
        }

        /// <summary>
        /// Replaces a null stored array with an empty one so callers can enumerate without a null
        /// check. The setter stores the array without saving.
        /// </summary>
        public RegisteredServer[] ServerList
        {
            get
            {
                RegisteredServer[] list = this.profile.RegisteredServers;
                if (list == null)
                {
                    list = new RegisteredServer[] { };
                }

                return list;
            }

            set { this.profile.RegisteredServers = value; }
        }

        /// <summary>
        /// Same null-to-empty pattern as ServerList; setting does not save.
        /// </summary>
        public RegisteredRepository[] Repositories
        {
            get
            {
                RegisteredRepository[] list = this.profile.RegisteredRepositories;
                if (list == null)
                {
                    list = new RegisteredRepository[] { };
                }

                return list;
            }

            set { this.profile.RegisteredRepositories = value; }
        }

        /// <summary>
        /// Same null-to-empty pattern as ServerList; setting does not save.
        /// </summary>
        public RegisteredDistributeProcess[] DistributeProcessList
        {
            get
            {
                RegisteredDistributeProcess[] list = this.profile.RegisteredDPs;
                if (list == null)
                {
                    list = new RegisteredDistributeProcess[] { };
                }

                return list;
            }

            set { this.profile.RegisteredDPs = value; }
        }

        
              /// <summary>
              /// Same null-to-empty pattern as ServerList; setting does not save.
              /// </summary>
              public RegisteredQuickFieldsAgent[] QuickFieldsAgentList
        {
            get
            {
                RegisteredQuickFieldsAgent[] list = this.profile.Registeredqfa;
                if (list == null)
                {
                    list = new RegisteredQuickFieldsAgent[] { };
                }

                return list;
            }

            set { this.profile.Registeredqfa = value; }
        }


        /// <summary>
        /// Same null-to-empty pattern as ServerList; setting does not save.
        /// </summary>
        public GridSettings[] GridCustomSettings
        {
            get
            {
                GridSettings[] list = this.profile.GridCustomSettings;
                if (list == null)
                {
                    list = new GridSettings[] { };
                }

                return list;
            }

            set { this.profile.GridCustomSettings = value; }
        }

        /// <summary>
        /// Stored as the string "1" or "0". Any other stored value, including null, reads as false.
        /// </summary>
        public bool IsShowNote
        {
            get { return this.profile.ShowNote == "1"; }
            set { this.profile.ShowNote = value ? "1" : "0"; }
        }

        /// <summary>
        /// Same "1"/"0" encoding as IsShowNote.
        /// </summary>
        public bool IsShowEmailNotification
        {
            get { return this.profile.ShowEmailNotification == "1"; }
            set { this.profile.ShowEmailNotification = value ? "1" : "0"; }
        }

        public string TimeZone
        {
            get { return this.profile.TimeZone; }
            set { this.profile.TimeZone = value; }
        }

        public string UseHijri
        {
            get { return this.profile.UseHijri; }
            set { this.profile.UseHijri = value; }
        }

        /// <summary>
        /// Written as "True" or "False" by bool.ToString. On reading, bool.Parse throws on null or
        /// on any text other than true or false, ignoring case.
        /// </summary>
        public bool NeedSystemCheck
        {
            get { return bool.Parse(this.profile.NeedSystemCheck); }
            set { this.profile.NeedSystemCheck = value.ToString(); }
        }

        /// <summary>
        /// Same string encoding and bool.Parse behaviour as NeedSystemCheck.
        /// </summary>
        public bool AutoLoginChecked
        {
            get { return bool.Parse(this.profile.AutoLoginChecked); }
            set { this.profile.AutoLoginChecked = value.ToString(); }
        }

        public bool IsHelpLocal
        {
            get { return this.profile.HelpLocal; }
            set { this.profile.HelpLocal = value; }
        }

        public string Language
        {
            get { return this.profile.Language; }
            set { this.profile.Language = value; }
        }

        /// <summary>
        /// A stored 0 is read as TEXT | IMAGE. Any other integer is cast straight to TType.
        /// </summary>
        public TType ToolbarType
        {
            get
            {
                return this.profile.ToolbarType == 0
                           ? TType.TEXT | TType.IMAGE
                           : (TType)this.profile.ToolbarType;
            }

            set { this.profile.ToolbarType = (int)value; }
        }

        public int HelpLocation
        {
            get { return this.profile.HelpLocation; }
            set { this.profile.HelpLocation = value; }
        }

        /// <summary>
        /// Replaces null or empty User, Company and Server with string.Empty before returning, so
        /// callers can use the fields without null checks.
        /// </summary>
        public LicenseData LastLicensedTo
        {
            get
            {
                LicenseData data = this.profile.LastLicensedTo;

                if (string.IsNullOrEmpty(data.User))
                {
                    data.User = string.Empty;
                }

                if (string.IsNullOrEmpty(data.Company))
                {
                    data.Company = string.Empty;
                }

                if (string.IsNullOrEmpty(data.Server))
                {
                    data.Server = string.Empty;
                }

                return data;
            }

            set { this.profile.LastLicensedTo = value; }
        }

        /// <summary>
        /// Copies ServerList into a new List so callers can add or remove entries and write the
        /// result back through the ServerList setter. The list is new, but the RegisteredServer
        /// objects in it are the same references.
        /// </summary>
        private List<RegisteredServer> getlistServer(string serverName)
        {
            var re = this.ServerList;
            return re == null ? new List<RegisteredServer>() : re.ToList();
        }

        #region.. filter columns handlers.

        /// <summary>
        /// Get filter based on license.
        /// </summary>
        /// <param name="curfeatures">LicF</param>
        /// <returns>List of filters</returns>
        public List<string> LicenseFeaturesToFilter(LicF curfeatures)
        {
            // Collects names of features to exclude, then maps each one to column filter names
            // through RetrieveFeatureFilters. When curfeatures.W is 0 the result is
            // ["TagWatermark"]; otherwise it is empty.
            List<string> license = new List<string>();
            List<string> exclussions = new List<string>();
            if (curfeatures.W == 0)
            {
                exclussions.Add(FEATURE.FEATURE_WATERMARK);
            }

            foreach (string exclude in exclussions)
            {
                license.AddRange(this.RetrieveFeatureFilters(exclude));
            }

            return license;
        }

        /// <summary>
        /// Replace column as save as in xml.
        /// </summary>
        /// <param name="serverName">
        /// Server name
        /// </param>
        public void RefreshColumnFilter(string serverName)
        {
            // Recomputes ColumnFilter for the first entry whose ServerName matches exactly
            // (case-sensitive ==) and writes the list back. It does not save, so the caller must
            // call Save to persist the change.
            var list = this.getlistServer(serverName);
            foreach (var rule in list)
            {
                if (rule.ServerName == serverName)
                {
                    rule.ColumnFilter = this.GetColumnFeatures(rule.ServerName);
                    break;
                }
            }

            this.ServerList = list.ToArray();
        }

        /// <summary>
        /// Returns string.Empty for a null or empty name without building a ServerHandler.
        /// Otherwise it joins the jColumnManager filter with the license exclusions. Example:
        /// column filter ["X"] plus a license exclusion ["TagWatermark"] gives "X,TagWatermark".
        /// </summary>
        public string GetColumnFeatures(string serverName)
        {
            if (string.IsNullOrEmpty(serverName))
            {
                return string.Empty;
            }

            var ss = new ServerHandler(serverName);
            var server = this.getlistServer(ss.ServerName);

            var re = jColumnManager.GetColumnFilter(ss).ToList();
            re.AddRange(this.LicenseFeaturesToFilter(ss.GetServerFeatures()));

            return string.Join(SPLITTER, re.ToArray());
        }

        /// <summary>
        /// Get Retrieve filter based on feature.
        /// </summary>
        /// <param name="ServerFeature">
        /// Server features
        /// </param>
        /// <returns>
        /// List of filters
        /// </returns>
        public List<string> RetrieveFeatureFilters(string ServerFeature)
        {
            // Maps a feature name to the grid columns that hide it. Only FEATURE_WATERMARK is
            // recognised; any other name returns null.
            if (FEATURE.FEATURE_WATERMARK == ServerFeature)
            {
                return new List<string>(new string[] { "TagWatermark" });
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Finds a server case-insensitively by name. If none is found it returns a new entry with
        /// UseSSL false; that entry is not added to ServerList or saved.
        /// </summary>
        public RegisteredServer GetServer(string serverName)
        {
            var servers = this.ServerList;
            RegisteredServer re = null;

            if (servers != null)
            {
                re = servers.FirstOrDefault(rule => string.Equals(rule.ServerName, serverName, StringComparison.InvariantCultureIgnoreCase));
            }

            if (re == null)
            {
                RepAccessInterface.ServerHandler server = new RepAccessInterface.ServerHandler(serverName);
                re = new RegisteredServer() { ServerName = serverName, UseSSL = false };
            }

            return re;
        }

        /// <summary>
        /// Silently ignores a null handler or an empty name. The column filter is computed once, at
        /// registration time. The new entry is appended last, and Distinct keeps the first of equal
        /// names, so re-registering an existing server keeps its stored UseSSL and ColumnFilter.
        /// </summary>
        public void RegisterServer(ServerHandler serverHandler, bool useSSL)
        {
            if (serverHandler == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(serverHandler.ServerName))
            {
                return;
            }

            var list = this.getlistServer(serverHandler.ServerName);
            list.Add(
                new RegisteredServer()
                {
                    ServerName = serverHandler.ServerName, ColumnFilter = this.GetColumnFeatures(serverHandler.ServerName), UseSSL = useSSL
                });
            this.ServerList = list.Distinct().ToArray();
            this.profile.Save();
        }

        /// <summary>
        /// serverId may be either the IdnMapping ASCII Id or the plain ServerName; both are
        /// compared case-insensitively, and every match is removed before saving.
        /// </summary>
        public void UnregisterServer(string serverId)
        {
            var list = this.ServerList;
            if (list == null)
            {
                return;
            }

            var newList = list.ToList();
            newList.RemoveAll(rule => new[] { rule.Id, rule.ServerName }.Any(item => string.Equals(item, serverId, StringComparison.InvariantCultureIgnoreCase)));
            this.ServerList = newList.Distinct().ToArray();
            this.profile.Save();
        }

        #region.. DPS Registration.

        /// <summary>
        /// Throws WebAdminException if the scheduler already appears as a NodeId, or if the cluster
        /// name is already in use. The scheduler check runs first, so its message wins when both
        /// collide. An entry with an empty NodeId has it filled in place from the scheduler host
        /// lookup before comparing, which changes the objects in the passed array.
        /// </summary>
        private void CheckDPSRegistable(RegisteredDistributeProcess[] list, string clusterName, string scheduler)
        {
            if (list.Any(d =>
            {
                if (string.IsNullOrEmpty(d.NodeId))
                    d.NodeId = DistributeProcessInterface.DistributeProcessAdmin.GetSchedulerHostName(d.Scheduler, d.Port);
                return string.Equals(d.NodeId, scheduler, StringComparison.InvariantCultureIgnoreCase);
            }))
            {
                throw new WebAdminException(string.Format(WebAdminResources.Properties.Resources.STR_SCHEDULER_EXISTS, scheduler));
            }

            if (list.Any(d => string.Equals(d.ClusterName, clusterName, StringComparison.InvariantCultureIgnoreCase)))
            {
                throw new WebAdminException(string.Format(WebAdminResources.Properties.Resources.DPS_CLUSTER_NAME_USED, clusterName));
            }
        }

        /// <summary>
        /// The first check fails fast without locking. The second check, inside the lock, catches a
        /// registration made by another thread between the two checks. A null or empty scheduler
        /// passes both checks but adds nothing. NodeId starts out equal to the scheduler name, and
        /// a null port becomes DEFAULTPORT.
        /// </summary>
        public void RegisterDistributeProcess(string clusterName, string scheduler, int? port)
        {
            CheckDPSRegistable(this.DistributeProcessList, clusterName, scheduler);
            lock (dpsListLock)
            {
                CheckDPSRegistable(this.DistributeProcessList, clusterName, scheduler);
                if (!string.IsNullOrEmpty(scheduler))
                {
                    var list = this.DistributeProcessList.ToList();
                    list.Add(
                        new RegisteredDistributeProcess()
                        {
                            ClusterName = clusterName,
                            NodeId = scheduler,
                            Scheduler = scheduler,
                            Port = port ?? RegisteredDistributeProcess.DEFAULTPORT
                        });
               
                    this.DistributeProcessList = list.ToArray();
                    this.profile.Save();
                }
            }
        }

        /// <summary>
        /// Removes every entry whose Id (the IdnMapping form of Scheduler) or ClusterName matches
        /// dpsId case-insensitively, then saves. All of this happens under the same lock as
        /// registration.
        /// </summary>
        public void UnregisterDistributeProcess(string dpsId)
        {
            if (this.DistributeProcessList == null)
            {
                return;
            }

            lock (dpsListLock)
            {
                var list = this.DistributeProcessList.ToList();
                list.RemoveAll(
                    rule =>
                    new[] { rule.Id, rule.ClusterName }.Any(
                        item => string.Equals(item, dpsId, StringComparison.InvariantCultureIgnoreCase)));
                this.DistributeProcessList = list.ToArray();
                this.profile.Save();
            }
        }

        /// <summary>
        /// Matches by Id or ClusterName like UnregisterDistributeProcess. Returns null for an empty
        /// id or when nothing matches; unlike GetServer, it does not make a placeholder.
        /// </summary>
        public RegisteredDistributeProcess GetDistributeProcess(string schedulerId)
        {
            if (string.IsNullOrEmpty(schedulerId))
            {
                return null;
            }

            var items = this.DistributeProcessList;
            RegisteredDistributeProcess re = null;
            if (items != null)
            {
                re = items.FirstOrDefault(
                    rule =>
                    new[] { rule.Id, rule.ClusterName }.Any(
                        item => string.Equals(item, schedulerId, StringComparison.InvariantCultureIgnoreCase)));
            }

            return re;
        }

        /// <summary>
        /// Changes the matched entry in place and calls Save without reassigning
        /// DistributeProcessList. When nothing matches, nothing is saved.
        /// </summary>
        public void ChangeDistributeProcessPort(string schedulerId, int port)
        {
            var items = this.DistributeProcessList;
            if (items != null)
            {
                var item =
                    items.FirstOrDefault(
                        rule =>
                        new[] { rule.Id, rule.ClusterName }.Any(
                            id =>
                            string.Equals(
                                id, schedulerId, StringComparison.InvariantCultureIgnoreCase)));

                if (item != null)
                {
                    item.Port = port;
                    this.profile.Save();
                }

               
            }
        }

        #endregion

        #region QFA Server Registration.

        /// <summary>
        /// Names are unique case-insensitively. A duplicate throws WebAdminException; otherwise the
        /// agent is added, saved and true is returned, so false is never returned.
        /// RegisteredQuickFieldsAgent keeps reference equality, so the Exists check, not Distinct,
        /// is what prevents duplicate names.
        /// </summary>
        public bool RegisterQuickFieldsAgent(string qfa, int port)
        {
            var list = this.QuickFieldsAgentList.ToList();

            var exist = list.Exists(d => string.Equals(d.Name, qfa, StringComparison.InvariantCultureIgnoreCase));

            if (!exist)
            {
                list.Add(new RegisteredQuickFieldsAgent() { Name = qfa, Port = port });
                this.QuickFieldsAgentList = list.Distinct().ToArray();
                this.profile.Save();
                return true;
            }
            throw new WebAdminException(string.Format(WebAdminResources.Properties.Resources.QFA_SERVER_ALREADY_REGISTERED, qfa));
        }

        /// <summary>
        /// Removes every entry whose Id or Name matches qfaId case-insensitively, then saves.
        /// </summary>
        public void UnregisterQuickFieldsAgent(string qfaId)
        {
            if (this.QuickFieldsAgentList == null)
            {
                return;
            }

            var list = this.QuickFieldsAgentList.ToList();
            list.RemoveAll(rule => new[] { rule.Id, rule.Name }.Any(item => string.Equals(item, qfaId, StringComparison.InvariantCultureIgnoreCase)));
            this.QuickFieldsAgentList = list.Distinct().ToArray();
            this.profile.Save();
        }

        /// <summary>
        /// Always returns a new QFAServer. An unknown name gives Name "" and Port 0, which is how a
        /// caller can tell that nothing matched.
        /// </summary>
        public QFAServer GetQuickFieldsAgent(string qfa)
        {
            var re = this.QuickFieldsAgentList;
            RegisteredQuickFieldsAgent qfaServer = null;
            if (re != null)
            {
                qfaServer = re.FirstOrDefault(rule => string.Equals(rule.Name, qfa, StringComparison.InvariantCultureIgnoreCase));
            }

            var re2 = new QFAServer() { Name = qfaServer == null ? "" : qfaServer.Name, Port = qfaServer == null ? 0 : qfaServer.Port };
            return re2;
        }

        #endregion

        /// <summary>
        /// An unknown id returns a new GridSettings with IsDefault true and a null Id; it is not
        /// stored.
        /// </summary>
        public GridSettings GetGridSettings(string id)
        {
            GridSettings re = null;
            GridSettings[] custom = this.GridCustomSettings;

            if (custom != null)
            {
                re = custom.FirstOrDefault(rule => string.Equals(rule.Id, id, StringComparison.InvariantCultureIgnoreCase));
            }

            return re ?? new GridSettings() { IsDefault = true };
        }

        /// <summary>
        /// For an Id already present (case-insensitive), only Cols is copied onto the stored entry
        /// and its IsDefault is kept. A new Id is added as the given object. GridSettings keeps
        /// reference equality, so Distinct only drops the same instance repeated.
        /// </summary>
        public void SetGridSettings(GridSettings data)
        {
            var list = this.GridCustomSettings == null ? new List<GridSettings>() : this.GridCustomSettings.ToList();

            var item = list.FirstOrDefault(rule => string.Equals(rule.Id, data.Id, StringComparison.InvariantCultureIgnoreCase));

            if (item == null)
            {
                list.Add(data);
            }
            else
            {
                item.Cols = data.Cols;
            }

            this.GridCustomSettings = list.Distinct().ToArray();
            this.profile.Save();
        }

        #region Repositories

        /// <summary>
        /// Returns early for an empty server or an empty repos array, and skips empty names.
        /// Distinct keeps the earlier of equal entries, so re-registering keeps stored credentials.
        /// Example: existing ("S","Repo1") with repos ["repo1","Repo2"] leaves ("S","Repo1") and
        /// adds ("S","Repo2").
        /// </summary>
        public void RegisterRepositories(string serverName, string[] repos)
        {
            if (string.IsNullOrEmpty(serverName))
            {
                return;
            }

            if (repos == null || repos.Length == 0)
            {
                return;
            }

            RegisteredRepository[] list = this.Repositories;
            List<RegisteredRepository> newList =
                list == null ? new List<RegisteredRepository>() : list.ToList();

            foreach (string repName in repos)
            {
                if (string.IsNullOrEmpty(repName))
                {
                    continue;
                }

                newList.Add(
                    new RegisteredRepository() { ServerName = serverName, RepositoryName = repName });
            }

            this.Repositories = newList.Distinct().ToArray();
            this.profile.Save();
        }

        /// <summary>
        /// Removes entries whose repository and server names both match case-insensitively, for
        /// each non-empty name, then saves.
        /// </summary>
        public void UnRegisterRepositories(string serverName, string[] repos)
        {
            if (string.IsNullOrEmpty(serverName))
            {
                return;
            }

            if (repos == null || repos.Length == 0)
            {
                return;
            }

            RegisteredRepository[] list = this.Repositories;
            List<RegisteredRepository> newList =
                list == null ? new List<RegisteredRepository>() : list.ToList();

            foreach (string item in repos)
            {
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }

                newList.RemoveAll(
                    rule =>
                    item.Equals(rule.RepositoryName, StringComparison.InvariantCultureIgnoreCase)
                    && rule.ServerName.Equals(serverName, StringComparison.InvariantCultureIgnoreCase));
            }

            this.Repositories = newList.Distinct().ToArray();
            this.profile.Save();
        }

        /// <summary>
        /// Returns a new array filtered case-insensitively by server name; it is empty when nothing
        /// is registered.
        /// </summary>
        public RegisteredRepository[] GetRepositories(string serverName)
        {
            RegisteredRepository[] repos = this.Repositories;
            if (repos == null || repos.Length == 0)
            {
                return new RegisteredRepository[] { };
            }

            return
                repos.Where(
                    rule => string.Equals(rule.ServerName, serverName, StringComparison.InvariantCultureIgnoreCase)).
                    ToArray();
        }

        /// <summary>
        /// Looks up the pair case-insensitively. When the pair is missing, it builds a Windows-auth
        /// entry with empty user name and password and stores it through SetRepository, so reading
        /// an unknown repository also saves a new entry.
        /// </summary>
        public RegisteredRepository GetRepository(string serverName, string repo)
        {
            RegisteredRepository[] repos = this.Repositories;
            RegisteredRepository re = null;
            if (repos != null || repos.Length > 0)
            {
                re =
                    repos.FirstOrDefault(
                        rule =>
                        string.Equals(rule.ServerName, serverName, StringComparison.InvariantCultureIgnoreCase)
                        && string.Equals(rule.RepositoryName, repo, StringComparison.InvariantCultureIgnoreCase));
            }

            if (re == null)
            {
                re = new RegisteredRepository()
                    { ServerName = serverName, RepositoryName = repo, UserName = "", AuthType = AuthType.Windows, AutoLogin = false, Password = "" };
                this.SetRepository(re);
            }

            return re;
        }

        /// <summary>
        /// When AutoLogin is set, credentials go to WindowsAuthentication.SaveCredentials before
        /// the list is touched. IndexOf uses RegisteredRepository.Equals (server and repository,
        /// case-insensitive), so an existing pair is replaced whole, credentials included, and a
        /// new pair is appended. The profile is saved in every path that reaches the list.
        /// </summary>
        public void SetRepository(RegisteredRepository rr)
        {
            if (rr == null)
            {
                return;
            }

            #region.. Authentication.

            if (rr.AutoLogin)
            {
                var auth = new Authentication() { AuthType = rr.AuthType, Password = rr.Password, UserName = rr.UserName, Repos = rr.RepositoryName, Server = rr.ServerName };
                WindowsAuthentication.SaveCredentials(auth);
            }

            #endregion

            RegisteredRepository[] repos = this.Repositories;
            if (repos == null || repos.Length == 0)
            {
                this.Repositories = new[] { rr };
                this.profile.Save();
                return;
            }

            var list = repos.ToList();
            int index = list.IndexOf(rr);
            if (index >= 0 && index < list.Count)
            {
                list[index] = rr;
            }
            else
            {
                list.Add(rr);
            }

            this.Repositories = list.ToArray();

            this.profile.Save();
        }

        #endregion

        /// <summary>
        /// Joins server names with '@'; for example, A and B give "A@B", and no servers give "".
        /// </summary>
        public string GetServerListForCookie()
        {
            var names = this.ServerList;
            var ss = "";
            foreach (var s in names.Select(s => s.ServerName).ToArray())
            {
                ss += s + "@";
            }

            ss = ss.TrimEnd(new char[] { '@' });
            return ss;
        }

        /// <summary>
        /// Persists changes made only through setters such as ServerList or by RefreshColumnFilter.
        /// </summary>
        public void Save()
        {
            this.profile.Save();
        }
    }

    /// <summary>
    /// Profile entry for one server. Equality uses only ServerName, case-insensitively; UseSSL,
    /// Port and the other fields are ignored.
    /// </summary>
    [Serializable()]
    public class RegisteredServer
    {
        /// <summary>
        /// Computed on each read with IdnMapping.GetAscii, which throws for a null or empty
        /// ServerName.
        /// </summary>
        public string Id
        {
            get
            {
                IdnMapping map = new IdnMapping();
                return map.GetAscii(this.ServerName);
            }
        }

        public string ServerName
        {
            get;
            set;
        }

        public string ColumnFilter
        {
            get;
            set;
        }

        public bool UseSSL
        {
            get;
            set;
        }

        public int Port
        {
            get;
            set;
        }

        public PType PromptWinPwd
        {
            get;set;
        }

        /// <summary>
        /// Hashes the lower-cased name so names that differ only in case share a hash, as Equals
        /// needs; an empty name hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(this.ServerName))
            {
                return 0;
            }

            return this.ServerName.ToLowerInvariant().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj is RegisteredServer)
            {
                var cmp = (RegisteredServer)obj;
                return string.Equals(this.ServerName, cmp.ServerName, StringComparison.InvariantCultureIgnoreCase);
            }

            return false;
        }
    }

    /// <summary>
    /// Data stored in Profile XML to keep track of the last licensee content when logged in to server
    /// </summary>
    [Serializable()]
    public class LicenseData
    {
        /// <summary>
        /// User name
        /// </summary>
        public string User;

        /// <summary>
        /// Company name
        /// </summary>
        public string Company;

        /// <summary>
        /// Name of the repository server we logged into
        /// </summary>
        public string Server;

        public LicenseData(String u, String c, String s)
        {
            User = u;
            Company = c;
            Server = s;
        }

        /// <summary>
        /// Starts every field as an empty string, not null.
        /// </summary>
        public LicenseData()
        {
            User = Company = Server = "";
        }
    }

    /// <summary>
    /// Profile entry for one repository on one server. Identity is the case-insensitive pair of
    /// ServerName and RepositoryName; the credentials are ignored, which is what lets SetRepository
    /// replace an entry.
    /// </summary>
    [Serializable()]
    public class RegisteredRepository
    {
        /// <summary>
        /// IdnMapping ASCII form of "ServerName-RepositoryName", computed on each read.
        /// </summary>
        public string Id
        {
            get
            {
                IdnMapping map = new IdnMapping();
                return map.GetAscii(string.Format("{0}-{1}", this.ServerName, this.RepositoryName));
            }
        }

        public string RepositoryName
        {
            get;
            set;
        }

        /// <summary>
        /// Builds a new Authentication from the current fields on every read; changing it does not
        /// change this entry.
        /// </summary>
        public Authentication Authentication
        {
            get
            {
                var re = new Authentication()
                    {
                        Server = this.ServerName,
                        Repos = this.RepositoryName,
                        AuthType = this.AuthType,
                        UserName = this.UserName,
                        Password = this.Password
                    };
                return re;
            }
        }

        public string ServerName
        {
            get;
            set;
        }

        public bool AutoLogin
        {
            get;
            set;
        }

        public AuthType AuthType
        {
            get;
            set;
        }

        public string UserName
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        /// <summary>
        /// Concatenates repository then server names, lower-cased. Pairs such as ("ab","c") and
        /// ("a","bc") share a hash but are not Equal, which hashing allows.
        /// </summary>
        public override int GetHashCode()
        {
            string str = this.RepositoryName + this.ServerName;
            if (string.IsNullOrEmpty(str))
            {
                return 0;
            }

            return str.ToLowerInvariant().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj is RegisteredRepository)
            {
                var cmp = (RegisteredRepository)obj;
                return string.Equals(this.RepositoryName, cmp.RepositoryName, StringComparison.InvariantCultureIgnoreCase)
                       && string.Equals(this.ServerName, cmp.ServerName, StringComparison.InvariantCultureIgnoreCase);
            }

            return false;
        }
    }

    /// <summary>
    /// Profile entry for a distributed-process scheduler. It keeps reference equality, so lookups
    /// in ProfileHelper go through Id, ClusterName or NodeId instead.
    /// </summary>
    [Serializable()]
    public class RegisteredDistributeProcess
    {
        /// <summary>
        /// Port used by RegisterDistributeProcess when the caller passes none.
        /// </summary>
        public const int DEFAULTPORT = 8107;

        /// <summary>
        /// IdnMapping ASCII form of Scheduler, computed on each read.
        /// </summary>
        public string Id
        {
            get
            {
                IdnMapping map = new IdnMapping();
                return map.GetAscii(this.Scheduler);
            }
        }

        /// <summary>
        /// Set equal to Scheduler at registration. When it is empty, CheckDPSRegistable fills it
        /// from the host lookup and uses it for duplicate checks.
        /// </summary>
        public string NodeId
        {
            get;
            set;
        }

        public string ClusterName
        {
            get;
            set;
        }

        public string Scheduler
        {
            get;
            set;
        }

        public int Port
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Profile entry for a QuickFields agent, keyed in ProfileHelper by Name or its IdnMapping Id.
    /// </summary>
    [Serializable()]
    public class RegisteredQuickFieldsAgent
    {
        public string Id
        {
            get
            {
                IdnMapping map = new IdnMapping();
                return map.GetAscii(this.Name);
            }
        }

        public string Name
        {
            get;
            set;
        }

        public int Port
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Saved column layout for one grid, matched by Id case-insensitively. IsDefault true marks the
    /// unsaved placeholder that GetGridSettings returns.
    /// </summary>
    [Serializable()]
    public class GridSettings
    {
        public string Id
        {
            get;
            set;
        }

        public string Cols
        {
            get;
            set;
        }

        public bool IsDefault
        {
            get;
            set;
        }
    }
}
