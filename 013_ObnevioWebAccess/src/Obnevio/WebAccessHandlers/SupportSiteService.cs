/*
 * Answers a web request for support details. It takes the repository the current session is logged
 * into, copies that server's serial number and version into a serializable SupportInfo, and adds
 * the Web Access client version string. That string is built from the executing assembly's file
 * version and cached in a static field that all requests share.
 */
using System;
using System.Diagnostics; 
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// IReadOnlySessionState is the ASP.NET marker that gives this handler read-only session state,
    /// which is needed to find the logged-in repository.
    /// </summary>
    public class SupportSiteService : BaseWAIHttpHandler, IReadOnlySessionState
    {
        [WAWebMethod]
        public SupportInfo GetSupportInformation()
        {
            ConnectionManager cnManager = ConnectionManager.GetConnectionManager(context.Session);
            LFSO91Lib.LFDatabase db = cnManager.GetLoggedInRepository(context.Session);
            SupportInfo supportInfo = new SupportInfo();
            supportInfo.SerialNumber = db.Server.Serial;
            supportInfo.Version = db.Server.Version;
            supportInfo.ClientApplication = WebAccessVersion;
            return supportInfo;
        }
        
        [Serializable]
        public class SupportInfo
        {
            public string SerialNumber { get; set; }
            public string Version { get; set; }
            public string ClientApplication { get; set; }
        }

        private static string s_version;
        private static string WebAccessVersion
        {
            get
            {
                // The null check makes the file-version lookup run only while nothing is cached;
                // after that the stored string is returned.
                if (s_version == null)
                {
                    s_version = "Web Access " + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
                }
                return s_version;
            }
        }
    }
}
