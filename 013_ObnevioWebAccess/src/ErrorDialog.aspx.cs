/*
 * Shows a message dialog with only an OK button. An "err" request value is looked up as a
 * string-table key and shown in place of the generic and contact-administrator blocks. A
 * "needsetup" value shows the setup message instead, and with neither value both default blocks
 * stay visible.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess
{
	/// <summary>
    /// The "contact Administrator with Fiint code" dialog in Obnevio Web Access.
    /// </summary>
    public class ErrorDialog : DialogPage 
    {
        protected HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrMsg; 
		/// <summary>
		/// Display values that start as "block" and are switched to "none" when a specific message
		/// replaces the default text.
		/// </summary>
		protected string GENERIC_MSG_DISPLAY = "block";
		protected string CONTACT_ADMIN_DISPLAY = "block";
        protected override void OnLoad(EventArgs e)
        {
            InitializeScript = "";

            // Expires of 0 marks the response as already expired, so the browser does not reuse a
            // cached copy.
            Response.Expires = 0;

            string err = Request["err"];
            if (!string.IsNullOrEmpty(err))
            {
                try
                {
                    string errMsg = StringTable.GetString(err);

                    // A key with no text shows the raw err value instead. Any exception in this
                    // block is ignored, which leaves the default blocks visible.
                    ErrMsg.InnerText = string.IsNullOrEmpty(errMsg) ? err : HttpUtility.HtmlAttributeEncode(errMsg);
                    GENERIC_MSG_DISPLAY = "none";
                    CONTACT_ADMIN_DISPLAY = "none";
                }
                catch (Exception)
                {
                }
            }
            else if (!string.IsNullOrEmpty(Request["needsetup"]))
            {
                GENERIC_MSG_DISPLAY = "none";
                CONTACT_ADMIN_DISPLAY = "none";
                ErrMsg.InnerText = StringTable.GetString("ERROR_NEED_SETUP");
            }
            ShowOK = true;
            ShowCancel = false;
            OKName = StringTable.GetString("OK");

            base.OnLoad(e);
        }
	}
}
