/*
 * Sets up a password prompt dialog. Button labels and client handler names are set before the base
 * load runs. It then picks a side for the clear button from the text direction, and shows an
 * invalid-password notice only when the request marks a retry.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Dialogs
{
    public class BriefcasePasswordPrompt : DialogPage
    {
        protected HtmlForm form1;
        protected HtmlGenericControl InvalidPasswordPrompt;
        protected HtmlGenericControl PasswordLabel;
        protected HtmlInputPassword PasswordBox;
        protected string hDirection; //used to specify clear button position on password box

        protected override void OnLoad(EventArgs e)
        {
            OKName = StringTable.GetString("OK"); 
            OKFunc = "OKFunc";
            CloseFunc = "CloseFunc";
            ShowCancel = true;

            base.OnLoad (e);

            hDirection = StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";
            
            // Only the exact value "1" counts as a retry. Any other or missing value hides the
            // notice through both display and visibility.
            if (string.Equals("1", Request["isRetry"]))
            {
                InvalidPasswordPrompt.Style[HtmlTextWriterStyle.Display] = "";
                InvalidPasswordPrompt.Style[HtmlTextWriterStyle.Visibility] = "";
            }
            else
            {
                InvalidPasswordPrompt.Style[HtmlTextWriterStyle.Display] = "none";
                InvalidPasswordPrompt.Style[HtmlTextWriterStyle.Visibility] = "hidden";
            }
        }
    }
}
