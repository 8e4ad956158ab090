/*
 * Dialog that shows the DocuSign error message kept on the session's DocuSign proxy, with Cancel
 * hidden.
 */
using System;
using System.Web.UI;
using Obnevio.WebAccess;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Dialogs.DocuSign
{
    public partial class DocuSignErrorMessage : DialogPage
    {
        protected string ErrorMsg;

        protected override void OnLoad(EventArgs e)
        {
            ShowCancel = false;
            WebAccessSession session = WebAccessSession.GetSessionObject();
            ErrorMsg = session.DocuSignProxy.DocuSignErrorMsg;
            DocuSignErrorMessageLabel.Text = ErrorMsg;
            // Called after ShowCancel is set, so the generated script hides Cancel.
            base.OnLoad(e);
        }
    }
}
