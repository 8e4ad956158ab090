using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Controls;
using Obnevio.WebAccess.Resources;

using LFSO91Lib;
using System.Runtime.InteropServices;

namespace Obnevio.WebAccess.Dialogs
{
	public partial class VersioningDetails : DialogPage
	{
		private const string kGeneralErrorAlertScriptKey = "errorAlert";
		/// <summary>
		/// The doubled braces are literal braces for string.Format. On confirm, the script sets the
		/// hidden override field to '1' and calls the OK function again, which posts back with
		/// override on.
		/// </summary>
		private const string kConfirmOverrideScriptFormat = "dojo.addOnLoad(function(){{if(confirm('{0}')){{dojo.byId('{1}').value='1';{2}();}}}});";
		private const string kConfirmOverrideScriptKey = "confirmOverride";

		/// <summary>
		/// Last Version number of the document
		/// </summary>
		public int LastVersion;

		/// <summary>
		/// The extension of the ElectFile
		/// </summary>
		public string Extension = String.Empty;
		protected bool m_hasDS = false;

		#region Query String Variables

		///<summary>
		/// Gets or sets the entry id
		/// </summary>
		public string EntryId { get; set; }

		///<summary>
		/// Gets or sets the repository name
		/// </summary>
		public string RepositoryName { get; set; }
		/// <summary>
		/// Version
		/// </summary>
		public string VersionNumber { get; set; }

		/// <summary>
		/// AVersion
		/// </summary>
		public int AVersionNumber { get; set; }

		/// <summary>
		/// BVersion
		/// </summary>
		public int BVersionNumber { get; set; }

		/// <summary>
		/// Determines whether to trumps write permissions
		/// </summary>
		public bool IsReadOnly { get; set; }

		private string OrigComment
		{
			get
			{
				// A missing or empty view state value reads as "", so an edit compared against it
				// never sees null.
				if (!string.IsNullOrEmpty(ViewState["OrigComment"] as string))
					return (string)ViewState["OrigComment"];

				return "";
			}
			set
			{
				ViewState["OrigComment"] = value;
			}
		}
		private string OrigLabels
		{
			get
			{
				if (!string.IsNullOrEmpty(ViewState["OrigLabels"] as string))
					return (string)ViewState["OrigLabels"];

				return "";
			}
			set
			{
				ViewState["OrigLabels"] = value;
			}
		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			// Getting events and query strings from the querystring
			RepositoryName = Request.QueryString["r"];
			EntryId = Request.QueryString["i"];
			VersionNumber = Request.QueryString["v"];
			// Any non-empty "ro" value makes the dialog read-only, for example "ro=0" too.
			IsReadOnly = !String.IsNullOrEmpty(Request.QueryString["ro"]);

			// Setting Javascript functions
			OKFunc = "OKClick";


                HelpFile = Obnevio.WebAccess.Common.Configuration.GetHelpUrl("#Versioning%5FViewingVersions.htm");


            // Getting Current Connection
			WebAccessSession WebAccessSession = WebAccessSession.GetSessionObject();
			LFDatabase database = WebAccessSession.ConnectionManager.GetRepositoryByName(RepositoryName);
			m_hasDS = database.Server.HasFeature("Digital Signature");

			// Getting the document
			LFDocument doc = GetDoc();

			LFVersionControlInfo info = doc.VersionControlInfo;

			// Assuming version count is at least 1
			LFVersionHistory history = info.VersionHistory;


			string[] strings = new string[1] { VersionNumber };

			// When "vc" is present it replaces "v" for the version range; exactly two entries give
			// an ordered pair, so "5,2" becomes A=2, B=5.
			if (Request["vc"] != null)
			{
				// split everything
				strings = Request["vc"].Split(",".ToCharArray());
			}

			// if there is exactly 2
			if (strings.Length == 2)
			{
				AVersionNumber = System.Convert.ToInt32(strings[0]);
				BVersionNumber = System.Convert.ToInt32(strings[1]);
				if (AVersionNumber > BVersionNumber)
				{
					int temp = BVersionNumber;
					BVersionNumber = AVersionNumber;
					AVersionNumber = temp;
				}
			}
			// else it has only 1 Version to view
			else
			{
				// With one version, B is the newest; a history of 7 versions gives B=7. Only this
				// branch sets LastVersion.
				AVersionNumber = System.Convert.ToInt32(strings[0]);
				BVersionNumber = history.Count;
				LastVersion = BVersionNumber;
			}

			// Getting/setting viewstate
			if (!IsPostBack)
			{
				PopulateData();
			}
			else
			{
				// Every postback counts as an OK and saves; a first request only shows data.
				SaveData();
			}

			// Get the Extension
			GetExtension(doc);

			// The base class runs last, after Closed and the result value have been set by
			// SaveData.
			base.OnLoad(e);
		}

		/// <summary>
		/// Gets the extension of the document's electronic file
		/// </summary>
		/// <param name="doc"></param>
		private void GetExtension(LFDocument doc)
		{
			try
			{
				LFElectFile file = doc.ElectFile;
				if (!file.IsEmpty)
				{
					Extension = file.Extension;
				}
			}
			catch
			{ // electFiles cannot be found.
			}
		}

		/// <summary>
		/// Gets the Document
		/// </summary>
		/// <returns>LFDocument</returns>
		private LFDocument GetDoc()
		{
			string reponame = Request["r"];
			int id = Int32.Parse(Request["i"]);

			// Getting Current Connection
			WebAccessSession WebAccessSession = WebAccessSession.GetSessionObject();
			LFDatabase database = WebAccessSession.ConnectionManager.GetRepositoryByName(reponame);

			// Getting the document
			LFEntry entry = (LFEntry)database.GetEntryByID(id);
			LFDocument doc = (entry.EntryType == Entry_Type.ENTRY_TYPE_SHORTCUT) ? ((LFShortcut)entry).EntryReferenced as LFDocument : entry as LFDocument;

			return doc;
		}

		/// <summary>
		/// Populates the data
		/// </summary>
		private void PopulateData()
		{
			LFDocumentVersion version = GetDocumentVersion();
			ModifiedBySpan.InnerHtml = System.Web.HttpUtility.HtmlEncode(version.CreatorName);
			ModifiedTimeSpan.InnerHtml = DateTimeUtil.GetShortDateLongTimeString(version.CreateDate, Session);
			ChangesSpan.InnerHtml = GetChangesString(version);

			// add labels
			try
			{
				VersionDetailsEditor.AddLabels(version.Labels);

				// The baseline is taken from the editor after loading, so a later comparison is
				// made against the same raw form it produces.
				OrigLabels = VersionDetailsEditor.LabelsRawValue;
			}
			catch (COMException ex)
			{
				VersionDetailsEditor.AddLabels(null); // we can't show the current labels
				// An empty baseline means the placeholder text, submitted unchanged, is not
				// treated as an edit.
				OrigLabels = ""; // don't save changes if there is no error
				VersionDetailsEditor.LabelsErrorMessage = ex.Message;
			}

			// add comment
			try
			{
				VersionDetailsEditor.Comment = version.Comment;

				OrigComment = version.Comment;
			}
			catch (COMException ex)
			{
				VersionDetailsEditor.Comment = String.Empty;
				VersionDetailsEditor.CommentErrorMessage = ex.Message;
				OrigComment = String.Empty;
			}

			UpdateSignatureLink(version);
		}

		/// <summary>
		/// Update the signature link
		/// </summary>
		private void UpdateSignatureLink(LFDocumentVersion docVersion)
		{
			// m_doc is set only by GetDocumentVersion, so this must run after it.
			if (null == m_doc)
			{ // nothing to do
				return;
			}

			LFDatabase db = docVersion.Database;
			var signatures = GetSignaturesByVersion(m_doc, docVersion.VersionNumber);

			const string kSignatureFormat = "<a href=\"#\" onclick=\"return _onViewSingleSigatureClick({1},{2});\">{0}</a>";

			List<string> ids = new List<string>();
			List<string> sigStrings = new List<string>();
			foreach (LFDocumentSignature sig in signatures)
			{
				string displayName = StringTable.GetString("UNKNOWN_SIGNER");
				try
				{
					WACertificateInfo certInfo = null;

					try
					{
						// A signature whose certificate can't be read still shows, under the
						// unknown-signer name.
						certInfo = new WACertificateInfo(sig, db);
					}
					catch (Exception) { }

					if (null != certInfo && !string.IsNullOrEmpty(certInfo.IssuedToName))
					{
						// Signer names are HTML-encoded because they are placed into markup.
						displayName = System.Web.HttpUtility.HtmlEncode(certInfo.IssuedToName);
					}
				}
				catch (Exception) { } // ignore these exceptions

				string itemText = string.Format(kSignatureFormat,
					displayName, // text show to user
					m_doc.ID, sig.SignatureID);  // parameter passed in the function

				sigStrings.Add(itemText);
				ids.Add(sig.SignatureID.ToString());
			}

			// this is the list of signature id
			SignaturesList.Value = string.Join("_", ids.ToArray());

			// style the link
			SignaturesSpan.InnerHtml = string.Join(" , ", sigStrings.ToArray());
		}

		private List<LFSO91Lib.LFDocumentSignature> GetSignaturesByVersion(LFDocument doc, int versionNumber)
		{
			var toRet = new List<LFSO91Lib.LFDocumentSignature>();
			// All properties are requested, including the version number that each signature's
			// DocumentVersion is compared by below.
			LFDocumentSignatureCollection sigs = (LFDocumentSignatureCollection)doc.GetSignatures(Document_Signature_Property.LFDOCSIG_PROP_ALL);
			foreach (LFDocumentSignature sig in sigs)
			{
				if (sig.DocumentVersion == versionNumber)
				{
					toRet.Add(sig);
				}
			}
			return toRet;
		}

		/// <summary>
		/// Save the things that are changed
		/// </summary>
		private void SaveData()
		{
			Closed = true;

			// A save is attempted only when the comment or labels differ from the values shown
			// when the dialog opened.
			bool hasCommentChanged = !String.Equals(VersionDetailsEditor.Comment, OrigComment);
			bool hasLabelsChanged = !String.Equals(VersionDetailsEditor.LabelsRawValue, OrigLabels);

			// handle empty labels case
			if (hasLabelsChanged && string.IsNullOrEmpty(OrigLabels) && string.Equals(VersionDetailsEditor.LabelsRawValue, GetString("VERSION_LABELS_PLACEHOLDER_TEXT")))
			{
				hasLabelsChanged = false;
			}

			try
			{
				// Getting the document
				GetDocumentVersion();

				// Set to '1' by the confirm script after a duplicate-label prompt.
				bool overrideLabel = !string.IsNullOrEmpty(BoolOverrideLabel.Value);

                VersionDetailsUpdater vdUpdater = new VersionDetailsUpdater(m_version);


                if (hasCommentChanged || hasLabelsChanged)
				{
					// update labels and comments in version details updater
					if (!vdUpdater.Update(VersionDetailsEditor.Labels,
						VersionDetailsEditor.Comment,
						overrideLabel, // override label
						true)) // changing options on version; no pagelocking
					{
						// On failure the dialog stays open, showing the error messages or the
						// override prompt.
						Closed = false;

						// handle failures
						if (vdUpdater.DupLabel)
						{
							AddConfirmOverwriteScript();
						}
						if (vdUpdater.LabelErrMsg != null)
						{
							VersionDetailsEditor.LabelsErrorMessage = vdUpdater.LabelErrMsg;
						}
						if (vdUpdater.CommentErrMsg != null)
						{
							VersionDetailsEditor.CommentErrorMessage = vdUpdater.CommentErrMsg;
						}
					}
				}
			}
			catch (Exception e)
			{
				e = ErrorHandler.Standardize(e);

				VersionDetailsEditor.LabelsErrorMessage = e.Message;
				Closed = false;
			}
			if (Closed)
			{
				if (hasCommentChanged || hasLabelsChanged)
				{
					// The opener is told of a change only on a successful save that changed
					// something.
					ObjectValueToSet = "{ hasChanged : true }";
				}

			}
		}

		/// <summary>
		/// Gets the previous, non-deleted DocumentVersion
		/// </summary>
		/// <param name="myVersion">current docVersion</param>
		/// <returns>the previous DocumentVersion</returns>
		public ILFDocumentVersion GetPreviousDocumentVersion(LFDocumentVersion myVersion)
		{
			ILFVersionHistory versions = myVersion.VersionHistory;
			int myNum = myVersion.VersionNumber;

			// Get previous, non-deleted version
			for (int i = myNum - 1; i >= 1; i--)
			{
				LFDocumentVersion version = versions.get_VersionByNumber(i);
				if (!version.IsDeleted)
				{
					return version;
				}
			}

			// Otherwise, return null
			return null;
		}

		public string GetChangesString(ILFDocumentVersion curVersion)
		{
			if (null == curVersion)
			{
				return string.Empty;
			}
			return VersioningManager.GetVersionChangesString(curVersion);
		}

		/// <summary>
		/// Gets the LFDocumentVersion
		/// </summary>
		/// <returns>LFDocumentVersion</returns>
		private LFDocumentVersion GetDocumentVersion()
		{
			if (null == m_version)
			{
				// Getting Current connection
				ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);

				//Getting database
				LFDatabase database = connectionManager.GetRepositoryByName(RepositoryName);


				// getting this entry
				int entryId = Int32.Parse(EntryId);
				LFEntry entry = (LFEntry)database.GetEntryByID(entryId);

				// A shortcut is followed to its target document; any other entry type leaves m_doc
				// null, and an exception follows.
				if (entry.EntryType == Entry_Type.ENTRY_TYPE_SHORTCUT) // shortcut
				{
					m_doc = (LFDocument)((LFShortcut)entry).EntryReferenced;
				}
				else if (entry.EntryType == Entry_Type.ENTRY_TYPE_DOCUMENT) // document
				{
					m_doc = (LFDocument)entry;
				}

				// Check that this is a document
				if (null == m_doc)
				{
					throw new Exception("Entry is not a document or a shortcut to a document.");
				}

				LFVersionControlInfo info = m_doc.VersionControlInfo;

				LFVersionHistory history = info.VersionHistory;

				int versionId = Int32.Parse(VersionNumber);
				// The result is cached in m_version, so later calls in the same request reuse the
				// entry and version.
				m_version = history.get_VersionByNumber(versionId);

			}

			return m_version;
		}

		LFDocumentVersion m_version;
		LFDocument m_doc;

		/// <summary>
		/// Adds the script which asks the user for confirmation,
		/// when overwriting an existing label
		/// </summary>
		private void AddConfirmOverwriteScript()
		{
			string script;
			script = string.Format(kConfirmOverrideScriptFormat,
				HttpUtility.JavaScriptStringEncode(StringTable.GetString("CONFIRM_OVERRIDE_VERSION_LABEL")),
				this.BoolOverrideLabel.ClientID,
				OKFunc);

			ClientScript.RegisterClientScriptBlock(this.GetType(),
				kConfirmOverrideScriptKey, script, true);
		}
	}
}
