/*
 * Settings panel with a reset button. It keeps the repository name from the db query parameter in
 * view state. On a first load it wires the button to a client function named after this control's
 * ClientID. UserSettings is only held here, and SaveValues does nothing.
 */
using System;
using System.Web.UI.WebControls;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
	/// <summary>
	/// Settings module for resetting settings.
	/// </summary>
	public partial class Resetting : System.Web.UI.UserControl
	{
		UserSettings m_userSettings;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// This is set on every load, postbacks included, so the query string value replaces
			// any name already stored.
			RepositoryName = Request.QueryString["db"];
			if (!Page.IsPostBack)
			{
				ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
				if (cm != null)
				{
					bool isAutoLoggedOn = cm.IsAutoLoggedOn;
				}

				// The handler name is built from ClientID; for example, "ctl00_Reset" gives
				// ctl00_Reset_Resetting(). Returning false cancels the button's default action.
				ResettingButton.Attributes["onclick"] = this.ClientID + "_Resetting(); return false;";
			}
		}

		/// <summary>
		/// string representing the name of the repository
		/// </summary>
		public string RepositoryName
		{
			get
			{
				// Returns an empty string, never null, when nothing has been stored.
				if(ViewState["RepositoryName"] != null)
					return (string)ViewState["RepositoryName"];
				else
					return "";
			}
			set
			{ 
				ViewState["RepositoryName"] = value;
			}
		}

		public void SaveValues()
		{}

		public UserSettings UserSettings
		{
			get
			{
				return m_userSettings;
			}

			set
			{
				m_userSettings = value;
			}
		}
	}
}
