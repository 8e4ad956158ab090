/*
 * Sets up the dialog around CheckedOutDocsCtrl with localized captions for the check-in, undo and
 * details buttons, plus help. The repository name from "r" is passed to the control, and "ro"
 * decides whether check-in and undo are enabled.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    /// <summary>
    /// Summary description for CheckedOutDocs.
    /// </summary>
    public class CheckedOutDocs : DialogPage
    {
        private string m_repositoryName;
        public string RepositoryName
        {
            get { return this.m_repositoryName; }
            set { this.m_repositoryName = value; }
        }

        private bool m_readOnlyMode;
        public bool IsReadOnly
        {
            get { return this.m_readOnlyMode; }
            set { this.m_readOnlyMode = value; }
        }

        protected string hDirection;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Obnevio.WebAccess.Common.Controls.CheckedOutDocsCtrl checkedOutDocsCtrl;
        protected System.Web.UI.WebControls.Button checkinDoc;
        protected System.Web.UI.WebControls.Button undoCheckout;
        protected System.Web.UI.WebControls.Button showDetail;

        protected override void OnLoad(EventArgs e)
        {
            // "right" when the string table's _DIRECTION is "rtl", otherwise "left".
            hDirection = StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";

            checkinDoc.Text = StringTable.GetString("CHECK_IN_EXPAND");
            undoCheckout.Text = StringTable.GetString("UNDO_CHECK_OUT");
            showDetail.Text = StringTable.GetString("DETAILS_EXPAND");
            // OK is relabeled as Close and Cancel is hidden, leaving one closing button.
            this.OKName = StringTable.GetString("CLOSE");
            this.ShowCancel = false;
            this.HelpFile = Obnevio.WebAccess.Common.Configuration.GetHelpUrl("#Check%20In%20Check%20Out.htm");

            base.OnLoad(e);
            this.undoCheckout.Style["margin-top"] = "5px";
            this.showDetail.Style["margin-top"] = "5px";

            this.RepositoryName = Request.QueryString["r"];
            // Read-only only for the exact, case-sensitive value "true"; "True", "1" or a missing
            // value leave the buttons enabled.
            IsReadOnly = string.Equals(Request.QueryString["ro"], "true");

            this.checkedOutDocsCtrl.RepositoryName = this.RepositoryName;
            checkinDoc.Enabled = !IsReadOnly;
            // The details button stays enabled in read-only mode.
            undoCheckout.Enabled = !IsReadOnly;
        }
    }
}
