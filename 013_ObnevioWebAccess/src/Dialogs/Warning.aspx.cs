/*
 * Shows a warning dialog whose OK and Cancel buttons call the client functions OkClick and
 * CancelClick. The body comes from sanitized HTML in the html query value, or else from the
 * string-table key in d; the title comes from key t.
 */
using System;
using System.Web.UI;
using Web.Util;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Dialogs;


namespace Obnevio.WebAccess.Dialogs
{
    public partial class Warning : DialogPage
    {
        protected override void OnLoad(EventArgs e)
        {
            ShowOK = true;
            ShowCancel = true;
            ShowButtons = true;
            OKFunc = "OkClick";
            CancelFunc = "CancelClick";
            // we only really want to set description if the HTML parameter is not empty
            if (!String.IsNullOrEmpty(Request.QueryString["html"]))
            {
                DESCRIPTION.InnerHtml = new HtmlSanitizer().Sanitize( Request.QueryString["html"]);
            }
            else
            {
                // Looked-up strings are HTML-encoded, so they display as plain text.
                DESCRIPTION.InnerHtml = Server.HtmlEncode(StringTable.GetString(Request.QueryString["d"]));
            }
            Title = Server.HtmlEncode(StringTable.GetString(Request.QueryString["t"]));
            base.OnLoad(e);
        }
    }
}
