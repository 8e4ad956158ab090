/*
 * Builds a dialog for choosing a link target from a repository entry. OnLoad reads the repository
 * name and entry ID from the request and works out the starting folder. It points the entry
 * listing control there and fills a dropdown with link directions. It then registers three client
 * scripts: the initial settings, the current link data taken from the LinksData request value, and
 * the repository's link definitions. Each helper looks up the repository again through the
 * session's connection manager, using m_repositoryName and m_entryID, so OnLoad must set those
 * fields first.
 */
using System;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Controls;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
	public class LinkPicker : DialogPage
	{
		public string m_repositoryName;
		public int m_entryID;
		public int m_startFolderID;
		public string m_pageTitle;
		public string[] m_validEntryTypes;
		public string[] m_validEntryTypesMsg;
		public int[]m_entriesPerPage;
		public int[] m_excludeEntryList;
		public string[] m_excludeErrorMsg;
		public string[] m_showEntryTypes;
		public bool[] m_allowMultipleSelect;
		
		/// <summary>
		/// Becomes "right" when the string table reports a right-to-left direction, otherwise
		/// "left".
		/// </summary>
		protected string hDirection;

		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.ImageButton myUpButton;
		protected Obnevio.WebAccess.Common.Controls.EntryListingControl myELC;
		protected System.Web.UI.WebControls.Literal SelectLinkLabel;
		protected System.Web.UI.WebControls.DropDownList SelectLinkDropDown;
		protected System.Web.UI.HtmlControls.HtmlGenericControl ReverseLinkSpan;

		protected override void OnLoad(EventArgs e)
		{
			hDirection = StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";

			myUpButton.ToolTip = StringTable.GetString("UP_FOLDER");

			JavaScriptSerializer serializer = new JavaScriptSerializer();

			m_repositoryName = Request["RepositoryName"];
			// Convert.ToInt32 gives 0 when EntryId is absent.
			m_entryID = Convert.ToInt32(Request["EntryId"]);
			
			// For shortcuts and other entry types this is -1, which reaches the listing control as
			// the string "-1".
			m_startFolderID = GetStartingFolderID(m_entryID);
			myELC.RepositoryName = m_repositoryName;
			myELC.StartingFolderID = m_startFolderID.ToString();
			
			OKName = StringTable.GetString("ADD_LINK");
			OKFunc = "OKClick";
			ShowButtons = true;
			ShowCancel=true;
			HelpFile  = Configuration.GetHelpUrl("#Relationships.htm");

			// call onload
			base.OnLoad(e);

			ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(this.Page.Session);
			LFDatabase repository = connectionManager.GetRepositoryByName(m_repositoryName);
			ILFEntry selectedEntry = (ILFEntry) repository.GetEntryByID(m_entryID);

			// set custom page title
			this.Page.Title = StringTable.GetString("CREATE_DOCUMENT_LINK");


			// populate link list
			this.PopulateLinkList();
			
			// Names longer than 17 characters are cut to their first 13 plus "...". A 20-character
			// name thus becomes 16 characters. The result is HTML-encoded because it goes into
			// label text.
			string folderFullPath = HttpUtility.HtmlEncode(selectedEntry.Name.Length <= 17 ? selectedEntry.Name : selectedEntry.Name.Substring(0, 13) + "...");
			SelectLinkLabel.Text = String.Format(StringTable.GetString("CHOOSE_LINK_FROM_X_FORMATTER_PROMPT"),
				folderFullPath);

			// create the script block
			ClientScriptManager manager = this.Page.ClientScript;
			string initializeScript = this.GetInitializeScript();
			// The key includes ClientID, and the final true makes ASP.NET wrap the code in script
			// tags.
			manager.RegisterStartupScript(this.GetType(), this.ClientID + "Initialize", initializeScript,true);

			// because the Javascript intrinsic for EntryData is too large, put it in a variable
			// and send to Javascript using RegisterClientScriptBlock.
			string linksDataString = Request["LinksData"];
			// Parsing and re-serializing means the script gets serializer-produced JSON, not the
			// raw request text. Input that is not valid JSON makes DeserializeObject throw.
			object linksData = serializer.DeserializeObject(linksDataString); // parse LinksData and write it back out as serializer-encoded JSON
			string linksDataJson = serializer.Serialize(linksData);
			// The "|| null" turns any falsy parsed value into null on the client.
			string linksDataFormat = "var curLinkData = {0} || null;";
			string linksDataStringCompleted = String.Format(linksDataFormat, linksDataJson);
			manager.RegisterClientScriptBlock(this.GetType(), "curLinkData" + this.ClientID, linksDataStringCompleted, true);

			// serialize the link definitions into a javascript array
			ILFCollection allLinkTypes = (LFSO91Lib.ILFCollection)repository.GetAllLinkTypes();
			LinkDefinition[] linkDefinitions = new LinkDefinition[allLinkTypes.Count];
			// The COM collection is indexed from 1 while the array is indexed from 0, hence i-1.
			for (int i = 1; i <= allLinkTypes.Count; i++)
			{
				LFLinkType linkDefinition = (LFLinkType)allLinkTypes[i];
				LinkDefinition linkDefinitionInC = new LinkDefinition(linkDefinition);
				linkDefinitions[i-1] = linkDefinitionInC;
			}
			string linkDefsJson = serializer.Serialize(linkDefinitions);
			string linkDefsString = "var linkDefs = {0};";
			string linkDefsStringCompleted = String.Format(linkDefsString, linkDefsJson);
			manager.RegisterClientScriptBlock(this.GetType(), "linkDefs" + this.ClientID, linkDefsStringCompleted, true);
		}

		/// <summary>
		/// Returns the parent folder's ID for documents and tab documents, and the entry's own ID
		/// for folders. Shortcuts, void entries and any other type give -1.
		/// </summary>
		protected int GetStartingFolderID(int entryId)
		{
			ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(this.Page.Session);
			LFDatabase repository = connectionManager.GetRepositoryByName(m_repositoryName);
			ILFEntry selectedEntry = (ILFEntry) repository.GetEntryByID(entryId);

			// if the current entry is a document or shortcut, start in the location of that entry
			Entry_Type entryType = selectedEntry.EntryType;
			switch (entryType)
			{
				case Entry_Type.ETTabDocument:
				case Entry_Type.ETDocument:
					ILFEntry parentEntry = (ILFEntry) selectedEntry.ParentFolder;
					return parentEntry.ID;
				case Entry_Type.ETFolder:
					return selectedEntry.ID;
				case Entry_Type.ETShortCut:
				case Entry_Type.ETVoid:
                default:
					break;
			}
			return -1;
		}

		/// <summary>
		/// Builds a run of semicolon-separated global assignments. Strings go through the
		/// serializer so they are quoted and escaped, while numbers are written raw. For repository
		/// "Main" and start folder 7 the output begins RepositoryName="Main";StartLocation=[7];.
		/// </summary>
		public string GetInitializeScript()
		{
			// Create the initial script block
			System.Text.StringBuilder resultStringBuilder = new System.Text.StringBuilder();
			JavaScriptSerializer serializer = new JavaScriptSerializer();
			System.Collections.Generic.List<int> jsArray = new System.Collections.Generic.List<int>();

			resultStringBuilder.AppendFormat("RepositoryName={0};", serializer.Serialize(this.m_repositoryName));
			resultStringBuilder.AppendFormat("StartLocation=[{0}];", this.m_startFolderID);
			resultStringBuilder.AppendFormat("EntriesPerPage=[{0}];", 50);
			resultStringBuilder.AppendFormat("AllowMultipleSelect=[{0}];", "false");

			resultStringBuilder.AppendFormat("ValidEntryTypesMsg=[{0}];", serializer.Serialize(StringTable.GetString("DOCUMENTS_CAN_ONLY_LINK_TO_OTHER_DOCUMENTS")));
			resultStringBuilder.AppendFormat("ExcludeErrorMsg=[{0}];", serializer.Serialize(StringTable.GetString("CANNOT_LINK_DOCUMENTS_TO_ITSELF")));
			resultStringBuilder.AppendFormat("ExcludeEntryList=[{0}];", this.m_entryID);
			resultStringBuilder.AppendFormat("ValidEntryTypes=[{0}];", serializer.Serialize(StringTable.GetString("DOCUMENT").ToUpper()));
			resultStringBuilder.AppendFormat("ShowEntryTypes=[{0},{1},{2}];", serializer.Serialize(StringTable.GetString("FOLDER").ToUpper()), serializer.Serialize(StringTable.GetString("DOCUMENT").ToUpper()), serializer.Serialize(StringTable.GetString("SHORTCUT").ToUpper()));

			ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(this.Page.Session);
			LFDatabase repository = connectionManager.GetRepositoryByName(this.m_repositoryName);
			ILFEntry selectedEntry = (ILFEntry) repository.GetEntryByID(m_entryID);
			// The repository name is joined directly to the entry's full path, with no separator
			// added here.
			resultStringBuilder.AppendFormat("EntryFullPath={0};", serializer.Serialize(m_repositoryName + selectedEntry.FullPath));

			// send the array of IDs that indicate path to root
			jsArray = new System.Collections.Generic.List<int>();
			// Walks up the parent chain until ParentFolder is null. After the reverse the root
			// comes first, so entry 42 in folder 7 under root 1 gives [1,7,42].
			while (selectedEntry != null)
			{
				jsArray.Add(selectedEntry.ID);
				selectedEntry = (ILFEntry) selectedEntry.ParentFolder;
			}
			jsArray.Reverse();
			resultStringBuilder.AppendFormat("PathToRootIDs={0};", serializer.Serialize(jsArray.ToArray()));

			return resultStringBuilder.ToString();
		}

		protected void PopulateLinkList()
		{
			ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(this.Page.Session);
			LFDatabase repository = connectionManager.GetRepositoryByName(m_repositoryName);
			repository.GetEntryByID(m_entryID);

			// reset the dropdown contents
			this.SelectLinkDropDown.Items.Clear();

			// set up the list of links
			ILFCollection allLinkTypes = (LFSO91Lib.ILFCollection)repository.GetAllLinkTypes();
			foreach (LFLinkType linkType in allLinkTypes)
			{
				// always add source type
				ListItem linkItem = new ListItem(linkType.SourceName, string.Format("{0},{1}", linkType.ID, "true"));
				this.SelectLinkDropDown.Items.Add(linkItem);

				// add target link type, if different from source
				if (String.Compare(linkType.SourceName, linkType.TargetName) != 0)
				{
					ListItem targetItem = new ListItem(linkType.TargetName, string.Format("{0},{1}", linkType.ID, "false"));
					this.SelectLinkDropDown.Items.Add(targetItem);
				}
			}
		}
	}
}
