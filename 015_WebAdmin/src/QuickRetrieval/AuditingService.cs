/*
 * Gives the web admin pages a repository's audit settings, audit logs, privilege checks and tamper
 * detection data. Every operation first gets an IAuditing handler through GetAuditingHandler. That
 * method looks up the session's cached connection for the named server and repository. The
 * operation then forwards the call to the handler and returns its result unchanged. No state is
 * kept between calls except the HttpContext the constructor assigns. Log lists are shaped for a
 * jqGrid by JqGridHandler. Only the tamper detection update runs inside a Windows impersonation
 * context.
 */
using System;
using System.Linq;
using System.Web;
using LfAuthenticationLib;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;



namespace WebAdmin.QuickRetrieval
{
    public class AuditingService : QuickRetrievalType
    {

        /// <summary>
        /// This constructor assigns no Context. Every other member reads Context.Session, so
        /// Context must be set before any of them is called.
        /// </summary>
        public AuditingService() { }

        public AuditingService(HttpContext c)
        {
            this.Context = c;
        }


        /// <summary>
        /// Asks the per-session ConnectionCache for the connection to this server and repository
        /// pair, then returns that connection's auditing facade. Each call repeats the lookup.
        /// </summary>
        IAuditing GetAuditingHandler(string serverNameName, string repoName)
        {
            IRepositoryConnection iRepoCon = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverNameName, repoName, Context.Session);
            return iRepoCon.Auditing();
        }


        /// <summary>
        /// Get Auditing Option
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public WebAuditingOption GetAuditingOption(String serverName, String repoName)
        {

            IAuditing hAuditing = GetAuditingHandler(serverName,repoName);

            return hAuditing.GetAuditingOption();
             
        }

        /// <summary>
        /// Set Auditing Option
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="webOption"></param>
        /// <returns></returns>
        public void SetAuditingOption(String serverName, String repoName, WebAuditingOption webOption)
        {
            IAuditing hAuditing = GetAuditingHandler(serverName, repoName);
            hAuditing.SetAuditingOption(webOption);
        }

        /// <summary>
        /// Has ManageSettingPrivilege
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public bool HasManageSettingPrivilege(String serverName, String repoName)
        {
            IAuditing hAuditing = GetAuditingHandler(serverName, repoName);
            return hAuditing.HasManageSettingPrivilege();
        }

        /// <summary>
        /// Has RetrieveDataPrivilege
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public bool HasRetrieveDataPrivilege(string serverName, string repoName)
        {
            IAuditing hAuditing = GetAuditingHandler(serverName, repoName);

            return hAuditing.HasRetrieveDataPrivilege();
        }

        /// <summary>
        /// Returns four flags in a fixed order that callers read by position: 0 is the manage
        /// settings privilege, 1 the retrieve data privilege, 2 the starter audit trail feature and
        /// 3 the record management feature. For example, a user who may only read logs, on a
        /// repository with both features, gets {false, true, true, true}. Each flag gets its own
        /// handler lookup.
        /// </summary>
        public bool[] HasPrivilege(string serverName, string repoName)
        {

            bool[] Privileges = new bool[4];


            Privileges[0] = GetAuditingHandler(serverName, repoName).HasManageSettingPrivilege();
            Privileges[1] = GetAuditingHandler(serverName, repoName).HasRetrieveDataPrivilege();
            Privileges[2] = GetAuditingHandler(serverName, repoName).HasStarterAuditTrailFeature();
            Privileges[3] = GetAuditingHandler(serverName, repoName).HasRecordManagementFeature();

            return Privileges;
        }

        /// <summary>
        /// Loads every audit log from the repository and passes the full list, with the grid
        /// request, to JqGridHandler.Process, which builds the grid response. GetAuditLogs must
        /// return an array, possibly empty, because ToList throws on null.
        /// </summary>
        public JqGrid<WebAuditLog> GetAuditLogs(JqRequestData data, String serverName, String repoName)
        {
            IAuditing hAuditing = GetAuditingHandler(serverName, repoName);
            WebAuditLog[] list = hAuditing.GetAuditLogs();

            return new JqGridHandler().Process<WebAuditLog>(data, list.ToList<WebAuditLog>());
        }

        public void PerformRollover(String serverName, String repoName)
        {
            IAuditing hAuditing = GetAuditingHandler(serverName, repoName);
            hAuditing.PerformRollover();
        }

        /// <summary>
        /// Logs are chosen by name, not by numeric id. The names array is forwarded without checks,
        /// so an empty array is passed on as is.
        /// </summary>
        public void DeleteAuditLogs(String serverName, String repoName, String[] names)
        {
            IAuditing hAuditing = GetAuditingHandler(serverName, repoName);
            hAuditing.DeleteAuditLogs(names);
        }

        public bool CanViewWatermark(String serverName, String repoName)
        {
            IAuditing hAuditing = GetAuditingHandler(serverName, repoName);
            return hAuditing.CanViewWatermark();
        }

        /// <summary>
        /// The WebAuditClasses mask goes straight to the handler. This class neither validates it
        /// nor merges it with the current configuration.
        /// </summary>
        public void SetAuditingConfiguration(String serverName, String repoName, WebAuditClasses mask)
        {
            IAuditing hAuditing = GetAuditingHandler(serverName, repoName);
            hAuditing.SetAuditingConfiguration(mask);
        }

        public WebAuditClasses GetAuditingConfiguration(String serverName, String repoName)
        {
            IAuditing hAuditing = GetAuditingHandler(serverName, repoName);
            return hAuditing.GetAuditingConfiguration();
        }

        public bool ShowTamperDetectionTab(String serverName, String repoName)
        {
            return GetAuditingHandler(serverName, repoName).ShowTamperDetectionTab();
        }

        public TamperDetectionData GetTamperDetectionData(String serverName, String repoName)
        {
            return GetAuditingHandler(serverName, repoName).GetTamperDetectionData();
        }

        public void SetTamperDetectionData(String serverName, String repoName, TamperDetectionData data)
        {
            // Unlike every other method in this class, this update runs between getting a Windows
            // impersonation context from the serialized connection and disposing it.
            ImpersonationContext cntxt = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            try
            {
                GetAuditingHandler(serverName, repoName).SetTamperDetectionData(data);
            }
            finally
            {
                // A null context means no impersonation was set up, so there is nothing to dispose. An
                // exception from the update still reaches this dispose.
                if (cntxt != null)
                    cntxt.Dispose();
            }
        }


    }
}
