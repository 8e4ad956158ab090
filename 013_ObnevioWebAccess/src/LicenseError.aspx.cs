/*
 * Shows the localized invalid-license message, with the installation path filled into its
 * placeholder.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess
{
    public class LicenseError : System.Web.UI.Page
    {
        #region Html Controls
        protected HtmlForm form2;
        protected Literal LicErrMessage;
        #endregion

        #region System Event Handlers
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The text is set after base.OnLoad, so it replaces whatever the Literal held from
            // markup.
            this.LicErrMessage.Text = string.Format(StringTable.GetString("INVALID_LICENSE_MSG_2"), Configuration.GetInstallPath());
        }
        #endregion
    }
}
