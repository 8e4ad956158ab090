/*
 * Builds a dialog that shows the rights the current connection holds on one repository entry and
 * sets up its access-rights controls for editing. OnLoad reads EntryID and RepositoryName from the
 * request and passes them to both rights controls. It then opens the entry through the session's
 * connection manager and renders the entry's icon and path. FillRightsTable lists each valid right
 * as a read-only checkbox, and the read and write checks decide whether the page is refused,
 * read-only or editable. On a first plain load the session's pending rights changes are reset and
 * bound to this entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Controls;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Util;

using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
	/// <summary>
	/// Dialog showing and editing the access rights of an entry.
	/// </summary>
	public class AccessRightsPage : DialogPage
	{
		public string RepositoryName;
		public string EntryID;
		public bool EntryIsShortcut;
		public string ScopeValueScript;
		public bool HasReadAccess;
		public bool HasWriteAccess;
		/// <summary>
		/// Assigned in OnLoad before FillRightsTable and GetLocalizedARString run; both read its
		/// Server property, so they cannot be called earlier.
		/// </summary>
		private ILFDatabase m_db;
	
		/// <summary>
		/// Lowercased so the value can be written into page script as a JavaScript true or false
		/// literal.
		/// </summary>
		public string HasReadAccessJS { get { return HasReadAccess.ToString().ToLower(); } }
		public string HasWriteAccessJS { get { return HasWriteAccess.ToString().ToLower(); } }

		protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlImage EntryIcon;
        protected System.Web.UI.HtmlControls.HtmlGenericControl tbEntryPath;
        protected System.Web.UI.WebControls.TextBox tbEntryPathTextBox;
        protected AccessRightsControl AccRghtCtrl1;
        protected AccessControlEntryControl AccRghtEntryCtrl1;
        protected System.Web.UI.WebControls.CheckBox InheritRights;
		protected System.Web.UI.WebControls.TextBox UsernameTB;
		protected System.Web.UI.WebControls.Button ChooseBttn;
		protected System.Web.UI.HtmlControls.HtmlGenericControl RightsTableContainer;

		protected override void OnLoad(System.EventArgs e)
		{
			// Set Labels
			this.InheritRights.Text = StringTable.GetString("INHERIT_RIGHTS_FROM_PARENTS_CHKBOX_DESC");
			this.UsernameTB.Text = StringTable.GetString("CURRENT_CONNECTION");
			this.ChooseBttn.Text = StringTable.GetString("CHOOSE_EXPAND");

            // Names of client-side functions for the dialog buttons; these and the button settings
            // below are assigned before base.OnLoad is called.
            this.OKFunc = "OKClick";
			this.CloseFunc = "CloseClick";
			this.CancelFunc = "CancelClick";
			//Populate these fields per dialog page to customize for the page in the init() javascript 
            ShowButtons = true;
			ShowCancel = true;
			OKName = StringTable.GetString("SAVE");
            HelpFile = Obnevio.WebAccess.Common.Configuration.GetHelpUrl("#AccessRights.htm");
            base.OnLoad(e);
		
			AccRghtCtrl1.JavascriptSource = "../js-src/";
			AccRghtCtrl1.EntryID = Request["EntryID"];
			AccRghtCtrl1.RepositoryName = Request["RepositoryName"];
			this.RepositoryName = Request["RepositoryName"];

            AccRghtEntryCtrl1.JavascriptSource = "../js-src/";
            AccRghtEntryCtrl1.EntryID = Request["EntryID"];
            AccRghtEntryCtrl1.RepositoryName = Request["RepositoryName"];
            this.EntryID = Request["EntryID"];
			
			ConnectionManager cnxnManager = ConnectionManager.GetConnectionManager(this.Page.Session);

			LFSO91Lib.LFDatabase repository = cnxnManager.GetRepositoryByName(this.RepositoryName);
			m_db = (ILFDatabase)repository;
			// EntryID comes straight from the request: Convert.ToInt32 throws on non-numeric text
			// and turns a null value into 0.
			ILFEntry entry = (ILFEntry)m_db.GetEntryByID(Convert.ToInt32(this.EntryID));
			EntryIsShortcut = (entry.EntryType == Entry_Type.Shortcut);
			if (EntryIsShortcut)
			{
				ILFEntry linkedEntry = (ILFEntry)((ILFShortcut)(entry as LFShortcut)).EntryReferenced;
			}
			EntryIcon.Attributes["src"] = "../" + EntryHelper.GetIconPathFromEntry(entry.ID, repository, Server);
			
			string entryPath = repository.Name + entry.FullPath;
            // Trailing backslashes are trimmed so the split below yields no empty last segment,
            // e.g. "Repo\Folder\" becomes "Repo\Folder". Encoding happens before the split, so
            // segment lengths count encoded characters.
            tbEntryPathTextBox.Text = System.Web.HttpUtility.HtmlAttributeEncode(entryPath.TrimEnd(new char[] { '\\' }));
			String[] paths = tbEntryPathTextBox.Text.Split(new char[] { '\\' });
			// Only for a right-to-left UI with at least two segments is the path rebuilt as spans,
			// each wrapped in left-to-right marks, and the text box hidden; in every other case
			// the span container is hidden and the text box shown.
			if (Resources.StringTable.GetString("_DIRECTION") == "rtl" && paths.Length > 1)
            {
				// The first and last segments are always shown; middle segments are added from the
				// end back toward the start while the running character count stays under 65.
				int maxlimit= 65;
                this.tbEntryPathTextBox.Visible = false;
				int count=0;
				tbEntryPath.Controls.Add(new LiteralControl("<nobr><span style=\"unicode-bidi:embed;\">&lrm;"+paths[0]+"&lrm;</span>"));
				count+=paths[0].Length;
                tbEntryPath.Controls.Add(new LiteralControl("<span >\\</span>"));
				tbEntryPath.Controls.Add(new LiteralControl("<span style=\"unicode-bidi:embed;\">&lrm;"+paths[paths.Length - 1]+"&lrm;</span></nobr>"));
				count+= paths[paths.Length-1].Length+1;
                // Inserting at index 2 puts each earlier segment right after the first separator,
                // so walking backward keeps the order. For A\B\C\D the controls start as [A, \,
                // D], become [A, \, C, \, D], then [A, \, B, \, C, \, D].
                for (int i = paths.Length - 2; i > 0; i--)
                {                  
                    count=count+paths[i].Length+1;
                    if (count < maxlimit)
                    {
                        tbEntryPath.Controls.AddAt(2, new LiteralControl("<span>\\</span>"));
						tbEntryPath.Controls.AddAt(2, new LiteralControl("<span style=\"unicode-bidi:embed;\">&lrm;"+paths[i]+"&lrm;</span>"));
                    }
                    else
                    {
                        // The first segment that would bring the count to maxlimit or beyond is
                        // dropped, and a single "...\" marker stands for it and all segments
                        // before it.
                        tbEntryPath.Controls.AddAt(2, new LiteralControl("<span>...\\</span>"));
                        break;
                    }
                }
            }
            else
            {
                this.tbEntryPath.Visible = false;
            }

			LFSO91Lib.LFEffectiveRights rights = entry.EffectiveRights;

			FillRightsTable(rights);

			// Read access means the right to view the effective ACL; write access means the right
			// to set the ACL.
			HasReadAccess = rights.get_HasRight( LFSO91Lib.Access_Right.aclViewEffectiveACL);
			HasWriteAccess = rights.get_HasRight(LFSO91Lib.Access_Right.aclSetACL);
            
            // With neither right the request is handed to the error dialog, and the return skips
            // all further setup; the rights table has already been built by then.
            if (!HasReadAccess && !HasWriteAccess)
            {
                Server.Transfer("~/ErrorDialog.aspx?dialog=" + DialogID);
                return;
            }

			// Without write access every editing control is disabled, leaving a read-only view.
			InheritRights.Enabled = HasWriteAccess;
			
			AccRghtCtrl1.SetDisabled = !HasWriteAccess;
			AccRghtEntryCtrl1.SetDisabled = !HasWriteAccess;
			Page.Title = String.Format(StringTable.GetString("ACCESS_RIGHTS_PAGE_TITLE_FORMATTER"), entry.DisplayName);

            ScopeValueScript = getScopeEnumScript();

            //Get the rights information from the entry.
            if (!Page.IsCallback && !Page.IsPostBack)
            {
                // Only on a load that is neither callback nor postback: the session's change set
                // is cleared and tied to this entry and repository, and the checkbox takes the
                // entry's current inherit setting.
                WebAccessSession wac = WebAccessSession.GetSessionObject();
                wac.AccessRightsChanges.Clear();
                wac.AccessRightsChanges.EntryID = Int32.Parse(this.EntryID);
                wac.AccessRightsChanges.RepositoryName = Request["RepositoryName"];
                bool inheritsRights = entry.Rights.InheritsRights;
                InheritRights.Checked = inheritsRights;
            }
		}

        /// <summary>
        /// Clears the container and rebuilds the table on each call: a header row, then one row per
        /// right, with row i using "dojoxGrid-row" when i is even and "dojoxGrid-row-odd" when odd.
        /// The checkboxes are disabled, so the table only displays rights.
        /// </summary>
        private void FillRightsTable(LFSO91Lib.LFEffectiveRights rights)
        {
            this.RightsTableContainer.Controls.Clear();

            HtmlTable table = new HtmlTable();
            table.Attributes["class"] = "dojoxGrid-content dojoxGrid";
            table.Style["position"] = "relative";
            table.Width = "100%";
            table.CellSpacing = 0;
            this.RightsTableContainer.Controls.Add(table);

            HtmlTableRow headerRow = new HtmlTableRow();
            headerRow.Attributes["class"] = "dojoxGrid-header";
            headerRow.Style["position"] = "relative";
            HtmlTableCell headerCell = new HtmlTableCell();
            headerCell.Width = "420px";
            headerCell.InnerText = StringTable.GetString("RIGHT");
            headerCell.Attributes["class"] = "dojoxGrid-cell";
            headerRow.Cells.Add(headerCell);

            headerCell = new HtmlTableCell();
            headerCell.Width = "80px";
            headerCell.Align = "center";
            headerCell.InnerText = StringTable.GetString("GRANTED");
            headerCell.Attributes["class"] = "dojoxGrid-cell";
            headerRow.Cells.Add(headerCell);
            table.Rows.Add(headerRow);

            Access_Right[] arightsEnums = Obnevio.WebAccess.Common.AccessRightsHelpers.Instance.getValidEntryAccessRights(m_db.Server);

            for (int i = 0; i < arightsEnums.Length; i++)
            {
                // The name is looked up by index, which requires getValidEntryAccessRightsString
                // to return names in the same order and count as the enum array above.
                string localizedName = GetLocalizedARString(i);

                bool hasRight = rights.get_HasRight(arightsEnums[i]);

                HtmlTableRow row = new HtmlTableRow();
                row.Attributes["class"] = ((i % 2 == 0) ? "dojoxGrid-row" : "dojoxGrid-row-odd");

                HtmlTableCell cell = new HtmlTableCell();
                cell.Width = "420px";
                cell.InnerText = localizedName;
                cell.Attributes["class"] = "dojoxGrid-cell";
                row.Cells.Add(cell);

                cell = new HtmlTableCell();
                cell.Width = "80px";
                cell.Align = "center";
                cell.Attributes["class"] = "dojoxGrid-cell";
                cell.Style["text-align"] = "center";

                HtmlInputCheckBox checkbox = new HtmlInputCheckBox();
                checkbox.Disabled = true;
                checkbox.Checked = hasRight;

                cell.Controls.Add(checkbox);
                row.Cells.Add(cell);
                table.Rows.Add(row);
            }

        }

        /*
         * Have to manually handle localization because the table
         * header rows are dynamically configured. The static strings can't
         * handle this.
         */
        private string GetLocalizedARString(int i)
        {
            // Refetches the whole name array on every call, so once per table row. A right named
            // Name gives the key "ACCESS_RIGHT_Name_DESC".
            String[] arights = Obnevio.WebAccess.Common.AccessRightsHelpers.Instance.getValidEntryAccessRightsString(m_db.Server);
            String right = arights[i];
            return StringTable.GetString("ACCESS_RIGHT" + "_" + right + "_" + "DESC");
        }

        // Returns a script defining the entry ACE scope enum values
        protected string getScopeEnumScript()
        {
            // For members A=0 and B=1 the result is "<script> ;ScopeToValue = { A:0,B:1 }
            // </script>". The doubled braces in the format string produce literal braces.
            List<string> enums = new List<string>();
            //get the scope enum members
            foreach (string name in Enum.GetNames(typeof(LFSO91Lib.EntryAce_Scope)))
            {
                enums.Add(String.Format("{0}:{1}", name, (int)Enum.Parse(typeof(LFSO91Lib.EntryAce_Scope), name)));
            }

            string enumDef = String.Format("{{ {0} }}", String.Join(",", enums.ToArray()));
            string varDeclaration = String.Format(";{0} = {1}", "ScopeToValue", enumDef);
            string scriptBlock = String.Format("<script> {0} </script>", varDeclaration);

            return scriptBlock;
        }
    }
}
