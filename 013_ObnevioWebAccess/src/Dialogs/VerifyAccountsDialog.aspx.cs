/*
 * Sets up the account verification dialog with OK and Cancel buttons and an OK handler name,
 * before the base load runs.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class VerifyAccountsDialog : DialogPage
    {
        protected override void OnLoad(EventArgs e)
        {
            OKName = StringTable.GetString("OK");
            OKFunc = "OKClick";
            this.ShowButtons = true;
            this.ShowCancel = true;

            base.OnLoad(e);
        }
    }
}
