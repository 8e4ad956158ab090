/*
 * Fills the watermark-selection dialog for one or more documents on first load. The "i" query
 * string value, a JSON array of entry IDs, is deserialized. The first ID and the full ID list
 * configure the watermark control, and each ID adds one entry to the document drop-down. With a
 * single document, its name appears as plain text and the drop-down is hidden. With several
 * documents, the text is hidden instead.
 */
using System;
using System.Data;

using Obnevio.WebAccess.Common.Util;

using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class SelectWatermark : DialogPage
    {
        private string m_repositoryName;
        protected override void OnLoad(EventArgs e)
        {
            OKName = Resources.StringTable.GetString("OK");
            OKFunc = "OKClick";
            ShowButtons = true;
            ShowCancel = false;

            base.OnLoad(e);
            m_repositoryName = Request.QueryString["r"];

            Page.Title = Resources.StringTable.GetString("WATERMARK_SELECT");

            ApplyToAllCB.Text = Resources.StringTable.GetString("APPLY_WATERMARK_TO_ALL_DOCUMENTS");

            if (!IsPostBack)
            {
                // load the watermarks
                WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();
                LFDatabase lfDatabase = webAccessSession.ConnectionManager.GetRepositoryByName(m_repositoryName, false);

                // populate the select watermark dialog
                String imagesString = Request.QueryString["i"];
                System.Web.Script.Serialization.JavaScriptSerializer jsrln = new System.Web.Script.Serialization.JavaScriptSerializer();
                // For example "[12,34]" gives {12, 34}. An empty array makes the imageKeys[0]
                // access below throw.
                Int32[] imageKeys = jsrln.ConvertToType<Int32[]>(jsrln.DeserializeObject(imagesString));

                this.WatermarksCtrl.RepositoryName = m_repositoryName;
                this.WatermarksCtrl.EntryID = imageKeys[0].ToString();
                this.WatermarksCtrl.AutoLoadJavascript = false;
                // Strips the brackets from the raw JSON text, so "[12,34]" becomes "12,34".
                this.WatermarksCtrl.PreloadEntryIDs = imagesString.TrimStart("[".ToCharArray()).TrimEnd("]".ToCharArray());

                DocumentDropDown.Style.Add(System.Web.UI.HtmlTextWriterStyle.Width, "100%");

                LFDocument doc = null;
                // The drop-down shows document names and uses the entry IDs as values. After the
                // loop, doc holds the last document, which is the only one when there is a single
                // key.
                for (int i = 0; i < imageKeys.Length; i++)
                {
                    doc = (LFDocument)lfDatabase.GetEntryByID(imageKeys[i]);
                    DocumentDropDown.Items.Add(new System.Web.UI.WebControls.ListItem(doc.Name, doc.ID.ToString()));
                }        

                if (imageKeys.Length == 1)
                {
                    SingleEntry.Text = doc.Name;
                    // Hidden with CSS display:none rather than Visible=false, so the drop-down is
                    // still rendered into the page.
                    DocumentDropDown.Style[System.Web.UI.HtmlTextWriterStyle.Display] = "none";
                }
                else
                {
                    SingleEntry.Visible = false;
                }
            }
        }
    }
}
