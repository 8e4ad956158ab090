using System;
using System.Collections.Generic;
using System.Linq;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;
using Obnevio.RepositoryAccess;

namespace RepAccessInterface
{
    /// <summary>
    /// Session managment related functionality
    /// </summary>
    public class SessionHandler : ISession
    {
        RepositoryConnection m_repConn = null;

        internal SessionHandler(RepositoryConnection repConn)
            : base()
        {
            this.m_repConn = repConn;
        }

        /// <summary>
        /// Get Session counts for Read and Write
        /// </summary>
        /// <returns>SessionCounts object</returns>
        public SessionCounts GetSessionCounts()
        {
            SessionCounts sCount = new SessionCounts();
            // Read-only sessions count as retrieval; all others count as full featured.
            sCount.FullFeatured = sCount.Retrieval = 0;
            SessionInfoReader sReader = Obnevio.RepositoryAccess.Repository.EnumSessions(this.m_repConn.Session);
            foreach (SessionInfo sInfo in sReader)
            {
                if (sInfo.IsReadOnly)
                {
                    sCount.Retrieval++;
                }
                else
                {
                    sCount.FullFeatured++;
                }
            }

            return sCount;
        }

        /// <summary>
        /// Get the Session list that is stored in a WebConnection object
        /// </summary>
        /// <returns>Array of WebConnection Objects</returns>
        public WebConnection[] GetCurrentConnections()
        {
            List<WebConnection> list = new List<WebConnection>();

            // Tasks must be requested here, or info.Tasks would not be filled for the operation
            // check below.
            SessionInfoReader reader = Obnevio.RepositoryAccess.Repository.EnumSessions(SessionInfoFields.Tasks, this.m_repConn.Session);
            foreach (SessionInfo info in reader)
            {
                WebConnection myInfo = new WebConnection();

                myInfo.ID = info.SessionId;
                // Marks the session making this request.
                myInfo.IsCurrent = this.m_repConn.Session.Id == info.SessionId;

                myInfo.UserName = info.UserName;
                // User names ending in "$" are flagged as system users.
                myInfo.IsSystemUser = info.UserName.EndsWith("$");

                // The gap between now and the last activity, both in UTC.
                myInfo.InactiveDuration = DateTime.Now.ToUniversalTime().Subtract(info.LastActivityUtc);

                //return a single task or more than one as the type

                LongOperation[] lOps = (info.Tasks.Where<LongOperation>(l => !l.IsCompleted)).ToArray<LongOperation>();
                
                if (lOps.Length == 0)
                {
                    myInfo.LongOperation = WebOperationType.None;
                }
                else if (lOps.Length == 1)
                {
                    myInfo.LongOperation = (WebOperationType)lOps[0].Type;
                }
                else
                {
                    myInfo.LongOperation = WebOperationType.Multiple;
                }
                
                myInfo.ClientMachine = info.ClientHostName;                

                // A read-only session is shown with the ReadOnly license type.
                if (info.IsReadOnly)
                {
                    myInfo.LicenseType = WebLicenseType.ReadOnly;
                }
                else
                {
                    myInfo.LicenseType = WebLicenseType.FullUser;
                }

                myInfo.Application = info.ApplicationName;

                list.Add(myInfo);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Terminate the connections
        /// </summary>
        /// <param name="ids">List of IDs representing connections</param>
        public void TerminateConnection(int[] ids)
        {
            foreach (int id in ids)
            {
                // Sessions are ended one by one, so a failure partway through leaves the earlier
                // ones already ended.
                Repository.TerminateSession(id, this.m_repConn.Session);
            }
        }

        /// <summary>
        /// Whether the connection has the permission to manage the sessions
        /// </summary>
        /// <returns>True if it has the permission</returns>
        public bool HasManageSesssionPrivilege()
        {
            // Managing sessions is checked against the security management privilege.
            return this.m_repConn.Session.HasAnyPrivileges(Privileges.ManageSecurityPermission);
        }
    }
}
