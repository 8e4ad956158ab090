/*
 * Shows a dialog with only a close button and a download button; clicking download redirects the
 * browser to the search provider page for the repository named by the r query string value.
 */
using System;
using System.Text;
using Obnevio.WebAccess;
using Obnevio.WebAccess.Common;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Dialogs;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    /// <summary>
    /// Summary description for SearchProviderDialog.
    /// </summary>
    public partial class SearchProviderDialog : DialogPage
    {
        public String Database;
        protected override void OnLoad(EventArgs e)
        {
            this.Database = System.Web.HttpContext.Current.Request.QueryString["r"];
            this.ShowCancel = false;
            this.OKName = StringTable.GetString("CLOSE");
            base.OnLoad(e);
            this.DownloadProvider.Text = StringTable.GetString("CLICK_TO_DOWNLOAD_SEARCHCONNECTOR");
        }

        protected void DownloadProviderClicked(Object Sender, EventArgs ea)
        {
            // On a postback OnLoad runs before this click handler, so Database is reread from the
            // query string first; UrlEncode stops characters such as spaces or ampersands in the
            // name from breaking the db parameter.
            String strURL = "../SearchProvider.aspx?db=" + Server.UrlEncode(this.Database);
            Response.Redirect(strURL);
        }
    }
}
