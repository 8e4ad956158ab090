/*
 * Shows which entries were posted to the page and gives a link back to it. It joins every posted
 * SelectedEntries value and HTML-encodes the result, or shows "None" when nothing was posted.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Obnevio.WebAccess.Light
{
    public class TestAction : WebAccessPage
    {
        protected string SelectedEntries;
        protected string OriginURL;
        protected HtmlForm form1;
        protected Header LightHeader;
        protected HtmlAnchor ReturnLink;
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Uri originalURL = this.Request.Url;
            // Keeps only the last path segment and the query, e.g. a request for
            // /Light/TestAction.aspx?x=1 gives "TestAction.aspx?x=1", a link relative to the
            // current folder.
            this.OriginURL = originalURL.Segments[originalURL.Segments.Length-1] + originalURL.Query;
            this.ReturnLink.HRef = this.OriginURL;


            string[] selected = Request.Form.GetValues("SelectedEntries");
            if (selected == null || selected.Length == 0)
            {
                SelectedEntries = "None";
                return;
            }
            else
            {
                // A field posted several times yields several values, which are joined with
                // commas; encoding escapes markup characters so the text can be placed in HTML.
                SelectedEntries = HttpUtility.HtmlEncode(string.Join(", ", selected));

            }
        }
    }
}
