/*
 * Code-behind that, on each load, asks RepositoryManipulate for the current request whether notes
 * should show and records that in a hidden input.
 */
using System;
using WebAdmin.SourceCode;
using WebAdmin.Controls.Commom;
using WebAdmin.Controls.Trustees;
using WebAdmin.QuickRetrieval;

namespace WebAdmin.Controls.RepositoryHome
{
    public partial class RepositoryOption_General : System.Web.UI.UserControl
    {
        protected System.Web.UI.HtmlControls.HtmlInputHidden ShowNoteInput;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (new RepositoryManipulate(System.Web.HttpContext.Current).IsShowNote())
            {
                // Set only when the check is true; otherwise the input keeps its existing value.
                ShowNoteInput.Value = "1";
            }
        }
    }
}
