using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using LFSO91Lib;
using Obnevio.Workflow.BusinessProcess.Security;

namespace Obnevio.Workflow.BusinessProcess
{
    /// <summary>
    /// The names and icons of a repository's business processes, kept for the application.
    /// </summary>
    public class BusinessProcessCache
    {
        private readonly LFBusinessProcessDatabase m_database;
        private readonly Dictionary<int, string[]> m_info = new Dictionary<int, string[]>();

        private BusinessProcessCache(LFBusinessProcessDatabase database)
        {
            m_database = database;
        }

        public static BusinessProcessCache GetCache(HttpApplicationState application, LFDatabase db)
        {
            // The key is the repository's GUID, so there is one cache per repository, shared by
            // all sessions of the application.
            string key = "Obnevio.Workflow.BusinessProcess.BusinessProcessCache:" + db.GUID;
            // The application lock keeps two requests from each creating a cache for the same
            // repository.
            application.Lock();
            try
            {
                BusinessProcessCache cache = application[key] as BusinessProcessCache;
                if (cache == null)
                {
                    cache = new BusinessProcessCache(db.GetBusinessProcessDatabase());
                    application[key] = cache;
                }
                return cache;
            }
            finally
            {
                application.UnLock();
            }
        }

        /// <summary>The process's name and the icon class of its starting instructions' icon.</summary>
        public void GetInfo(int processId, out string name, out string iconClass)
        {
            string[] info;
            // Entries are never removed, so a process's name and icon stay as first read.
            lock (m_info)
            {
                if (!m_info.TryGetValue(processId, out info))
                {
                    LFBusinessProcess process = m_database.LookupProcessByID(processId);
                    StartingInstructionsDocument instructions = new StartingInstructionsDocument();
                    instructions.LoadXml(process.StartInstructions);
                    // For example, IconIndex 3 gives the class "bpIcon3".
                    info = new[] { process.Name, "bpIcon" + instructions.IconIndex };
                    m_info[processId] = info;
                }
            }
            name = info[0];
            iconClass = info[1];
        }
    }

    /// <summary>
    /// A session's rights on the business processes of a repository, evaluated once a process.
    /// </summary>
    public class BusinessProcessPermissionCache
    {
        private readonly Dictionary<string, SecurityPolicyToken> m_rights = new Dictionary<string, SecurityPolicyToken>();

        public static BusinessProcessPermissionCache GetPermissionCache(HttpSessionState session, string repositoryName, SecurityPolicyEvaluator evaluator, string sid, LFBusinessProcessDatabase database)
        {
            // The key joins the repository name and the sid, so rights are cached per user and
            // repository within the session.
            string key = "Obnevio.Workflow.BusinessProcess.BusinessProcessPermissionCache:" + repositoryName + ":" + sid;
            lock (session.SyncRoot)
            {
                BusinessProcessPermissionCache cache = session[key] as BusinessProcessPermissionCache;
                if (cache == null)
                {
                    cache = new BusinessProcessPermissionCache();
                    session[key] = cache;
                }
                return cache;
            }
        }

        public bool HasStartRights(int processId, SecurityPolicyEvaluator evaluator, string sid, LFBusinessProcessDatabase database, out SecurityPolicyToken token)
        {
            token = Evaluate(processId, SecurityPolicyAccessType.StartWorkflow, evaluator, sid, database);
            // A null token means the right is not granted.
            return token != null;
        }

        public bool HasViewRights(int processId, SecurityPolicyEvaluator evaluator, string sid, LFBusinessProcessDatabase database)
        {
            return Evaluate(processId, SecurityPolicyAccessType.ViewAssociatedTask, evaluator, sid, database) != null;
        }

        private SecurityPolicyToken Evaluate(int processId, SecurityPolicyAccessType accessType, SecurityPolicyEvaluator evaluator, string sid, LFBusinessProcessDatabase database)
        {
            // The key is process and access type, e.g. "12:StartWorkflow", so start and view
            // rights are cached apart.
            string key = processId + ":" + accessType;
            lock (m_rights)
            {
                SecurityPolicyToken token;
                if (!m_rights.TryGetValue(key, out token))
                {
                    SecurityPolicyDocument policy = new SecurityPolicyDocument();
                    policy.LoadXml((string)database.LookupProcessByID(processId).SecurityPolicy);
                    // Only the token is kept. A null token, meaning no right, is cached too, so a
                    // denial is not evaluated again.
                    evaluator.HasRight(policy, sid, accessType, out token);
                    m_rights[key] = token;
                }
                return token;
            }
        }
    }
}
