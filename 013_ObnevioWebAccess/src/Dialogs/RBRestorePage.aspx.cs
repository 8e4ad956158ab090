/*
 * Sets up the dialog for restoring deleted pages. It offers radio options for before the first
 * page, after the last page, after a given page, or the original location. Only the repository
 * name and the selection count are read from the query string, and the count chooses between the
 * single and multiple-page title.
 */
namespace Obnevio.WebAccess.Dialogs
{
    using System;
    using System.Data;
    using Obnevio.WebAccess.Resources;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Obnevio.WebAccessHandlers;
    using Obnevio.WebAccess.Common.Util;

    public class RBRestorePage : Obnevio.WebAccess.DialogPage
    {
        private string m_RepositoryName;

        protected HtmlForm form1;
        protected RadioButton BeforeFirstPage;
        protected RadioButton AfterLastPage;
        protected RadioButton AfterPage;
        protected TextBox AfterPageTextBox;
        protected RadioButton OriginalLocation;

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
            BeforeFirstPage.Text = StringTable.GetString( "RESTORE_PAGE_BEFORE_FIRST" );
            AfterLastPage.Text = StringTable.GetString( "RESTORE_PAGE_AFTER_LAST" );
            AfterPage.Text = StringTable.GetString( "RESTORE_PAGE_AFTER_PAGE" );
            OriginalLocation.Text = StringTable.GetString("RESTORE_PAGE_ORIGINAL_LOCATION");
            
            // set section properties
            OKName = StringTable.GetString( "RESTORE" );
            OKFunc = "OKClick";
            ShowButtons = true;
            ShowCancel = true;

            base.OnLoad(e);

            RepositoryName = Request.QueryString["r"];
            // Values above 1 pick the multi-page title, as with l=3, while l=1 or l=0 pick the
            // single-page title; a missing or non-numeric value makes int.Parse throw.
            int lenth = int.Parse(Request.QueryString["l"]);
            if (lenth > 1)
            {
                Page.Title = StringTable.GetString("RB_RESTORE_PAGE_MULTI_TITLE");
            }
            else
            {
                Page.Title = StringTable.GetString("RB_RESTORE_PAGE_TITLE");
            }
        }
    }
}
