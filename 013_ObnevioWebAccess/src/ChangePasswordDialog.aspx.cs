/*
 * Backs the change-password dialog: on load it sets the OK button's localized label and client
 * handler, stores the repository name from the query string and reads the current user name from
 * that repository's connection. The repository is looked up lazily by name through the session's
 * connection manager and cached, so the name must be stored before the repository is first read.
 */
using System;
using System.Web.UI;
using System.Web;

using Obnevio.WebAccess;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;


#region Attributes
#endregion

namespace Obnevio.WebAccess
{
	/// <summary>
	/// Summary description for ChangePasswordDialog.
	/// </summary>
	public class ChangePasswordDialog : DialogPage
	{
		#region Fields

		protected Obnevio.WebAccess.Common.Repository m_repo = null;
		protected string UserName = "";

		#endregion

		#region Controls
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
		protected System.Web.UI.HtmlControls.HtmlInputPassword OldPasswordBox;
		protected System.Web.UI.HtmlControls.HtmlInputPassword NewPasswordBox;
		protected System.Web.UI.HtmlControls.HtmlInputPassword ConfirmPasswordBox;
		#endregion
		#region DialogPage
		protected override void OnLoad(EventArgs e)
		{
			OKName = Resources.StringTable.GetString("CHANGE");
			OKFunc = "OKClick";
			
			base.OnLoad(e);
			
			// This must come before the Repository read on the next line, because the getter
			// caches its first lookup in m_repo and would otherwise search with the empty default
			// name.
			RepositoryName = Request.QueryString["RepositoryName"];
			UserName = this.Repository.Conn.UserName;
		}
		#endregion

		#region Properties

		public Repository Repository
		{
			get
			{
				if (m_repo == null)
				{
					WebAccessSession sessionObj = WebAccessSession.GetSessionObject();
					m_repo = sessionObj.ConnectionManager.GetRepositoryByNameEx(Server.HtmlDecode(RepositoryName), false);
				}

				return m_repo;
			}
		}

		public string RepositoryName
		{
			get
			{
				// The name is kept in ViewState so it survives postbacks, and it reads as an empty
				// string when nothing was stored.
				if (ViewState["RepositoryName"] != null)
					return (string)ViewState["RepositoryName"];
				return "";
			}
			set
			{
				ViewState["RepositoryName"] = value;
			}
		}

		#endregion
	}
}
