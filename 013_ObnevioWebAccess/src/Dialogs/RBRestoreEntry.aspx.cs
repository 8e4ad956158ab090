/*
 * Sets up the dialog for restoring recycle bin entries, with options for the original location or
 * a specified folder. Query values decide whether the specified-folder option is enabled and
 * whether the title uses the single or multiple-entry form. Labels and button settings are
 * assigned before base.OnLoad, and query parsing happens after it.
 */
namespace Obnevio.WebAccess.Dialogs
{
    using System;
    using Obnevio.WebAccess.Resources;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Obnevio.WebAccessHandlers;
    using Obnevio.WebAccess.Common.Util;

    public class RBRestoreEntry : DialogPage
    {
        private string m_RepositoryName;

        protected HtmlForm form1;
        protected RadioButton useOldPath;
        protected RadioButton useNewPath;
        protected Panel selectPanel;
        protected TextBox newPath;
        protected Button browserbutton;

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

        protected override void OnLoad(EventArgs e)
        {
            // set text properties
            useOldPath.Text = Resources.StringTable.GetString("RESTORE_TO_ENTRYS_ORIGINAL_LOCATION");
            useNewPath.Text = Resources.StringTable.GetString("RESTORE_TO_THE_SPECIFIED_FOLDER");
            browserbutton.Text = Resources.StringTable.GetString("BROWSE_EXPAND");

            // set section properties
            OKName = Resources.StringTable.GetString("RESTORE");
            OKFunc = "OKClick";
            ShowButtons = true;
            ShowCancel = true;

            base.OnLoad(e);

            RepositoryName = Request.QueryString["r"];
            // Boolean.Parse accepts only "true" or "false" in any letter case, with surrounding
            // whitespace allowed; anything else, including a missing value, throws.
            useNewPath.Enabled = Boolean.Parse(Request.QueryString["choose"]);
            // This is the number of selected entries. A value of 2 or more picks the multi-entry
            // title, while 1, 0 or a negative number picks the single-entry title.
            int lenth = int.Parse(Request.QueryString["l"]);
            if (lenth > 1)
            {
                Page.Title = Resources.StringTable.GetString("RB_RESTORE_ENTRY_MULTI_TITLE");
            }
            else
            {
                Page.Title = Resources.StringTable.GetString("RB_RESTORE_ENTRY_TITLE");
            }
        }
    }
}
