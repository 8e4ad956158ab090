/*
 * Emits a script assignment of the form `electExportData = {LoggedInRepos:[...],LoginInfo:...}`
 * for the current session. First it makes sure a repository is logged in. The db and profile query
 * arguments can disconnect a different repository, log on with a named profile, or fall back to
 * automatic logon. If no repository is logged in afterwards, an exception is raised and caught,
 * and the page outputs an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Helper;
using LFSO91Lib;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.Util;
using System.Security.Cryptography.X509Certificates;
using System.Web.Script.Serialization;

namespace Obnevio.WebAccess.Helper
{
	public partial class ElectExportData : ConnectedPage
	{
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			try
			{
				StringBuilder sb = new StringBuilder();
				myScriptData.Text = string.Empty;
				// Throws when no repository ends up logged in, and the catch below then leaves the
				// output empty.
				ProcessQueryStringArgs();
                List<string> components = new List<string>();
                components.Add(string.Format("{0}:{1}", "LoggedInRepos", GetLoggedInRepos()));
                components.Add(string.Format("{0}:{1}", "LoginInfo", DefineLoginInfo()));
                // The keys are written unquoted and the values are inserted as text. The result is
                // a JavaScript object literal with no trailing semicolon, for example
                // `electExportData = {LoggedInRepos:["Main"],LoginInfo:...}`.
                sb.AppendFormat("{0} = {1}", "electExportData", "{" + string.Join(",", components.ToArray())+ "}");
				myScriptData.Text = sb.ToString();
			}
			catch (Exception)
			{
				myScriptData.Text = string.Empty;
			}
		}

		private void ProcessQueryStringArgs()
		{
			string repoName = this.Request["db"];
			string profileName = this.Request["profile"];
			// If a different repository was requested than the one logged in, that one is
			// disconnected and the page's repository name is cleared. The null check below then
			// starts a fresh logon.
			if (!string.IsNullOrEmpty(repoName) && FirstLoggedInRepo != null && FirstLoggedInRepo.Name != repoName)
			{
				ConnectionManager.GetConnectionManager(this.Session).Disconnect(this.FirstLoggedInRepo.Name);
				base.RepositoryName = string.Empty;
			}

			if (FirstLoggedInRepo == null)
			{

				// The profile logon runs only when both db and profile are given; otherwise
				// automatic logon is tried.
				if(!string.IsNullOrEmpty(repoName) && !string.IsNullOrEmpty(profileName)){
					LoadProfile(repoName, profileName);
				}
				else {
					CheckForAutologin(repoName);
				}
			}

			if (FirstLoggedInRepo == null)
			{
				throw new Exception("Not currently logged in.");
			}
		}

		/// <summary>
		/// Finds the repository and then the profile by case-insensitive name, and stops at the
		/// first successful automatic logon.
		/// </summary>
		private bool LoadProfile(string repoName, string profileName)
		{
			IEnumerable<IRepositoryConfiguration> repoConfigurations = Configuration.GetConfiguration().GetRepositories();
			License license = License.GetLicense();
			int maxRepositoriesToUse = license.Databases;
			int numUsed = 0;
			foreach (IRepositoryConfiguration repoConfig in repoConfigurations)
			{
				if (String.Compare(repoConfig.RepositoryName, repoName, true) == 0)
				{
					ICollection<IAutoLogon> profiles = repoConfig.Profiles;
					foreach (IAutoLogon logon in profiles)
					{
						if (String.Compare(logon.ProfileName, profileName, true) == 0)
						{
							ConnectionManager connManager = ConnectionManager.GetConnectionManager(Session);
							bool loggedIn = connManager.AutoLogon(repoConfig.RepositoryName, logon.ProfileName, HttpContext.Current.Request, HttpContext.Current.Response);
							if (loggedIn)
							{
								return true;
							}
						}
					}
				}

				// The license limits how many configured repositories are examined. With
				// Databases=2, only the first two are considered. The first one is checked before
				// the count test, so it is examined even when the limit is 0.
				numUsed++;
				if (numUsed >= maxRepositoriesToUse)
				{
					break;
				}
			}
			return false;
		}

		private bool CheckForAutologin(string dbName)
		{
			IEnumerable<IRepositoryConfiguration> repoConfigurations = Configuration.GetConfiguration().GetRepositories();
			License license = License.GetLicense();
			int maxRepositoriesToUse = license.Databases;
			int numUsed = 0;
			foreach (IRepositoryConfiguration repoConfig in repoConfigurations)
			{
				// With no db name, the default repository is picked; with one, the repository
				// matching that name ignoring case is picked. In both cases the repository must
				// have automatic logon configured.
				if ((string.IsNullOrEmpty(dbName) && repoConfig.Default && repoConfig.AutoLogon != null) || (string.Equals(dbName, repoConfig.RepositoryName, StringComparison.InvariantCultureIgnoreCase) && repoConfig.AutoLogon != null))
				{
					ConnectionManager connManager = ConnectionManager.GetConnectionManager(Session);
					// An empty profile name asks for the repository's own automatic logon, not a
					// named profile.
					bool loggedIn = connManager.AutoLogon(repoConfig.RepositoryName, string.Empty, HttpContext.Current.Request, HttpContext.Current.Response);
					if (loggedIn)
					{
						return true;
					}
				}

				numUsed++;
				if (numUsed >= maxRepositoriesToUse)
				{
					break;
				}
			}
			return false;
		}

        protected string GetLoggedInRepos()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            List<string> connectedRepos = new List<string>();
            ICollection<LFDatabase> connections = WASession.ConnectionManager.GetRepositories();
            foreach (LFDatabase db in connections)
            {
                if (ConnectionManager.IsLoggedIn(db))
                {
                    connectedRepos.Add(db.Name);
                }
            }

            // Produces a JSON array that lists only repositories reporting a logged-in state, for
            // example ["Main"].
            return serializer.Serialize(connectedRepos.ToArray());
        }

        protected string DefineLoginInfo()
        {
            ICollection<Repository> connections = WASession.ConnectionManager.GetRepositoriesEx();
            // The login-info JSON for every repository is built elsewhere; this page only passes
            // the collection and the flag true.
            return ConnectionData.GetLoginInfoJSON(connections, true);
        }
	}
}
