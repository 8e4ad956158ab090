/*
 * Hosts the reset-settings dialog. It keeps the repository name in view state and opens that
 * repository lazily the first time CurrentDatabase is read. UserSettings is only held here, and
 * SaveValues does nothing.
 */
using System;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
	/// <summary>
	/// Dialog page for resetting settings.
	/// </summary>
	public partial class ResettingDialog : Obnevio.WebAccess.DialogPage
	{
		protected LFDatabase m_db;
		UserSettings m_userSettings;
		protected override void OnLoad(EventArgs eventArgs)
		{
			// Load page resources
			OKName = StringTable.GetString("OK");
			OKFunc = "OKClick";
			
			base.OnLoad(eventArgs);
			
			// This runs after the base load on every request, postbacks included, so the query
			// string value replaces any name already in view state.
			RepositoryName = Request.QueryString["RepositoryName"];  
		}

		/// <summary>
		/// gets the current lfdatabase.
		/// </summary>
		public LFDatabase CurrentDatabase
		{
			get
			{
				// The repository is looked up once per page instance and then cached. The name is
				// HTML-decoded before the lookup.
				if (m_db == null)
				{
					WebAccessSession session = WebAccessSession.GetSessionObject();
					m_db = session.ConnectionManager.GetRepositoryByName(Server.HtmlDecode(RepositoryName), false);
				}
				return m_db;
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
