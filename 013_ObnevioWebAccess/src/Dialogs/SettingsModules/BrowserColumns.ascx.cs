/*
 * Prepares the data for a client-side column picker on the first request: the column types the
 * user may add to the browser listing, a separate list of records-management columns, and the
 * columns currently shown. Each list goes into a hidden input as a newline-joined string. The
 * "[SETTINGS]UniqueFolderColumns" user setting decides two things: which scope radio button is
 * checked, and whether the current columns come from a per-folder or a global listing. The host
 * must set UserSettings before OnLoad, and CurrentFolderID too when per-folder scope is on. The
 * "db" query-string value picks the repository whose rights and features filter the offered
 * columns.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using System.Collections.Generic;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    /// <summary>
    /// Summary description for BrowserColumns.
    /// </summary>
    public class BrowserColumns : System.Web.UI.UserControl
    {
        /// <summary>
        /// Set on every load to "right" when the localized "_DIRECTION" string is "rtl" and to
        /// "left" otherwise, so the markup can align to the reading direction.
        /// </summary>
        protected string hDirection;

        protected RadioButton GlobalColumnsButton;
        protected RadioButton PerFolderColumnsButton;
        protected HtmlInputHidden BasicOptionsInput;   
        protected HtmlInputHidden RecordsManagementOptionsInput;
        protected HtmlInputHidden SelectedNamesInput;
        protected HtmlInputHidden SelectedOptionsInput;     
        /// <summary>
        /// Cleared to an empty string on the first load only.
        /// </summary>
        protected HtmlInputHidden MadeChanges;
             
        private UserSettings m_userSettings;
        private int m_folderId;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            hDirection = Obnevio.WebAccess.Resources.StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";

            GlobalColumnsButton.Text = Obnevio.WebAccess.Resources.StringTable.GetString("SAME_FOR_ALL_FOLDERS");
            PerFolderColumnsButton.Text = Obnevio.WebAccess.Resources.StringTable.GetString("DIFFERENT_FOR_ALL_FOLDERS");

            // Both scope buttons get the same handler. Its name is prefixed with ClientID so each
            // instance of the control on a page calls its own script function.
            GlobalColumnsButton.Attributes["onclick"] = this.ClientID + "_ChangeScope()";
            PerFolderColumnsButton.Attributes["onclick"] = this.ClientID + "_ChangeScope()";

            // Values load only on the first request. On postback the hidden inputs and radio
            // buttons keep what the browser posted, so reloading here would discard the user's
            // edits.
            if (!this.Page.IsPostBack)
            {
                LoadValues();
            }
        }

        /// <summary>
        /// Each entry has the form "&lt;integer enum value&gt;:&lt;localized name&gt;". For
        /// example, a type whose integer value is 7 gives "7:" followed by its localized name.
        /// </summary>
        protected void AddColumnDefinition(Column_Type coltype, ArrayList list)
        {
            list.Add(((int)coltype).ToString() + ":" + Resources.StringTable.Localize(coltype));
        }

        protected void LoadValues()
        {
            // Only the exact, case-sensitive string "Yes" turns per-folder scope on. Null or any
            // other value means one column set shared by all folders.
            bool scoping = string.Equals(m_userSettings["[SETTINGS]UniqueFolderColumns"], "Yes");
            GlobalColumnsButton.Checked = !scoping;
            PerFolderColumnsButton.Checked = scoping;
            MadeChanges.Value = "";

            //Build up available options
            ArrayList availableList = new ArrayList();
            ArrayList selectedList = new ArrayList();
            ArrayList selectedNames = new ArrayList();
            ArrayList rmColumnsAvailable = new ArrayList();

            string dbId = Request.QueryString["db"];

            WebAccessSession session = WebAccessSession.GetSessionObject();
            Repository repository = session.ConnectionManager.GetRepositoryByNameEx(dbId);
            LFConnection conn = repository.Conn;

            // The version number column is offered only when the connection holds the WEB_HISTORY
            // right. The selected-column loop below applies the same test.
            if (conn.get_HasFeatureRight(Feature_Right.WEB_HISTORY))
            {
                // Version History
                AddColumnDefinition(Column_Type.VERSION_NUMBER, availableList);
            }

            AddColumnDefinition(Column_Type.PAGE_COUNT, availableList);
            AddColumnDefinition(Column_Type.MAXDOCNUMBER, availableList);
            AddColumnDefinition(Column_Type.MAXDOCREVISION, availableList);
            AddColumnDefinition(Column_Type.MERGED_REDACT, availableList);
            AddColumnDefinition(Column_Type.NUMBER_REVISIONS, availableList);
            AddColumnDefinition(Column_Type.NUMBER_SUBENTRIES, availableList);
            AddColumnDefinition(Column_Type.PAGE_NAQ_AMOUNT, availableList);
            AddColumnDefinition(Column_Type.SUB_ENTRY_NUMBER, availableList);
            AddColumnDefinition(Column_Type.SUB_ENTRY_REVISION, availableList);
            AddColumnDefinition(Column_Type.ENTRY_RECENT_ACTIVITY, availableList);
            AddColumnDefinition(Column_Type.FIELD_ICONS, availableList);
            AddColumnDefinition(Column_Type.DOCUMENT_STATUS, availableList);
            AddColumnDefinition(Column_Type.DOCUMENT_STATUS_SHORT, availableList);
            AddColumnDefinition(Column_Type.TOTAL_FILE_SIZE, availableList);
            AddColumnDefinition(Column_Type.VOLUME_LOCATION, availableList);
            AddColumnDefinition(Column_Type.MIME_TYPE, availableList);
            AddColumnDefinition(Column_Type.ENTRY_FP, availableList);
            AddColumnDefinition(Column_Type.BEHAVIOR, availableList);
            AddColumnDefinition(Column_Type.ENTRY_ACLS, availableList);
            AddColumnDefinition(Column_Type.COMPOUND_DOCUMENT, availableList);

            // The two signature columns are offered only when the server reports the "Digital
            // Signature" feature.
            if (repository.Server.HasFeature("Digital Signature"))
            {
                AddColumnDefinition(Column_Type.FOLDER_CONTAINS_ITEM_SIGNED, availableList);
                AddColumnDefinition(Column_Type.FIELD_FORMATTED_SIGNATURE_INFO, availableList);
            }

            AddColumnDefinition(Column_Type.FORMAT_STRING_REP, availableList);
            AddColumnDefinition(Column_Type.ENTRY_INITIATOR, availableList);
            AddColumnDefinition(Column_Type.LAST_SECURITY_CHANGER, availableList);
            AddColumnDefinition(Column_Type.LAST_SECURITY_CHANGE_TIME, availableList);

            // Records-management columns go to their own list, which ends up in
            // RecordsManagementOptionsInput rather than BasicOptionsInput.
            AddColumnDefinition(Column_Type.SMART_TAG_STATUS, rmColumnsAvailable);
            AddColumnDefinition(Column_Type.SMART_TAG_RETENTION_DATE, rmColumnsAvailable);
            AddColumnDefinition(Column_Type.SMART_TAG_RETENTION, rmColumnsAvailable);
            AddColumnDefinition(Column_Type.SMART_TAG_RETENTION_SCHEDULE, rmColumnsAvailable);
            AddColumnDefinition(Column_Type.SMART_TAG_PURGE, rmColumnsAvailable);
            AddColumnDefinition(Column_Type.SMART_TAG_DISPOSITION, rmColumnsAvailable);
            AddColumnDefinition(Column_Type.ECM_DISPOSITION_PHASE, rmColumnsAvailable);
            AddColumnDefinition(Column_Type.ECM_HOLD_MARKUPS, rmColumnsAvailable);

            DisplayColumnListing colListing;
            // With per-folder scope the listing is built for CurrentFolderID; otherwise the global
            // listing is used.
            if (scoping)
            {
                colListing = new FolderDisplayColumnListing(CurrentFolderID);
            }
            else
            {
                colListing = new DisplayColumnListing();
            }

            List<Column> currentCols = colListing.GetColumnListing(m_userSettings, session);

            //Build up current settings
            foreach (Column column in currentCols)
            {
                //Built-in fields
                if (column.Type == ColType.SystemColumn)
                {
                    // The row number column is never listed as selected. A saved VERSION_NUMBER
                    // column is dropped when the user lacks WEB_HISTORY, which keeps the selection
                    // consistent with the available list.
                    if (column.SystemType != LFSO91Lib.Column_Type.ROW_NUMBER && (column.SystemType != Column_Type.VERSION_NUMBER || conn.get_HasFeatureRight(Feature_Right.WEB_HISTORY))) //omit the Item Number
                    {
                        Column_Type coltype = column.SystemType;
                        // A selected system column is identified by its bare integer value, with
                        // no name part. selectedNames receives its display name at the same index.
                        selectedList.Add(((int)coltype).ToString());
                        selectedNames.Add(Resources.StringTable.Localize(coltype));
                    }
                }
                //Field
                else if (column.Type == ColType.Field)
                {
                    // A field column's value is "f" followed by the field name, which tells it
                    // apart from the numeric system columns. For example, a field "Invoice" gives
                    // "fInvoice" and the name "Invoice". Columns of any other type are skipped.
                    selectedList.Add("f" + column.FieldName);
                    selectedNames.Add(column.FieldName);
                }
            }

            // The ArrayList-to-string[] conversion works because every entry added is a string. An
            // empty list yields an empty string.
            BasicOptionsInput.Value = string.Join("\n", (string[])availableList.ToArray(typeof(string)));
            SelectedOptionsInput.Value = string.Join("\n", (string[])selectedList.ToArray(typeof(string)));
            SelectedNamesInput.Value = string.Join("\n", (string[])selectedNames.ToArray(typeof(string)));
            RecordsManagementOptionsInput.Value = string.Join("\n", (string[])rmColumnsAvailable.ToArray(typeof(string)));
        }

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
       
        /// <summary>
        /// Read by LoadValues only when per-folder scope is on.
        /// </summary>
        public int CurrentFolderID
        {
            get
            {
                return m_folderId;
            }
            set
            {
                m_folderId = value;
            }
        }
    }
}
