/*
 * Wraps one repository server, chosen by ServerName, for a web admin console. Most methods call
 * WebNetUtil.GetServer(ServerName) again and copy the server's sessions, licenses, settings,
 * repositories and features into the shared web data objects. Other methods control the Windows
 * service on the host through ServiceController, list SQL Server instances and databases through
 * SqlClient, and build ODBC strings used to move a repository to another database. ServerName must
 * be set, through the constructor or the property, before any call. The public field m_server is
 * the only state kept between calls: GetServerInfo writes it and GetRegisteredServersStatus reads
 * it, so the first must run before the second. Some methods swallow errors and return defaults,
 * while the repository create and attach methods return an error code and message pair instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceProcess;
using System.Text;

using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Admin;
using WebAdminUtil;
using WebAdminShared.DataObjects;

using FEATURE = WebAdminShared.DataObjects.FEATURE;

namespace RepAccessInterface
{
    /// <summary>
    /// Implements IDisposable, but Dispose is empty, so disposing releases nothing and each method
    /// gets and drops its own Server, connections and service controllers.
    /// </summary>
    public class ServerHandler : IDisposable
    {
        /// <summary>
        /// Null until GetServerInfo runs with both of its flags true; it is then kept and reused by
        /// GetRegisteredServersStatus for the feature and repository lookups.
        /// </summary>
        public Server m_server;

        /// <summary>
        /// Leaves ServerName null, so the property must be assigned before any method that resolves
        /// a Server.
        /// </summary>
        public ServerHandler()
        {

        }

        public void Dispose()
        {

        }

        /// <summary>
        /// ServerName may hold a colon; ChangeServiceStatus uses only the text before the first
        /// colon as the machine name, while GetServerInfo passes the full value to
        /// ServiceController.
        /// </summary>
        public ServerHandler(string serverName)
        {
            ServerName = serverName;
        }

        public string ServerName { get; set; }

        /// <summary>
        /// Returns a new empty array on every call; no alerts are read from the server.
        /// </summary>
        public ServerAlert[] GetAlertList()
        {
            return new ServerAlert[0];
        }

        /// <summary>
        /// Requests session data with SessionInfoFields.Completed and turns each session into a
        /// WebConnection; errors while resolving the server or starting the enumeration propagate
        /// to the caller.
        /// </summary>
        public WebConnection[] GetCurrentConnections()
        {
            List<WebConnection> retValue = new List<WebConnection>();

            ServerSessionInfoReader reader = null;
            try
            {
                Server realServer = WebNetUtil.GetServer(ServerName);
                reader = realServer.EnumSessions(SessionInfoFields.Completed);
            }
            catch (ObnevioRepositoryException ex)
            {
                // For this one error code a new exception is built from the message alone, and
                // every other repository exception is thrown again as it was caught.
                if (ex.ErrorCode == 0x235d)
                {
                    throw new ObnevioRepositoryException(ex.Message);
                }
                throw ex;
            }

            foreach (SessionInfo info in reader)
            {
                WebConnection connec = new WebConnection();

                connec.ID = info.SessionId;
                connec.UserName = info.UserName;
                // Any user name ending in "$" is flagged as a system user, so "HOST01$" gives true
                // and "jsmith" gives false.
                connec.IsSystemUser = info.UserName.EndsWith("$");
                // Both sides are UTC, so no time-zone offset enters the result: last activity at
                // 10:00 UTC read at 10:30 UTC gives 30 minutes.
                connec.InactiveDuration = DateTime.Now.ToUniversalTime().Subtract(info.LastActivityUtc);
                connec.LongOperation = WebOperationType.None;
                // None marks that no running task has been seen yet: one unfinished task reports
                // its type, and a second one turns the value into Unknown, so the console shows at
                // most one operation per session.
                foreach (LongOperation op in info.Tasks)
                {
                    if (op.IsCompleted == false)
                    {
                        if (connec.LongOperation == WebOperationType.None)
                        {
                            // A plain numeric cast, so the task type maps by number and relies on
                            // the two enums sharing their values.
                            connec.LongOperation = (WebOperationType)op.Type;
                        }
                        else
                        {
                            connec.LongOperation = WebOperationType.Unknown;
                        }
                    }
                }
                connec.ClientMachine = info.ClientHostName;

                // Only two license types are produced here: read-only sessions map to ReadOnly and
                // every other session maps to FullUser.
                if (info.IsReadOnly)
                {
                    connec.LicenseType = WebLicenseType.ReadOnly;
                }
                else
                {
                    connec.LicenseType = WebLicenseType.FullUser;
                }

                connec.Application = info.ApplicationName;
                connec.Repository = info.RepositoryName;

                retValue.Add(connec);
            }
            return retValue.ToArray();
        }

        /// <summary>
        /// Ends sessions one at a time on a single Server object; if one id throws, the ids after
        /// it are not processed, and a null array throws before any session ends.
        /// </summary>
        public void TerminateConnection(int[] sessionIds)
        {
            Server realServer = WebNetUtil.GetServer(ServerName);

            foreach (int id in sessionIds)
            {
                realServer.TerminateSession(id);
            }
        }

        /// <summary>
        /// Resolves the server again and returns its integer version number unchanged.
        /// </summary>
        public int GetServerVersion()
        {
            Server realServer = WebNetUtil.GetServer(ServerName);
            return realServer.VersionNumber;
        }

        public bool IsServerValid()
        {
            // Only the Refresh below sits inside the try, so an exception thrown while resolving
            // the server still reaches the caller.
            Server realServer = WebNetUtil.GetServer(ServerName, false);
            bool IsValid = false;
            try
            {
                //the server might be offline, even the LFS service is up running
                realServer.Refresh();
                // Reached only when Refresh completes; an exception of any type is swallowed and
                // the method returns false.
                IsValid = true;
            }
            catch
            {
            }
            return IsValid;
        }

        /// <summary>
        /// True only for the FullFeatured and Retrieval regimes; Traditional or any other regime
        /// returns false.
        /// </summary>
        public bool IsLisenceValid()
        {
            Server realServer = WebNetUtil.GetServer(ServerName);
            if (realServer.LicenseRegime != LicenseRegime.FullFeatured && realServer.LicenseRegime != LicenseRegime.Retrieval)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Fills only the fields that belong to the server's license regime; fields of the other
        /// regimes, and ST for any regime not matched, keep their defaults.
        /// </summary>
        public ServerStat GetServerStats()
        {
            Server realServer = WebNetUtil.GetServer(ServerName);
            ServerStat stats = new ServerStat();
            stats.ServerName = ServerName;

            // Resolves a second Server with the same name; an enumeration failure there yields an
            // empty or partial list, never an exception.
            stats.RepositoryList = this.GetAllRepositories().ToArray();
            if (realServer.LicenseRegime == LicenseRegime.Traditional)
            {
                stats.FullLicenseInUse = realServer.FullFeaturedLicensesInUse;
                stats.FullLicenseTotal = realServer.TotalFullFeaturedLicenses;
                stats.RetrievalLicenseInUse = realServer.RetrievalLicensesInUse;
                stats.RetrievalLicenseTotal = realServer.TotalRetrievalLicenses;
                stats.ST = ServerType.Classic;
            }
            else if (realServer.LicenseRegime == LicenseRegime.Retrieval)
            {
                // The Retrieval regime reports named users as assigned licenses, not as licenses
                // in use.
                stats.NamedUserLicenseInUse = realServer.NamedUserLicensesAssigned;
                stats.NameUserLicenseTotal = realServer.TotalNamedUserLicenses;
                stats.PublicConcurrentLicenseInUse = realServer.ReadOnlyPublicPortalLicensesInUse;

                if (realServer.TotalPublicPortalProcessors != 0)
                {
                    // When any public portal processors are licensed, -1 is stored in place of a
                    // license count, so consumers must treat a negative total as a special case
                    // and not as a count.
                    stats.PublicConcurrentLicenseTotal = -1;
                }
                else
                {
                    stats.PublicConcurrentLicenseTotal = realServer.TotalReadOnlyPublicPortalLicenses;
                }

                stats.ST = ServerType.Rio;
            }
            else if (realServer.LicenseRegime == LicenseRegime.FullFeatured)
            {
                stats.FullLicenseInUse = realServer.FullFeaturedLicensesInUse;
                stats.FullLicenseTotal = realServer.TotalFullFeaturedLicenses;
                if (realServer.TotalPublicPortalProcessors != 0)
                {
                    stats.PublicConcurrentLicenseTotal = -1;
                }
                else
                {
                    stats.PublicConcurrentLicenseTotal = realServer.TotalReadOnlyPublicPortalLicenses;
                }

                stats.ST = ServerType.Avante;
            }
            return stats;
        }

        public string[] GetAllRepositories()
        {
            Server realServer = WebNetUtil.GetServer(ServerName);
            return GetAllRepositories(realServer);
        }

        /// <summary>
        /// Swallows every exception, and the names collected before a failure are still returned,
        /// so the result can be a partial list.
        /// </summary>
        private string[] GetAllRepositories(Server server)
        {
            List<string> realRepo = new List<string>();
            try
            {
                RepositoryRegistrationCollection repositories = server.GetRepositories();
                foreach (RepositoryRegistration reg in repositories)
                {
                    realRepo.Add(reg.Name);
                }
            }
            catch
            {
            }
            return realRepo.ToArray();

        }

        /// <summary>
        /// Works in separate try blocks: a failure in the session count or in the named-user
        /// section leaves only that section's fields at their defaults, and the rest is still
        /// returned.
        /// </summary>
        public WebServerInfomation GetServerGeneralInfomation()
        {
            Server server = WebNetUtil.GetServer(ServerName);
            WebServerInfomation infomation = new WebServerInfomation();
            infomation.ProductID = server.ProductId;
            infomation.Version = server.Version;
            infomation.CompanyName = server.Company;
            infomation.SerialNumber = server.Serial;
            // Falls back to the serial number when Support is null or empty.
            infomation.LSAP = (string.IsNullOrEmpty(server.Support)) ? server.Serial : server.Support;
            if (server.Features != null)
            {
                foreach (string feats in server.Features)
                {
                    // Joins the features with a "; " after each one; the trailing two characters
                    // are then removed, so ["A","B"] becomes "A; B; " and then "A; B".
                    infomation.Features = string.Concat(infomation.Features, feats, "; ");
                }
                if ((infomation.Features != null) && (infomation.Features.Length > 0))
                {
                    infomation.Features = infomation.Features.Remove(infomation.Features.Length - 2);
                }
            }
            // Numeric cast from the server regime to the web regime enum, so the two must keep
            // matching values.
            infomation.LicenseType = (WebLicenseRegime)server.LicenseRegime;
            infomation.RWInUse = server.FullFeaturedLicensesInUse;
            infomation.RWTotal = server.TotalFullFeaturedLicenses;
            infomation.VInUse = server.RetrievalLicensesInUse;
            infomation.VTotal = server.TotalRetrievalLicenses;
            // Both counters start at zero and stay there unless the caller has administrator
            // access; if enumeration fails midway they keep the counts reached so far.
            infomation.RWConns = 0;
            infomation.ROConns = 0;
            bool isSM = false;
            try
            {
                isSM = server.CheckHasAdministratorAccess();
                if (isSM)
                {
                    // Only IsReadOnly is read from each session here, so no extra session fields
                    // are requested.
                    ServerSessionInfoReader reader = server.EnumSessions(SessionInfoFields.None);
                    foreach (SessionInfo info in reader)
                    {
                        if (info.IsReadOnly)
                        {
                            infomation.ROConns++;
                        }
                        else
                        {
                            infomation.RWConns++;
                        }
                    }
                }
            }
            catch
            {

            }
            try
            {

                ObnevioNamedUserDatabase lfDB = new ObnevioNamedUserDatabase(server);
                if (server.LicenseRegime == LicenseRegime.Retrieval)
                {
                    // A failure while counting named users or devices sets the in-use count to 0,
                    // but the total is still read below.
                    try
                    {
                        NamedUserDatabase userDB = new NamedUserDatabase(server);
                        NamedDeviceDatabase deviceDB = new NamedDeviceDatabase(server);
                        // Adds three separate counts: 5 users, 2 devices and 3 repository named
                        // users give 10.
                        infomation.NUInUse = userDB.UserCount + deviceDB.DeviceCount + lfDB.ObnevioUserCount;
                    }
                    catch
                    {
                        infomation.NUInUse = 0;
                    }
                    infomation.NUTotal = server.TotalNamedUserLicenses;
                }
                else
                {
                    // Outside the Retrieval regime, read-write and read-only named-user counts and
                    // totals are reported separately.
                    infomation.NUInUse = lfDB.ReadWriteCount;
                    infomation.NUInUseRO = lfDB.ReadOnlyCount;
                    infomation.NUTotal = server.TotalLfNamedUserLicenses;
                    infomation.NUTotalRO = server.TotalRetrievalLfNamedUserLicenses;
                }
                infomation.ConcurrentLicensesInUse = server.ReadOnlyPublicPortalLicensesInUse;
                infomation.PublicPortalCPUs = server.TotalPublicPortalProcessors;
                infomation.MaxRepositoryAllowed = server.MaximumRepositoriesAllowed;
                if (server.TotalPublicPortalProcessors != 0)
                {
                    // Same rule as in GetServerStats: licensed portal processors turn the
                    // concurrent total into -1.
                    infomation.ConcurrentLicensesTotal = -1;
                }
                else
                {
                    infomation.ConcurrentLicensesTotal = server.TotalReadOnlyPublicPortalLicenses;
                }

            }
            catch (Exception)
            {

            }

            return infomation;
        }

        /// <summary>
        /// Nothing here catches errors, so a failure reading repositories, ports or administrators
        /// reaches the caller.
        /// </summary>
        public WebServerSettings GetServerSettings()
        {
            Server server = WebNetUtil.GetServer(ServerName);
            List<string> repos = new List<string>();
            WebServerSettings setting = new WebServerSettings();

            RepositoryRegistrationCollection col = server.GetRepositories();
            foreach (RepositoryRegistration reg in col)
            {
                repos.Add(reg.Name);
            }
            setting.AllRepositories = repos.ToArray();
            setting.DefaultRepository = server.DefaultRepository;
            WebServerPort port = new WebServerPort();
            port.Port = server.Port;
            port.NotificationsPort = server.NotificationsPort;
            port.LFAPIPort = server.LfapiPort;
            setting.Port = port;

            List<string> administrations = new List<string>();
            ServerAdminDatabase admin = new ServerAdminDatabase(server);
            ServerAdminCollection collection = admin.GetServerAdminCollection();
            foreach (System.Security.Principal.IdentityReference reference in collection)
            {
                // Each administrator is returned as the identity's Value string, in the order the
                // collection yields them.
                administrations.Add(reference.Value);
            }
            setting.Managers = administrations.ToArray();
            setting.Usepudge = server.GatherUsageData;
            return setting;
        }

        /// <summary>
        /// Both name arrays must be non-null, so pass empty arrays for no change. Server properties
        /// are saved before any administrator change, so if Save throws, the administrator lists
        /// stay as they were.
        /// </summary>
        public void SetServerSettings(WebServerPort port, string defaultRepository, string[] addedNames, string[] removedNames,
            bool usepudge)
        {
            Server server = WebNetUtil.GetServer(ServerName);
            // The default repository and the usage-data flag are always written, while each port
            // is only assigned when it differs from the current value.
            server.DefaultRepository = defaultRepository;
            if (server.Port != port.Port)
            {
                server.Port = port.Port;
            }
            if (server.LfapiPort != port.LFAPIPort)
            {
                server.LfapiPort = port.LFAPIPort;
            }
            if (server.NotificationsPort != port.NotificationsPort)
            {
                server.NotificationsPort = port.NotificationsPort;
            }

            server.GatherUsageData = usepudge;
            server.Save();

            // Administrator changes run only when at least one name is given. Additions run before
            // removals, so a name in both lists is added first and then removed.
            if (addedNames.Length > 0 || removedNames.Length > 0)
            {
                ServerAdminDatabase admin = new ServerAdminDatabase(server);
                admin.Refresh();
                foreach (string added in addedNames)
                {
                    admin.AddAdministratorAccount(new System.Security.Principal.NTAccount(added));
                }
                foreach (string removed in removedNames)
                {
                    admin.RemoveAdministratorAccount(new System.Security.Principal.NTAccount(removed));
                }
            }
        }

        public ServerStatus ChangeServiceStatus(string servicename, SERVICE_CALLBACK_METHODS method)
        {
            // Uses only the host part of ServerName: "srv01:5051" gives "srv01", and a name
            // without a colon is used whole.
            ServiceController sc = new ServiceController(servicename, ServerName.Split(':')[0]);
            switch (method)
            {
                case SERVICE_CALLBACK_METHODS.Stop:
                    // ServiceController.Stop returns once the request is sent, so the status
                    // returned below may still be StopPending.
                    sc.Stop();
                    break;
                case SERVICE_CALLBACK_METHODS.Start:
                    // Start does not stop the service; it waits until the service is already
                    // stopped, which can block until an earlier Stop finishes, and then starts it.
                    sc.WaitForStatus(ServiceControllerStatus.Stopped);
                    sc.Start();
                    break;
                case SERVICE_CALLBACK_METHODS.GetStatus:
                    //Because we refresh the Status when we return from this code...
                    break;
            }
            sc.Refresh();
            // Passes true so that, if the service status cannot be read, the repository server
            // itself is probed for the "LFS" service.
            return getServerRunningStatus(sc, servicename, true);
        }

        /// <summary>
        /// Maps the service state to ServerStatus; any state not listed, such as paused, is
        /// reported as Hung.
        /// </summary>
        private ServerStatus getServerRunningStatus(ServiceController sc, string servicename, bool needLFServerRefresh)
        {
            // Unknown is kept when reading Status throws and no fallback applies.
            ServerStatus ss = ServerStatus.Unknown;
            try
            {
                if (sc.Status == ServiceControllerStatus.Running)
                {
                    ss = ServerStatus.Running;
                }
                else if (sc.Status == ServiceControllerStatus.Stopped)
                {
                    ss = ServerStatus.Stopped;
                }
                else if (sc.Status == ServiceControllerStatus.StopPending)
                {
                    ss = ServerStatus.StopPending;
                }
                else if (sc.Status == ServiceControllerStatus.StartPending)
                {
                    ss = ServerStatus.StartPending;
                }
                else
                {
                    ss = ServerStatus.Hung;
                }
            }
            catch (Exception)
            {
                // Reading Status can throw, for example when the service or machine cannot be
                // reached. Only when the caller asks for it does the fallback run: for "LFS" a
                // reachable repository server counts as Running, and any other service name stays
                // Unknown.
                if (needLFServerRefresh)
                {
                    try
                    {
                        if (servicename == "LFS")
                        {
                            Server reposServer = WebAdminUtil.WebNetUtil.GetServer(ServerName, false);
                            if (!reposServer.IsComplete)
                            {
                                reposServer.Refresh();
                            }
                            // Reached only if resolving the server and the optional Refresh both
                            // succeed; any exception in them leaves Unknown.
                            ss = ServerStatus.Running;
                        }
                        else
                        {
                            ss = ServerStatus.Unknown;
                        }
                    }
                    catch (Exception)
                    {
                        ss = ServerStatus.Unknown;
                    }
                }
            }
            return ss;
        }


        /// <summary>
        /// Returns the Name of each Server in Server.GetAllServers(), in the collection's order and
        /// without sorting.
        /// </summary>
        public string[] GetAllLFServers()
        {
            List<string> allServers = new List<string>();

            System.Collections.ICollection collection = Server.GetAllServers();

            foreach (Server server in collection)
            {
                allServers.Add(server.Name);
            }

            return allServers.ToArray();
        }

        public string[] GetAllSQLServers()
        {
            List<string> allServers = new List<string>();
            // Retrieve the enumerator instance and then the data.
            SqlDataSourceEnumerator instance = SqlDataSourceEnumerator.Instance;

            // SqlDataSourceEnumerator asks the network for visible instances, so the list can miss
            // servers that do not answer in time.
            System.Data.DataTable table = instance.GetDataSources();

            foreach (System.Data.DataRow row in table.Rows)
            {
                string servername = row["ServerName"].ToString();
                // A default instance has an empty InstanceName, and a DBNull value also turns into
                // an empty string, so "SQL01" with "SQLEXPRESS" gives "SQL01\SQLEXPRESS" while a
                // default instance gives just "SQL01".
                if (row["InstanceName"].ToString() != "")
                {
                    servername += "\\" + row["InstanceName"].ToString();
                }
                allServers.Add(servername);
            }
            allServers.Sort();
            return allServers.ToArray();
        }

        public string[] GetAllSQLDatabases(string server, string user, string password)
        {
            List<string> allDBs = new List<string>();
            // Connects to master because sysdatabases lists every database on the instance.
            string connStr = BuildSqlConnectionString(server, "master", user, password);

            SqlConnection conn = new SqlConnection(connStr);
            SqlCommand selAll = new SqlCommand("select name from sysdatabases", conn);
            conn.Open();
            selAll.Prepare();
            SqlDataReader result = selAll.ExecuteReader();
            while (result.Read())
            {
                string DBName = result["name"].ToString();
                // Drops the four system databases by exact, case-sensitive name comparison.
                if (DBName != "tempdb" && DBName != "master" && DBName != "msdb" && DBName != "model")
                {
                    allDBs.Add(DBName);
                }
            }
            result.Close();
            conn.Close();
            allDBs.Sort();
            return allDBs.ToArray();
        }

        /// <summary>
        /// Checks the credentials with a connection that names no database. A failed connection
        /// returns a single empty string, which callers can tell apart from an empty array meaning
        /// no user databases.
        /// </summary>
        public string[] ConnectToDBServer(string dataSource, string userId, string password)
        {
            SqlConnection conn = new SqlConnection();
            try
            {
                conn.ConnectionString = BuildSqlConnectionString(dataSource, null, userId, password);
                conn.Open();
                conn.Close();

            }
            catch (Exception)
            {
                string[] res = new string[1];
                res[0] = "";
                return res;
            }
            return GetAllSQLDatabases(dataSource, userId, password);
        }

        /// <summary>
        /// An empty user id selects Windows integrated security, while a null user id falls through
        /// to SQL authentication with an empty user name. A null database leaves InitialCatalog
        /// unset, so the login's default database is used.
        /// </summary>
        private static string BuildSqlConnectionString(string dataSource, string database, string userId, string password)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = dataSource ?? "";
            if (database != null)
            {
                builder.InitialCatalog = database;
            }
            if (userId == "")
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.UserID = userId ?? "";
                builder.Password = password ?? "";
            }
            return builder.ConnectionString;
        }

        private static string OdbcValue(string value)
        {
            // Wraps the value in braces and doubles any closing brace, so "p}w" becomes "{p}}w}"
            // and null becomes "{}".
            return "{" + (value ?? "").Replace("}", "}}") + "}";
        }


        /// <summary>
        /// Copies the web fields one to one; when Create is false, the catalog upgrade flag is set
        /// for an attach.
        /// </summary>
        public RepositoryProperties ConvertWebRepositoryToRepositoryProperties(WebRepository repository, SqlDbmsType type, bool Create)
        {
            //This function yields no system database connection
            RepositoryProperties prop = new RepositoryProperties();

            prop.DatabaseName = repository.SQLDatabaseName;
            prop.DatabaseServer = repository.DataSource;
            prop.Dbms = type;
            prop.IsCreateDatabase = Create;
            prop.Name = repository.Name;
            prop.OracleDriver = repository.OracleDriver;
            prop.RepositoryDirectory = repository.RepositoryPath;
            prop.SearchDirectory = repository.SearchDirectory;
            prop.SearchLanguage = repository.SearchDefaultLanguage;
            prop.SearchPort = (int)repository.SearchPort;
            prop.SearchUrl = repository.SearchUrl;
            prop.SqlPassword = repository.SQLPassword;
            prop.SqlUserId = repository.SQLUserID;
            prop.VolumeName = repository.VolumeName;
            prop.VolumePath = repository.VolumePath;
            if (!Create)
            {
                prop.IsUpgradeCatalog = true;
            }

            return prop;
        }

        public string[] CreateRepository(WebRepository repository)
        {
            string[] result = new string[2];
            result[0] = "";
            result[1] = "";
            // Oracle maps to OracleSql, and every other DbmsType maps to SqlServer2005.
            SqlDbmsType repType = SqlDbmsType.SqlServer2005;
            if (repository.DbmsType == DbmsType.Oracle)
            {
                repType = SqlDbmsType.OracleSql;
            }
            else
            {
                repType = SqlDbmsType.SqlServer2005;
            }
            Server server = WebNetUtil.GetServer(ServerName);
            try
            {
                // Returns [error code, message], both empty on success. Only repository exceptions
                // are caught, so other exceptions propagate.
                server.CreateRepository(ConvertWebRepositoryToRepositoryProperties(repository, repType, true));
            }
            catch (ObnevioRepositoryException ex)
            {
                result[0] = ex.ErrorCode.ToString();
                result[1] = ex.Message;
            }
            return result;
        }

        public void DetachRepository(string repoName)
        {
            Server server = WebNetUtil.GetServer(ServerName);
            // Detaches the repository but keeps its registration in the system database.
            server.DetachRepository(repoName, DetachRepositoryOptions.KeepSystemDatabaseRegistration);
        }

        /// <summary>
        /// Passes Create as false, so the repository is attached with a catalog upgrade and no
        /// database is created.
        /// </summary>
        private void RegisterRepository(WebRepository repository)
        {
            SqlDbmsType repType = SqlDbmsType.SqlServer2005;
            if (repository.DbmsType == DbmsType.Oracle)
            {
                repType = SqlDbmsType.OracleSql;
            }
            else
            {
                repType = SqlDbmsType.SqlServer2005;
            }
            Server server = WebNetUtil.GetServer(ServerName);
            server.AttachRepository(ConvertWebRepositoryToRepositoryProperties(repository, repType, false));
        }

        /// <summary>
        /// Uses the same result pair as CreateRepository: two empty strings on success, or the
        /// repository error code and message on failure.
        /// </summary>
        public string[] AttachRepository(WebRepository repository)
        {
            string[] result = new string[2];
            result[0] = "";
            result[1] = "";

            try
            {
                RegisterRepository(repository);
            }
            catch (ObnevioRepositoryException ex)
            {
                result[0] = ex.ErrorCode.ToString();
                result[1] = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Resolves the server from repository.ServerName, not from this handler's ServerName.
        /// Returns 0 on success or the repository error code; other exceptions propagate.
        /// </summary>
        public int ChangeDBMSConnection(WebRepository repository, bool forceUnMount, bool verify)
        {
            //construct the connection string
            string connStr = "";
            if (repository.DbmsType == DbmsType.Oracle)
            {
                connStr = "DRIVER=" + OdbcValue(repository.OracleDriver) + ";";
                connStr = connStr + "DBQ=" + OdbcValue(repository.DataSource) + ";";
                connStr = connStr + "UID=" + OdbcValue(repository.SQLUserID) + ";";
                connStr = connStr + "PWD=" + OdbcValue(repository.SQLPassword) + ";";
            }
            else
            {
                // For SQL Server with DataSource "SQL01", database "Docs" and an empty user id,
                // the result is DRIVER={SQL Native
                // Client};Server={SQL01};Database={Docs};Trusted_Connection=yes;
                connStr = "DRIVER={SQL Native Client};";
                connStr = connStr + "Server=" + OdbcValue(repository.DataSource) + ";";
                connStr = connStr + "Database=" + OdbcValue(repository.SQLDatabaseName) + ";";
                // Only an empty string selects a trusted connection; a null user id produces
                // UID={} and PWD with the password.
                if (repository.SQLUserID == "")
                {
                    connStr += "Trusted_Connection=yes;";
                }
                else
                {
                    connStr += "UID=";
                    connStr += OdbcValue(repository.SQLUserID);
                    connStr += ";PWD=";
                    connStr += OdbcValue(repository.SQLPassword);
                    connStr += ";";
                }
            }

            //Change Database
            try
            {
                //Calculating Options
                ChangeDatabaseOption option = ChangeDatabaseOption.None;
                // Options are OR-ed flags, so both switches set give UnmountBeforeChange |
                // VerifyRepositoryExists, and neither leaves None.
                if (forceUnMount)
                {
                    option |= ChangeDatabaseOption.UnmountBeforeChange;
                }
                if (verify)
                {
                    option |= ChangeDatabaseOption.VerifyRepositoryExists;
                }
                //Let's Change 
                Server server = WebNetUtil.GetServer(repository.ServerName);
                server.ChangeDatabase(repository.Name, connStr, option);
            }
            catch (ObnevioRepositoryException ex)
            {
                return ex.ErrorCode;
            }
            return 0;
        }

        private bool isMSDE(string dataSource, string userId, string password)
        {
            //For a personal/desktop verision:
            //Microsoft SQL Server 2000 - 8.00.534 (Intel X86) 
            //Nov 19 2001 13:23:50  
            //Copyright (c) 1988-2003 Microsoft Corporation
            //Desktop Engine
            string ver = "";
            //Connect to the SQL Server
            SqlConnection con = new SqlConnection();
            // Uses the same rules as the other connection strings, so an empty user id means
            // integrated security.
            con.ConnectionString = BuildSqlConnectionString(dataSource, null, userId, password);
            con.Open();
            SqlCommand cmd = con.CreateCommand();
            cmd.CommandText = "SELECT @@VERSION AS ver";

            SqlDataReader reader = cmd.ExecuteReader();
            try
            {

                if (reader.HasRows)
                {
                    reader.Read();

                    int numFields = reader.FieldCount;
                    // Finds the column by the "ver" alias given in the query; if there are no
                    // rows, ver stays empty and the method returns false.
                    for (int i = 0; i != numFields; ++i)
                    {
                        if (reader.GetName(i) == "ver")
                        {
                            ver = reader.GetString(i);
                            break;
                        }
                    }
                }

            }
            finally
            {
                // always call Close when done reading.
                if (reader != null)
                    reader.Dispose();
            }
            cmd.Dispose();
            con.Close();
            // True when the version text names any of three editions; the check is a
            // case-sensitive substring match.
            return (ver.Contains("Personal Edition") || ver.Contains("Desktop Edition") || ver.Contains("Express Edition"));
        }

        public string[] GetDrives()
        {
            Server tempServer = WebNetUtil.GetServer(ServerName);
            ServerManagement mgr = new ServerManagement(tempServer);

            List<string> ret = new List<string>();
            var list = mgr.GetDriveLetters();
            for (int i = 0; i != list.Count; ++i)
            {
                // Adds a trailing backslash to each key, so a key of C: would be returned as C:\.
                ret.Add(list[i].Key + "\\");
            }
            return ret.ToArray();
        }

        public string[] GetDirectories(string path)
        {
            Server tempServer = WebNetUtil.GetServer(ServerName);
            ServerManagement mgr = new ServerManagement(tempServer);
            try
            {
                // Any exception, of any type, is rethrown as the repository exception type
                // carrying only its message, so callers need catch just one type.
                return mgr.GetDirectoryNames(path).ToArray();
            }
            catch (Exception e)
            {
                throw new ObnevioRepositoryException(e.Message);
            }
        }

        /// <summary>
        /// Only with both flags true is anything beyond Name filled. m_server is set before the
        /// try, so it is assigned even when the later checks fail.
        /// </summary>
        public ServerInfo GetServerInfo(bool needSystemCheck = true, bool isLFS = true)
        {
            ServerInfo info = null;
            info = new ServerInfo();
            info.Name = ServerName;
            if (isLFS)
            {
                if (needSystemCheck)
                {
                    using (ServiceController sc = new ServiceController("LFS", ServerName))
                    {
                        m_server = WebNetUtil.GetServer(ServerName, false);
                        // Passes false, so an unreadable service status stays Unknown here instead
                        // of being probed.
                        info.ServerStatus = getServerRunningStatus(sc, "LFS", false);

                        try
                        {
                            if (!m_server.IsComplete)
                            {
                                m_server.Refresh();
                            }
                            info.IsSM = m_server.CheckHasAdministratorAccess();
                            if (info.ServerStatus == ServerStatus.Unknown)
                            {
                                // If the service status could not be read but the server answered
                                // the refresh and the access check, the server is reported as
                                // Running.
                                info.ServerStatus = ServerStatus.Running;
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }

            return info;
        }

        public NavServer GetRegisteredServersStatus()
        {
            // Initializer assignments run in order, so Info runs first and sets m_server before
            // the feature and repository lookups read it.
            NavServer ns = new NavServer()
            {
                Info = GetServerInfo(),
                Features = GetServerFeatures(m_server),
                RepositoryList = GetAllRepositories(m_server)
            };
            return ns;
        }

        public WebAdminShared.DataObjects.LicF GetServerFeatures()
        {
            Server server = WebNetUtil.GetServer(ServerName);
            return GetServerFeatures(server);
        }

        private WebAdminShared.DataObjects.LicF GetServerFeatures(Server server)
        {
            LicF feat = new LicF();
            // The license type comes from GetLicenseType, which resolves a new Server by
            // ServerName instead of using the one passed in.
            feat.LT = GetLicenseType().ToString();
            // Each flag is 1 when server.Features contains the matching constant and 0 otherwise;
            // the flags on the later lines are 1 when any of their listed features is present.
            feat.W = server.Features.Contains(WebAdminShared.DataObjects.FEATURE.FEATURE_WATERMARK) ? 1 : 0;
            feat.AAT = server.Features.Contains(FEATURE.FEATURE_ADVANCEDAUDITTRAIL) ? 1 : 0;
            feat.AT = server.Features.Contains(FEATURE.FEATURE_AUDITTRAIL) ? 1 : 0;
            feat.DS = server.Features.Contains(FEATURE.FEATURE_DIGITAL_SIGNATURE) ? 1 : 0;
            feat.EAT = (server.Features.Contains(FEATURE.FEATURE_ADVANCEDAUDITTRAIL) || server.Features.Contains(FEATURE.FEATURE_AUDITTRAIL)) ? 1 : 0;
            feat.RM = server.Features.Contains(FEATURE.FEATURE_RECORDS_MANAGEMENT) ? 1 : 0;
            feat.AA = (server.Features.Contains(FEATURE.FEATURE_ADVANCEDAUDITTRAIL) || server.Features.Contains(FEATURE.FEATURE_AUDITTRAIL) || server.Features.Contains(FEATURE.FEATURE_STARTERAUDITTRAIL)) ? 1 : 0;

            return feat;
        }

        public bool GetHasSystemManagerPrivilege()
        {
            // Any failure, including one while resolving the server, returns false.
            try
            {
                Server server = WebNetUtil.GetServer(ServerName);
                return server.CheckHasAdministratorAccess();
            }
            catch (Exception)
            {
            }
            return false;
        }

        public WebLicenseRegime GetLicenseType()
        {
            Server server = WebNetUtil.GetServer(ServerName);
            // Numeric cast of the server regime into the web enum, relying on the two sharing
            // their values.
            return (WebLicenseRegime)server.LicenseRegime;
        }
    }
}
