/*
 * Dialog offering to configure a DocuSign account, with OK relabeled to the localized
 * "CONFIGURE_NOW" text and wired to the script function OKClick. Cancel is hidden, and the "r" and
 * "et" query values are kept in protected fields.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs.DocuSign
{
    public partial class OpenSettingDocusignAccount : DialogPage
    {
        protected string RepositoryName;

        protected string ErrorType;

        protected override void OnLoad(EventArgs e)
        {
            OKFunc = "OKClick";
            OKName = Obnevio.WebAccess.Resources.StringTable.GetString("CONFIGURE_NOW");
            ShowCancel = false;
            RepositoryName = Request.QueryString["r"];
            ErrorType = Request.QueryString["et"];
            // Called last, so the properties set above go into the initialize script.
            base.OnLoad(e);
        }
    }
}
