/*
 * Prepares a search-results column chooser as four hidden form fields: basic system columns the
 * user may add, records-management columns, the ids of the columns now configured, and their
 * display names. Two checks shape the offered basic list: the log-analysis feature right gates the
 * modification-time column, and the server's "Digital Signature" feature gates the two signature
 * columns. Current columns come from SearchColumnListing. System columns appear as enum ids,
 * template fields as their name with an "f" prefix, and a few system types are dropped. The work
 * runs once on the first load and needs UserSettings set.
 */
using System;
using System.Collections;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public class SearchColumns : System.Web.UI.UserControl
    {
        /// <summary>
        /// "right" when the string table's _DIRECTION entry is "rtl", otherwise "left".
        /// </summary>
        protected string hDirection;

        private UserSettings m_userSettings;

        protected System.Web.UI.HtmlControls.HtmlInputHidden BasicOptionsInput;
        protected System.Web.UI.HtmlControls.HtmlInputHidden RecordsManagementOptionsInput;
        protected System.Web.UI.HtmlControls.HtmlInputHidden SelectedNamesInput;
        protected System.Web.UI.HtmlControls.HtmlInputHidden SelectedOptionsInput;
        /// <summary>
        /// Reset to an empty string whenever the lists are rebuilt on the first load.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden MadeChanges;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            hDirection = (StringTable.GetString("_DIRECTION") == "rtl") ? "right" : "left";

            if (!Page.IsPostBack)
                LoadValues();
        }

        /// <summary>
        /// Adds a formatted column definition to the list specified
        /// </summary>
        /// <param name="coltype"></param>
        /// <param name="list"></param>
        protected void AddColumnDefinition(Column_Type coltype, ArrayList list)
        {
            // Produces "id:localized name", where id is the Column_Type integer value, the same
            // format the recycle-bin panel uses.
            list.Add(((int)coltype).ToString() + ":" + StringTable.Localize(coltype));
        }

        /// <summary>
        /// Populate the controls with values stored in the session object
        /// </summary>
        protected void LoadValues()
        {
            MadeChanges.Value = "";

            ArrayList strBasicOpts = new ArrayList();
            ArrayList strSelectedOpts = new ArrayList();
            ArrayList strSelectedNames = new ArrayList();
            ArrayList strRecordsColumns = new ArrayList();

            WebAccessSession ws = WebAccessSession.GetSessionObject();
            Repository rep = ws.ConnectionManager.GetRepositoryByNameEx(Request.QueryString["db"]);
            LFConnection conn = rep.Conn;
            LFServer server = rep.Server;

            // Build up the list of options
            if (conn.get_HasFeatureRight(Feature_Right.LFLOG_ANALYSIS))
                AddColumnDefinition(Column_Type.COL_ENTRY_MODIFICATION_TIME, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_LASTMODIFIED_SHORT, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_DESCRIPTION, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_SUBJECT, strBasicOpts);            
            AddColumnDefinition(Column_Type.COL_FULLTEXT_DATE, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_FULLTEXT_TIME, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_DOCUMENT_DATE_SHORT, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_DOCUMENT_DATE, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_DOCUMENT_TIME, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_ENTRY_PATH, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_ENTRY_NAME, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_ENTRY_TYPE, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_ENTRY_TEMPLATE, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_NOTES, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_COMMENT, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_ENTRY_PAGECOUNT, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_ENTRY_VOLUME, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_ENTRY_OWNER, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_ENTRY_CREATOR, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_EDOC_SIZE, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_EDOC_EXTENSION, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_VERSION_STATUS, strBasicOpts);
            // Checked by feature name on the server, not by a right on the connection.
            if (server.HasFeature("Digital Signature"))
            {
                AddColumnDefinition(Column_Type.COL_HAS_SIGNATURE, strBasicOpts);
                AddColumnDefinition(Column_Type.COL_HAS_VALID_SIGNATURE, strBasicOpts);
            }
            AddColumnDefinition(Column_Type.COL_ENTRY_ID, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_INDEXTIME, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_GPSLOCATION, strBasicOpts);
            AddColumnDefinition(Column_Type.COL_ENTRY_UUID, strBasicOpts);

            // Records-management columns go into a separate list with no right or feature check.
            AddColumnDefinition(Column_Type.COL_RM_DESTROY_APPROVAL_TIME, strRecordsColumns);
            AddColumnDefinition(Column_Type.COL_RM_CUTOFF_SCHEDULE, strRecordsColumns);
            AddColumnDefinition(Column_Type.COL_RM_CUTOFF_TIME, strRecordsColumns);
            AddColumnDefinition(Column_Type.COL_RM_RELEASABLE_TIME, strRecordsColumns);
            AddColumnDefinition(Column_Type.COL_RM_VITAL_REVIEW_COMPLETED, strRecordsColumns);
            AddColumnDefinition(Column_Type.COL_FINAL_ACTION, strRecordsColumns);
            AddColumnDefinition(Column_Type.COL_RM_HOLD_STATUS, strRecordsColumns);
            AddColumnDefinition(Column_Type.COL_RM_CLASSIFICATION_STATUS, strRecordsColumns);
            AddColumnDefinition(Column_Type.COL_RM_VITAL_REVIEW_STATUS, strRecordsColumns);
            AddColumnDefinition(Column_Type.COL_RM_RETENTION_STATUS, strRecordsColumns);
            AddColumnDefinition(Column_Type.COL_RM_APPROVAL_STATUS, strRecordsColumns);
            AddColumnDefinition(Column_Type.COL_ACTIVE_HOLDS, strRecordsColumns);
        
            SearchColumnListing cols = new SearchColumnListing();
            var currentColumns = cols.GetColumnListing(m_userSettings, ws);
            foreach (Column col in currentColumns)
            {
                // Columns that are neither SystemColumn nor Field are skipped without a trace.
                if (col.Type == ColType.SystemColumn)
                {
                    // These types are left out of the selection. The first three are not among the
                    // offered types either; the offered list holds short or variant forms such as
                    // COL_LASTMODIFIED_SHORT.
                    if (col.SystemType == Column_Type.COL_LASTMODIFIED ||
                        col.SystemType == Column_Type.COL_FULLTEXT_SHORT ||
                        col.SystemType == Column_Type.COL_ENTRYACL ||
                        (col.SystemType == Column_Type.COL_ENTRY_MODIFICATION_TIME && !conn.get_HasFeatureRight(Feature_Right.LFLOG_ANALYSIS)))
                        continue;

                    Column_Type col_type = col.SystemType;
                    strSelectedOpts.Add(((int)col_type).ToString());
                    strSelectedNames.Add(StringTable.Localize(col_type));
                } // end if col.Type == ColType.SystemColumn
                else if (col.Type == ColType.Field)
                {
                    // The "f" prefix separates field entries from numeric ids. For example, field
                    // "Amount" is stored as "fAmount" and displayed, unlocalized, as "Amount".
                    strSelectedOpts.Add("f" + col.FieldName);
                    strSelectedNames.Add(col.FieldName);
                } // end if col.Type == ColType.CustomField
            }

            // All four fields are separated by newlines. For example, a selection of the
            // entry-name column plus field "Amount" gives SelectedOptionsInput the text
            // "<COL_ENTRY_NAME as an int>\nfAmount".
            BasicOptionsInput.Value = String.Join("\n", (string[])strBasicOpts.ToArray(typeof(string)));
            SelectedOptionsInput.Value = String.Join("\n", (string[])strSelectedOpts.ToArray(typeof(string)));
            SelectedNamesInput.Value = String.Join("\n", (string[])strSelectedNames.ToArray(typeof(string)));
            RecordsManagementOptionsInput.Value = String.Join("\n", (string[])strRecordsColumns.ToArray(typeof(string)));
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
    }
}
