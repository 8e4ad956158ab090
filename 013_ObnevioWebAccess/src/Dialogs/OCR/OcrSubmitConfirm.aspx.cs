/*
 * Shows the result page after an OCR submission. If distributed processing is disabled it throws;
 * otherwise the "s" query flag picks the success or failure message, and an HTML line with a
 * status page link is built for the markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs.OCR
{
    public partial class OcrSubmitConfirm : DialogPage
    {
        public string LinkLineHTML;

        protected override void OnLoad(EventArgs e)
        {
            IConfiguration conf = Configuration.GetConfiguration();
            if (!conf.DistributedProcessingSettings.Enabled)
            {
                throw new Exception("Distributed Computing Cluster has not been enabled on this instance of Web Access");
            }

            var successFlag = Request.QueryString["s"];

            this.ShowCancel = false;

            // Only the exact value "t" counts as success; a missing or other flag hides the
            // success message and leaves the failure message visible.
            if (successFlag == "t")
            {
                this.failMessage.Style.Value = "display:none;";
            }
            else
            {
                this.successMessage.Style.Value = "display:none;";
            }

            // The anchor's id "statusPageLink" and href "#" leave its click behaviour to client
            // script; the HTML is inserted into the resource format's {0}.
            string statusLink = string.Format("<a id=\"statusPageLink\" href=\"#\">{0}</a>", StringTable.GetString("OCR_CONFIRM_TASK_MENU_LINK_TEXT"));
            LinkLineHTML = string.Format(StringTable.GetString("OCR_CONFIRM_SUCCESS_LINE_2_FORMATTER"), statusLink);

            base.OnLoad(e);
        }
    }
}
