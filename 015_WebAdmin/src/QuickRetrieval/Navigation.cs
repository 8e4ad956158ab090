/*
 * Asks the session's ConnectionCache for a repository connection without performing a login. A
 * NoCredentialsException thrown by the cache reaches the caller of CheckLogin.
 */
using System.Web;

using WebAdminShared;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using WebAdmin;

namespace WebAdmin.QuickRetrieval
{
    public class Navigation
    {
        public void CheckLogin(string serverName, string repoName)
        {
            try
            {
                HttpContext context = HttpContext.Current;
                IRepositoryConnection connection =
                    ConnectionCache.GetCurrent(context.Session).GetConnectionWithoutLogin(serverName, repoName);
            }
            catch (NoCredentialsException e)
            {
                throw e;
            }
        }
    }
}
