/*
 * Prepares the save-column-profile dialog. On a first load it labels the controls and reads the
 * repository, folder and multi-sort columns from the request. It serializes the columns for client
 * script and fills the list box with existing profile names. Callbacks and postbacks only set the
 * dialog buttons.
 */
using System;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;
using System.Web.Script.Serialization;

namespace Obnevio.WebAccess.Dialogs
{
	/// <summary>
	/// Dialog for saving a column profile.
	/// </summary>
	public partial class SaveColumnProfileDialog : DialogPage
	{
		protected string RepositoryName = "";
        protected int FolderID = 1;
		protected string DuplicatedNameString = "";
		protected string MultiSortColumnNames;
		protected string MultiSortIsAscs;



		protected override void OnLoad(EventArgs e)
		{
			ShowButtons = true;
			ShowCancel = true;

			OKName = StringTable.GetString("SAVE");
			CloseFunc = "CloseFunc";
			CancelFunc = "CloseFunc";
			OKFunc = "OKFunc";
			base.OnLoad(e);
			if (!Page.IsCallback && !Page.IsPostBack)
			{
				Localize();
				// The name is HTML-encoded here, and this encoded value is what PopulateListBox
				// passes to the repository lookup.
				RepositoryName = Server.HtmlEncode(Request["db"]);
				// When folID is missing or not a number, TryParse sets FolderID to 0, replacing
				// the initial 1.
				Int32.TryParse(Request["folID"], out FolderID);
				string[] sColumnNames = null;
				string[] sIsAscs = null;
				// Both mn and ma must be present. Otherwise both arrays stay null and serialize to
				// the JSON text null.
				if (Request["mn"] != null && Request["ma"] != null)
				{
					sColumnNames = Request["mn"].Split(',');
					sIsAscs = Request["ma"].Split(',');
				}

				JavaScriptSerializer serializer = new JavaScriptSerializer();
				MultiSortColumnNames = serializer.Serialize(sColumnNames);
				MultiSortIsAscs = serializer.Serialize(sIsAscs);

				DuplicatedNameString = StringTable.GetString("ENTERED_COLUMN_PROFILE_ALREADY_EXISTS");

				PopulateListBox();
			}
		}

		private void Localize()
		{
			radioBttnSaveNew.Text = StringTable.GetString("SAVE_AS_A_NEW_COLUMN_PROFILE");
			radioBttnReplaceExisting.Text = StringTable.GetString("REPLACE_AN_EXISTING_COLUMN_PROFILE");
			DeleteProfile.Text = StringTable.GetString("DELETE_PROFILE");
		}

		private void PopulateListBox()
		{
			WebAccessSession session = WebAccessSession.GetSessionObject();
			LFDatabase currentDb = session.ConnectionManager.GetRepositoryByName(RepositoryName);
			session.ConnectionManager.GetUserSettings(currentDb);

			// Names are added in the order that GetAvailableColumnProfileNames yields them.
			foreach (string name in session.ColumnProfiles.GetAvailableColumnProfileNames())
			{
				lbCurrentProfiles.Items.Add(name);
			}
		}
	}
}
