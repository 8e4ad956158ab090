/*
 * Lets a user view and change display preferences for one repository: entries per page, thumbnails
 * per page, how document icons are coloured, whether document icons are used, and whether only the
 * latest document in a link group is shown. On every load, OnLoad resolves the repository from the
 * "db" query value, checks the connection and sets the localized labels. On the first request
 * only, it fills the two lists and sets the controls from the stored user settings.
 * SaveChangesButton_Click writes the control values back under the same keys. Pages of errors
 * raised by the footer are shown in ErrorMessage.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Web.UI;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Light
{
	public class ViewSettings : WebAccessPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;

		protected Header LightHeader;

		protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;

		protected System.Web.UI.HtmlControls.HtmlSelect NumEntriesSelect;
		protected System.Web.UI.HtmlControls.HtmlSelect NumThumbsSelect;

		protected CheckBox LatestVersionsCheck;

		protected RadioButton ColorByTemplateButton;
		protected RadioButton ColorByVolumeButton;

		protected CheckBox UseDocIconsCheck;


		protected Button SaveChangesButton;

		protected Footer Footer;

		/// <summary>
		/// Shows the message of the exception raised by a child control; OnLoad hides the element
		/// again on the next load.
		/// </summary>
		private void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
		{
			this.ErrorMessage.InnerText = args.Exception.Message;
			this.ErrorMessage.Visible = true;
		}

		/// <summary>
		/// Choices offered in the entries and thumbnails lists, in display order; a stored value
		/// outside these is appended as an extra option.
		/// </summary>
		protected static int[] ListingSizes = new int[] {5, 10, 15, 20, 25, 30, 40, 50};
		protected static int[] ThumbnailSizes = new int[] {2, 4, 6, 8, 10, 12, 20};

		override protected void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// clear the error message each time the page is loaded
			this.ErrorMessage.InnerText = "";
			this.ErrorMessage.Visible = false;
			this.Footer.OnHasError += new Footer.OnErrorEventHandler(ChildControl_OnHasError);

			// The repository has to be assigned before CheckConnected and before any settings are
			// read, because both use RepositoryName.
			this.RepositoryName = Request["db"];
			ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx");

			this.ColorByTemplateButton.Text = StringTable.GetString("TEMPLATE"); //ColorByTemplateButton
			this.ColorByVolumeButton.Text = StringTable.GetString("VOLUME"); //ColorByVolumeButton
			this.UseDocIconsCheck.Text = StringTable.GetString("USE_DOCUMENT_ICONS_FOR_ED"); //UseDocIconsCheck
			this.LatestVersionsCheck.Text = StringTable.GetString("SHOW_ONLY_THE_LATEST_DOCUMENT_IN_A_LINK_GROUP"); //LatestVersionsCheck
			this.SaveChangesButton.Text = StringTable.GetString("SAVE_CHANGES"); //SaveChangesButton



			// The checkboxes post "1" instead of the browser's default value when checked.
			this.UseDocIconsCheck.InputAttributes["value"] = "1";
			this.LatestVersionsCheck.InputAttributes["value"] = "1";
			
			// Lists are filled and controls set only on the first request; on postback the posted
			// values are kept, so the user's choices reach the save handler.
			if(!Page.IsPostBack)
			{
				ConnectionManager cntnMgr = ConnectionManager.GetConnectionManager(Session);
				Obnevio.WebAccess.Common.UserSettings.UserSettings userSet = cntnMgr.GetUserSettings(cntnMgr.GetRepositoryByName(RepositoryName));

                int intEntriesSettingsMatchesInArray = -1;
				int entriesSettings = 0;
				// TryParse leaves 0 on a missing or non-numeric value, so "abc" or an empty value
				// falls through to the default of 10, as does any negative number.
				int.TryParse(userSet["[WEBACCESSLIGHT]EntriesPerPage"], out entriesSettings);
				if(entriesSettings <= 0)
                {
					entriesSettings = 10; //default is 10.
                }
				
                int intIndex = 0; //will count via iterations.
				foreach (int val in ListingSizes)
				{
					this.NumEntriesSelect.Items.Add(val.ToString());
                    if (val == entriesSettings)
                    {
                        intEntriesSettingsMatchesInArray = intIndex;
                    }
					intIndex++;
				}
                // For example, a stored 35 matches no entry in ListingSizes, so "35" is added
                // after "50" and can still be selected below.
                if (intEntriesSettingsMatchesInArray < 0) //then it must have been set to something a little weird. it is not in the array.
                {
                    this.NumEntriesSelect.Items.Add(entriesSettings.ToString());
                }
                NumEntriesSelect.Value = entriesSettings.ToString();

                int intThumbSetingsMatchesInArray = -1;
				int thumbsSettings = 0;
				// Same steps as for entries: unparsable or non-positive values become 4, and an
				// unlisted value such as 7 is appended after "20".
				int.TryParse(userSet["[WEBACCESSLIGHT]ThumbsPerPage"], out thumbsSettings);
				if(thumbsSettings <= 0)
                {
					thumbsSettings = 4; //default is 4.
                }

				intIndex = 0;
                foreach (int val in ThumbnailSizes)
                {
                    this.NumThumbsSelect.Items.Add(val.ToString());
                    if (val == thumbsSettings)
                    {
                        intThumbSetingsMatchesInArray = intIndex;
                    }
                    intIndex++;
				}
                if (intThumbSetingsMatchesInArray < 0) //then it must have been set to something a little weird. it is not in the array.
                {
                    this.NumThumbsSelect.Items.Add(thumbsSettings.ToString());
                }
                NumThumbsSelect.Value = thumbsSettings.ToString();


				// Only the exact string "2" selects colouring by volume; any other or missing
				// value selects colouring by template.
				if(string.Equals(userSet["[SETTINGS]DocumentIconType"], "2"))
				{
					this.ColorByTemplateButton.Checked = false;
					this.ColorByVolumeButton.Checked = true;

				}
				else
				{
					this.ColorByVolumeButton.Checked = false;
					this.ColorByTemplateButton.Checked = true;
				}

				// Both boxes are ticked only for the exact text "Yes", which matches what the save
				// handler writes.
				UseDocIconsCheck.Checked = string.Equals(userSet["[SETTINGS]UseDocumentIcons"], "Yes");
				LatestVersionsCheck.Checked = string.Equals(userSet["[SETTINGS]LatestVersionsOnly"], "Yes");
			}
		}

		protected void SaveChangesButton_Click(object sender, EventArgs e)
		{
			ConnectionManager cntnMgr = ConnectionManager.GetConnectionManager(Session);
			Obnevio.WebAccess.Common.UserSettings.UserSettings userSet = cntnMgr.GetUserSettings(cntnMgr.GetRepositoryByName(RepositoryName));

			// All five values are assigned between setting WaitToUpdate and the single call to
			// Update at the end.
			userSet.WaitToUpdate = true;

			// Saves the list values as strings, so an appended value such as "35" is stored
			// unchanged.
			userSet["[WEBACCESSLIGHT]EntriesPerPage"] = this.NumEntriesSelect.Value;
            userSet["[WEBACCESSLIGHT]ThumbsPerPage"] = this.NumThumbsSelect.Value;
			// Writes "1" for template and "2" for volume, the pair that OnLoad reads back.
			userSet["[SETTINGS]DocumentIconType"] = ColorByTemplateButton.Checked ? "1" : "2";


			userSet["[SETTINGS]UseDocumentIcons"] = UseDocIconsCheck.Checked ? "Yes" : "No";
			userSet["[SETTINGS]LatestVersionsOnly"] = LatestVersionsCheck.Checked ? "Yes" : "No";
				
			userSet.Update();
		}

		/// <summary>
		/// A Repository name should be put on the query string.
		/// Every time the page is loaded, please update the RepositoryName property.  
		/// The property will set the RepositoryName with the name on the query string
		/// or on the viewstate.  This will reflect which connection is being viewed.
		/// </summary>
		public string RepositoryName
		{
			get
			{
				// A name already held in ViewState wins; only when none is held does the getter
				// ask the connection manager.
				if (this.ViewState["RepositoryName"] != null)
				{
					return (string) this.ViewState["RepositoryName"];
				}
                ConnectionManager cntnMgr = ConnectionManager.GetConnectionManager(Session);
                string repoName = cntnMgr.GetLoggedInRepositoryName();
                // Uses the logged-in repository only when it is named and the session is logged in
                // to it; otherwise the default repository is used, and the result is cached in
                // ViewState.
                if (String.IsNullOrEmpty(repoName) || !ConnectionManager.IsLoggedIn(repoName, Session))
                {
                    repoName = cntnMgr.GetDefaultRepositoryName();
                }
				this.ViewState["RepositoryName"] = repoName;
				return repoName;
			}
			set
			{
				this.ViewState["RepositoryName"] = value;
			}
		}
	}
}
