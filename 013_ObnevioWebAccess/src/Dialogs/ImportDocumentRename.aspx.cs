/*
 * Prompts for a new name for an imported document and fills the prompt with a message and a
 * suggested name. OnLoad copies the repository, folder ID, upload token and optional name from the
 * query string into the properties, and GetSuggestedName then reads those properties. It picks a
 * name to show: the passed name, the user's autoname default, or the uploaded file's name as cut
 * down by getDisplayName. The parent folder then turns that name into a suggestion. The file's
 * extension is kept only when the user settings allow it and the upload is classed as
 * "Electronic".
 */
using System;
using Brettle.Web.NeatUpload;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;
using Web.Util;
using Obnevio.WebAccess.Common.UserSettings;

namespace Obnevio.WebAccess.Dialogs
{
	public class ImportDocumentRename : DialogPage
	{

		private string m_parentEntryId;
		private string m_RepositoryName;
		private string m_importToken;
		public string m_name;

		public string ParentFolderID
		{
			get
			{
				return m_parentEntryId;
			}
			set
			{
				m_parentEntryId = value;
			}
		}

		public string RepositoryName
		{
			get
			{
				return m_RepositoryName;
			}
			set
			{
				m_RepositoryName = value;
			}
		}

		public string ImportToken
		{
			get
			{
				return m_importToken;
			}
			set
			{
				m_importToken = value;
			}
		}
		
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}

		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label displayMsg;
		protected System.Web.UI.WebControls.TextBox tbNewName;

		protected override void OnLoad(EventArgs e)
		{
			OKName = StringTable.GetString("OK");
			OKFunc = "OKClick";
			CloseFunc = "CloseClick";

			base.OnLoad(e);
			
			// Get querystring info
			RepositoryName = Request.QueryString["r"];
			ParentFolderID = Request.QueryString["folID"];
			ImportToken = Request.QueryString["t"];
			// A missing or empty name is stored as String.Empty, which sends GetSuggestedName down
			// the branch that builds the name from settings or from the upload.
			if (!String.IsNullOrEmpty(Request.QueryString["name"]))
			{
				Name = Request.QueryString["name"];
			}
			else
			{
				Name = String.Empty;
			}			

			// First is the name shown in the message; it is HTML-encoded because it comes from the
			// query string or a file name. Second pre-fills the text box.
			Pair<string,string> displayAndSuggestedNames = this.GetSuggestedName();
			displayMsg.Text = String.Format(StringTable.GetString("OBJECT_X_ALREADY_EXIST_IN_FOLDER_FORMATTER"),
				System.Web.HttpUtility.HtmlEncode(displayAndSuggestedNames.First));
			tbNewName.Text = displayAndSuggestedNames.Second;
		}

		protected Pair<string,string> GetSuggestedName()
		{
			WebAccessSession session = WebAccessSession.GetSessionObject();

			LFDatabase database = session.ConnectionManager.GetRepositoryByName(this.RepositoryName);
			// int.Parse throws if folID is missing or not a number.
			LFFolder parentFolder = (LFFolder)database.GetEntryByID(int.Parse(this.ParentFolderID));
			UserSettings userSettings = session.ConnectionManager.GetUserSettings(database);

			string displayName = String.Empty;
			string suggestedName = String.Empty;
			if (String.IsNullOrEmpty(Name))
			{
				// start by checking whether the file should be ecm or electronic
				bool retainExtension = false;
				string filePath = null;
				// Any value other than exactly "No", including a missing setting, goes on to check
				// the document type.
				if (!String.Equals(userSettings["[OPTIONS]RetainFileExtensions"],"No"))
				{
					// filePath is fetched here only when the type check needs it; the
					// autoname-less branch below fetches it if it is still null.
					filePath = UploadManager.Instance.getFilePath(ImportToken);
					string importConversionList = userSettings["[OPTIONS]ImportConversionList"];
					string docType = FileImportType.getDocumentType(filePath, importConversionList);
					if(String.Equals("Electronic",docType))
					{
						retainExtension = true;
					}
				}

				displayName = StringTable.GetString("NEW_DOCUMENT");
				// The default document name is used only when AutonameImports is exactly "Yes";
				// otherwise this is null and the file name is used instead.
				string autoNameDefDocName = String.Equals(userSettings["[SETTINGS]AutonameImports"], "Yes") ? userSettings["[SETTINGS]AutonameDefDocName"] : null;
				if (!String.IsNullOrEmpty(autoNameDefDocName))
				{
					displayName = autoNameDefDocName;
					if (retainExtension)
					{
						// retainExtension is true only after filePath was set above, so filePath
						// is not null here.
						int dotIndex = filePath.LastIndexOf('.');
						if (dotIndex >= 0)
						{
							string extension = filePath.Substring(dotIndex);
							if(extension.Contains("\\"))
							{
								extension="";
							}
							displayName += extension;
						}
					}
				}
				else
				{
					if(filePath == null)
					{
						filePath = UploadManager.Instance.getFilePath(ImportToken);
					}
					displayName = getDisplayName(filePath, retainExtension);
				}
			}
			else
			{
				displayName = Name;
			}

			suggestedName = parentFolder.GetNameSuggestion(displayName);
			return new Pair<string,string>(displayName, suggestedName);
		}

		protected string getDisplayName(string filePath, bool retainExtension)
		{
			string fileName = null;

			if (retainExtension)
			{
				fileName = System.IO.Path.GetFileName(filePath);
			}
			else
			{
				fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
			}

			// The first two underscore-separated parts are dropped and the rest rejoined. For
			// example, "abc_123_my_report.pdf" without its extension gives the parts "abc", "123",
			// "my", "report", which become "my_report".
			string[] subStrings = fileName.Split("_".ToCharArray()); // remove upload system prefix

			// add back any extra underscores
			string displayName = String.Join("_",subStrings,2,subStrings.Length-2);

			return displayName;
		}
	}
}
