/*
 * Renders an error message chosen from the request. An "err" value is looked up in the string
 * table and shown in ErrMsg, or the raw code is shown if the lookup is empty; otherwise a
 * "needsetup" value shows the setup message. Either case switches both display fields from "block"
 * to "none". A "dialog" query value adds a dojo include and a script block that, once the page has
 * loaded, resizes the named dialog object to the body's size.
 */
namespace Obnevio.WebAccess
{
    using System;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Common;

    public class Error : ExpiringPage
    {

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Image Logo;

        protected string GENERIC_MSG_DISPLAY = "block";
        protected string CONTACT_ADMIN_DISPLAY = "block";
        protected HtmlGenericControl ErrMsg;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Expires of zero marks the response as already stale, so the browser fetches the
            // error page again instead of reusing a cached message.
            Response.Expires = 0;

            string errCode = Request["err"];
            if (!String.IsNullOrEmpty(errCode))
            {
                try
                {
                    string troubleshootingInfo = Obnevio.WebAccess.Resources.StringTable.GetString(errCode);
                    // If the lookup throws, the empty catch leaves both flags at "block" and
                    // ErrMsg unchanged, so the generic text still shows.
                    ErrMsg.InnerText = string.IsNullOrEmpty(troubleshootingInfo) ? errCode : troubleshootingInfo;
                    GENERIC_MSG_DISPLAY = "none";
                    CONTACT_ADMIN_DISPLAY = "none";
                }
                catch (System.Exception)
                {
                    // ignore
                }
            }
            else if (!String.IsNullOrEmpty(Request["needsetup"]))
            {
                GENERIC_MSG_DISPLAY = "none";
                CONTACT_ADMIN_DISPLAY = "none";
                ErrMsg.InnerText = Obnevio.WebAccess.Resources.StringTable.GetString("ERROR_NEED_SETUP");
            }

            string onLoadMethod = Request.QueryString["dialog"];
            if (!String.IsNullOrEmpty(onLoadMethod))
            {
                this.ClientScript.RegisterClientScriptInclude("dojo", "../js-src/dojo/dojo.base.js");

                // resize the window to match contents
                StringBuilder localBuilder = new StringBuilder(DialogPage.WAWindowScript);
                localBuilder.AppendLine("<script type=\"text/javascript\">");
                // The dialog name is JavaScript-string-encoded because it sits inside a
                // single-quoted literal. Doubled braces are AppendFormat escapes for literal
                // braces. dojo.hitch binds this to the named object, whose SetSize receives the
                // body height and width.
                localBuilder.AppendFormat("dojo.addOnLoad(dojo.hitch(dojo.getObject('{0}'), function() {{\n", HttpUtility.JavaScriptStringEncode(onLoadMethod));
                localBuilder.AppendLine("    if (typeof(dojo) != 'undefined') {");
                localBuilder.AppendLine("        var bodyElement = dojo.body();");
                localBuilder.AppendLine("        this.SetSize(bodyElement.offsetHeight, bodyElement.offsetWidth, true);");
                localBuilder.AppendLine("    }");
                localBuilder.AppendLine("}));");
                localBuilder.Append("</script>");
                this.ClientScript.RegisterClientScriptBlock(this.GetType(), "dialog", localBuilder.ToString());
            }
        }
    }
}
