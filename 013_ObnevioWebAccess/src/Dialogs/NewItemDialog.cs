/*
 * Sets up a generic naming dialog with OK and Cancel buttons. It retitles itself for quick-search
 * creation when the "t" query value is exactly "CQS". Each load also produces a new GUID string
 * for the page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Obnevio.WebAccess.Dialogs
{
    public class NewItemDialog : DialogPage
    {
        public String RepositoryName;
        public int EntryID;
        #region HtmlControls
        protected String Guid;
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox NewName;
        #endregion


        protected override void OnLoad(EventArgs e)
        {
            OKName = Obnevio.WebAccess.Resources.StringTable.GetString("OK");
            OKFunc = "OKClick";

            ShowButtons = true;
            ShowCancel = true;
            base.OnLoad(e);

            string templateName = Request.QueryString["t"];
            // Case-sensitive exact match; any other value keeps the default title.
            if (templateName == "CQS")
            {
                Title = Obnevio.WebAccess.Resources.StringTable.GetString("CREATE_QUICK_SEARCH");
            }

            // Regenerated on every load, postbacks included, so the value does not persist between
            // requests.
            Guid = System.Guid.NewGuid().ToString();
        }
    }
}
