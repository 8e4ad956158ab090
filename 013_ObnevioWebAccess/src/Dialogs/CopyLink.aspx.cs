/*
 * Shows the copy link dialog with its button row hidden and the OK label set to Close before the
 * base dialog load runs.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class CopyLink : DialogPage
    {
        protected override void OnLoad(EventArgs e)
        {
            ShowButtons = false;          
            ShowCancel = false;
            OKName = StringTable.GetString("CLOSE");
         
            base.OnLoad(e);
        }
    }
}
