/*
 * Dialog for validating a DocuSign email with a password. It labels the OK button "VALIDATE",
 * reads the email from the query string and blanks it when invalid.
 */
using System;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess
{
    public class ValidateDocuSignEmail : DialogPage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlInputPassword DocuSignPassword;
        protected HtmlGenericControl ErrorMessage;

        protected string EmailAddress = "";

        protected override void OnLoad(EventArgs e)
        {
            this.OKName = StringTable.GetString("VALIDATE");
            this.OKFunc = "OKClick";
            base.OnLoad(e);

            // Gets the Email Address to look for
            this.EmailAddress = Request.QueryString["email"];
            // An invalid or missing email becomes an empty string before the page uses it.
            if (!StringUtil.IsValidEmail(this.EmailAddress))
                this.EmailAddress = "";
        }
    }
}
