/*
 * Backs a settings page for one repository that hides choices the current connection cannot use.
 * It hides the password link for username or group trustees or automatic logon, and the search
 * options when the storage search feature right is missing. Both checks run only on the first
 * request, after the connection check.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Obnevio.WebAccess.Common;
using LFSO91Lib;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Light
{
	public class Settings : WebAccessPage
	{
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Header LightHeader;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
        protected System.Web.UI.HtmlControls.HtmlGenericControl SearchOptions;
        protected System.Web.UI.HtmlControls.HtmlGenericControl PasswordLink;
        protected Footer Footer;

        /// <summary>
        /// Shows an error raised by the footer; OnLoad attaches this handler on each request.
        /// </summary>
        private void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            ErrorMessage.InnerText = args.Exception.Message;
            ErrorMessage.Visible = true;
        }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
            Footer.OnHasError += new Footer.OnErrorEventHandler(ChildControl_OnHasError);

            // A missing "db" value stores null, so the RepositoryName getter falls back to the
            // logged-in or default repository.
            RepositoryName = Request["db"];
            ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx");

			if (!IsPostBack)
			{
                //hide password option if username trustee type
                ConnectionManager connManager = ConnectionManager.GetConnectionManager(Session);
                LFDatabase repository = connManager.GetRepositoryByName(RepositoryName);
                // The trustee type and the feature right both come from the repository's current
                // connection.
                LFConnection conn = repository.CurrentConnection;
                if (conn.TrusteeType == Trustee_Type.Trustee_Username || conn.TrusteeType == Trustee_Type.Trustee_Group
                    || connManager.IsAutoLoggedOn)
                    PasswordLink.Visible = false;
                if (!conn.get_HasFeatureRight(Feature_Right.Feature_Storage_Search) )
                    SearchOptions.Visible = false;
			}
		}

        /// <summary>
        /// Uses the same view-state caching and fallback as the search settings page.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if (this.ViewState["RepositoryName"] != null)
                {
                    return (string)this.ViewState["RepositoryName"];
                }
                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                String repositoryName = cm.GetLoggedInRepositoryName();
                if (String.IsNullOrEmpty(repositoryName) || !ConnectionManager.IsLoggedIn(repositoryName, Session))
                {
                    repositoryName = cm.GetDefaultRepositoryName();
                }
                this.ViewState["RepositoryName"] = repositoryName;
                return repositoryName;
            }
            set
            {
                this.ViewState["RepositoryName"] = value;
            }
        }
	}
}
