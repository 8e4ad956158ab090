/*
 * Prepares a recycle-bin column chooser as three hidden form fields: the columns the user may
 * choose from, the ids of the columns now configured, and their localized names. Both lists are
 * drawn from the Recycle_Bin_Column enumeration. The recycle-time column is offered, and kept in
 * the current selection, only when the connection holds the log-analysis feature right. The work
 * runs once, on the first load, and needs UserSettings set beforehand.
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
    public class RecycleBinColumns : System.Web.UI.UserControl
    {
        /// <summary>
        /// "right" when the string table's _DIRECTION entry is "rtl", otherwise "left".
        /// </summary>
        protected string hDirection;

        private UserSettings m_userSettings;

        protected System.Web.UI.HtmlControls.HtmlInputHidden BasicOptionsInput;
        protected System.Web.UI.HtmlControls.HtmlInputHidden SelectedNamesInput;
        protected System.Web.UI.HtmlControls.HtmlInputHidden SelectedOptionsInput;
        /// <summary>
        /// Reset to an empty string each time the lists are rebuilt on the first load.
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
        protected void AddColumnDefinition(Recycle_Bin_Column coltype, ArrayList list)
        {
            // Produces "id:localized name", where id is the enum's integer value. For example, a
            // member whose value is 3 yields "3:" followed by its localized name.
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

            WebAccessSession ws = WebAccessSession.GetSessionObject();
            Repository rep = ws.ConnectionManager.GetRepositoryByNameEx(Request.QueryString["db"]);
            LFConnection conn = rep.Conn;

            // The order of these calls is the order of the offered list. The same feature-right
            // test is repeated in the loop below, so the column cannot be offered or kept selected
            // without the right.
            if (conn.get_HasFeatureRight(Feature_Right.LFLOG_ANALYSIS))
                AddColumnDefinition(Recycle_Bin_Column.RCBCOL_RECYCLE_TIME, strBasicOpts);
            AddColumnDefinition(Recycle_Bin_Column.RCBCOL_RECYCLE_USER, strBasicOpts);
            AddColumnDefinition(Recycle_Bin_Column.RCBCOL_ENTRY_DATE, strBasicOpts);
            AddColumnDefinition(Recycle_Bin_Column.RCBCOL_ENTRY_TIME, strBasicOpts);
            AddColumnDefinition(Recycle_Bin_Column.RCBCOL_ENTRY_PATH, strBasicOpts);
            AddColumnDefinition(Recycle_Bin_Column.RCBCOL_ENTRY_NAME, strBasicOpts);
            AddColumnDefinition(Recycle_Bin_Column.RCBCOL_ENTRY_TEMPLATE, strBasicOpts);
            
            RecycleBinColumnListing cols = new RecycleBinColumnListing();
            var currentColumns = cols.GetColumnListing(m_userSettings, ws);
            foreach (Column col in currentColumns)
            {
                // Columns the listing could not map to a recycle-bin type are left out of the
                // selection.
                if (col.RecycleBinType == Recycle_Bin_Column.RCBCOL_UNKNOWN)
                    continue;

                if (col.RecycleBinType == Recycle_Bin_Column.RCBCOL_RECYCLE_TIME && !conn.get_HasFeatureRight(Feature_Right.LFLOG_ANALYSIS))
                    continue;

                Recycle_Bin_Column col_type = col.RecycleBinType;
                strSelectedOpts.Add(((int)col_type).ToString());
                strSelectedNames.Add(StringTable.Localize(col_type));
            }

            // Offered entries and names are separated by newlines, but selected ids are joined
            // with commas, so whatever reads SelectedOptionsInput must split on ",".
            BasicOptionsInput.Value = String.Join("\n", (string[])strBasicOpts.ToArray(typeof(string)));
            SelectedOptionsInput.Value = String.Join(",", (string[])strSelectedOpts.ToArray(typeof(string)));
            SelectedNamesInput.Value = String.Join("\n", (string[])strSelectedNames.ToArray(typeof(string)));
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
