/*
 * Shows a panel of confirmation-prompt checkboxes. On every load it sets each box's localized
 * label and builds a browser-side script for the enable-all button; on the first load only, it
 * fills the boxes from the user settings object supplied through the UserSettings property. A box
 * is checked unless its stored setting equals the value that marks that prompt as hidden, so a
 * setting that is missing leaves the prompt on. UserSettings must be assigned before the first
 * load, because LoadValues indexes into it directly.
 */
using System;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;
using System.Text;
namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public class Prompts : System.Web.UI.UserControl
    {
        /// <summary>
        /// Read only by LoadValues; assigned through the UserSettings property.
        /// </summary>
        private UserSettings m_userSettings;
        private LFDatabase m_db;

        protected System.Web.UI.WebControls.CheckBox PageDelete;
        protected System.Web.UI.WebControls.CheckBox AnnDelete;
        protected System.Web.UI.WebControls.CheckBox MoveCopySC;
        protected System.Web.UI.WebControls.CheckBox SaveDocument;
        protected System.Web.UI.WebControls.CheckBox ScanMode;
        protected System.Web.UI.WebControls.CheckBox ExitLF;
        protected System.Web.UI.WebControls.CheckBox InsertBeforePage;
        protected System.Web.UI.WebControls.CheckBox DeleteEmptyDoc;
        protected System.Web.UI.WebControls.CheckBox RecycleEntries;
        protected System.Web.UI.WebControls.CheckBox CreateNewFolder;
        protected System.Web.UI.WebControls.CheckBox ConfirmWarnVersionNoSave;
        protected System.Web.UI.WebControls.CheckBox ConfirmWarnNoLocationsForRange;
        protected System.Web.UI.WebControls.CheckBox ConfirmStartTrackingVersions;
        protected System.Web.UI.WebControls.CheckBox ConfirmCancelMultiColumnSort;
        /// <summary>
        /// Acts only in the browser: OnLoad gives it an OnClientClick script that ticks the boxes
        /// and suppresses the postback.
        /// </summary>
        protected System.Web.UI.WebControls.Button EnableAll;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Set dialog text
            PageDelete.Text = StringTable.GetString("PAGE_DELETE");
            AnnDelete.Text = StringTable.GetString("ANNOTATION_DELETE");
            MoveCopySC.Text = StringTable.GetString("MOVE_COPY_SC");
            SaveDocument.Text = StringTable.GetString("SAVE_DOCUMENT");
            ScanMode.Text = StringTable.GetString("SCAN_MODE");
            ExitLF.Text = StringTable.GetString("LOGOUT");
            InsertBeforePage.Text = StringTable.GetString("INSERT_BEFORE_PAGE");
            DeleteEmptyDoc.Text = StringTable.GetString("REMOVE_EMPTY_DOCS");
            RecycleEntries.Text = StringTable.GetString("RECYCLE_ENTRIES");
            CreateNewFolder.Text = StringTable.GetString("CREATE_NEW_FOLDER_ON_IMPORT");
            ConfirmWarnVersionNoSave.Text = StringTable.GetString("ADD_IMPORT_LINKED_GROUPS_WARNING");
            ConfirmWarnNoLocationsForRange.Text = StringTable.GetString("NO_LOCATIONS_FOR_RANGE_WARNING");
            ConfirmStartTrackingVersions.Text = StringTable.GetString("ENABLE_VERSIONING");
            ConfirmCancelMultiColumnSort.Text = StringTable.GetString("CANCEL_MULTI_COLUMN_SORT");
            EnableAll.Text = StringTable.GetString("ENABLE_ALL");

            // Create the javascript to check all of the check boxes
            StringBuilder resetScript = new StringBuilder();
            // {0} receives each checkbox's ClientID, the id the control actually renders with,
            // which can differ from the server field name once naming containers prefix it.
            string setBox = "document.getElementById('{0}').checked = true;";
            resetScript.Append("(function() {");
            resetScript.Append(string.Format(setBox, PageDelete.ClientID));
            resetScript.Append(string.Format(setBox, AnnDelete.ClientID));
            resetScript.Append(string.Format(setBox, MoveCopySC.ClientID));
            resetScript.Append(string.Format(setBox, SaveDocument.ClientID));
            resetScript.Append(string.Format(setBox, ScanMode.ClientID));
            // A control with Visible false is not rendered, so getElementById would return null
            // and setting .checked on it would throw, stopping the script before the later boxes.
            // The check reads Enabled and Visible as they stand during OnLoad.
            if (ExitLF.Enabled && ExitLF.Visible) // If Exit Obnevio is disabled/hidden, we shouldn't set it
                resetScript.Append(string.Format(setBox, ExitLF.ClientID)); 
            resetScript.Append(string.Format(setBox, InsertBeforePage.ClientID));
            resetScript.Append(string.Format(setBox, DeleteEmptyDoc.ClientID));
            resetScript.Append(string.Format(setBox, RecycleEntries.ClientID));
            resetScript.Append(string.Format(setBox, CreateNewFolder.ClientID));
            resetScript.Append(string.Format(setBox, ConfirmWarnVersionNoSave.ClientID));
            resetScript.Append(string.Format(setBox, ConfirmWarnNoLocationsForRange.ClientID));
            resetScript.Append(string.Format(setBox, ConfirmStartTrackingVersions.ClientID));
            resetScript.Append(string.Format(setBox, ConfirmCancelMultiColumnSort.ClientID));
            resetScript.Append("})();");
            resetScript.Append("return false;");
            EnableAll.OnClientClick = resetScript.ToString();

            // Runs only on the first request; on a postback the boxes keep their posted states, so
            // the user's edits are not overwritten.
            if (!Page.IsPostBack)
                LoadValues();
        }

        /// <summary>
        /// Populate the checkboxes with values stored in the user settings
        /// </summary>
        protected void LoadValues()
        {
            // Populate the controls with preferences
            PageDelete.Checked = !String.Equals(m_userSettings["[HIDDENDIALOGS]ConfirmPageDelete"], "6");
            AnnDelete.Checked = !String.Equals(m_userSettings["[HIDDENDIALOGS]ConfirmAnnotDelete"], "6");
            MoveCopySC.Checked = !String.Equals(m_userSettings["[HIDDENDIALOGS]ConfirmMoveCopy"], "6");
            SaveDocument.Checked = !String.Equals(m_userSettings["[HIDDENDIALOGS]ConfirmSaveDocument"], "6");
            ScanMode.Checked = !String.Equals(m_userSettings["[HIDDENDIALOGS]ConfirmScanMode"], "6");
            ExitLF.Checked = !String.Equals(m_userSettings["[HIDDENDIALOGS]ConfirmExitLF"], "6");
            // This key uses "Yes" as its hidden marker instead of "6"; a stored "yes" in lower
            // case would still check the box.
            InsertBeforePage.Checked = !String.Equals(m_userSettings["[HIDDENDIALOGS]InsertBeforePage"], "Yes");
            DeleteEmptyDoc.Checked = !String.Equals(m_userSettings["[HIDDENDIALOGS]DeleteEmptyDoc"], "6");
            RecycleEntries.Checked = !String.Equals(m_userSettings["[HIDDENDIALOGS]RecycleEntries"], "6");
            CreateNewFolder.Checked = !String.Equals(m_userSettings["[HIDDENDIALOGS]AskToCreateFolderOnImport"], "6");
            // This key uses "1" as its hidden marker, unlike the "6" used by its neighbours.
            ConfirmWarnVersionNoSave.Checked = !String.Equals(m_userSettings["[HIDDENDIALOGS]WarnVersionNoSave"], "1");
            ConfirmWarnNoLocationsForRange.Checked = !String.Equals(m_userSettings["[HIDDENDIALOGS]NoLocationsForRange"], "6");
            ConfirmStartTrackingVersions.Checked = !String.Equals(m_userSettings["[HIDDENDIALOGS]WarnVersionStartTracking"], "6");
            ConfirmCancelMultiColumnSort.Checked = !String.Equals(m_userSettings["[HIDDENDIALOGS]ConfirmCancelMultiColumnSort"], "6");
        }

        /// <summary>
        /// Must be set before the first load; otherwise LoadValues dereferences a null reference.
        /// </summary>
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

        public LFDatabase Database
        {
            get
            {
                return m_db;
            }
            set
            {
                m_db = value;
            }
        }
    }
}
