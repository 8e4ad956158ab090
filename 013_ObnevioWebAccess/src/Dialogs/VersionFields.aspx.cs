/*
 * Shows the field metadata of one document version. OnLoad opens the entry named by the r and i
 * query values, picks version v from its history, summarizes that version's metadata and sends it
 * to the page as JSON assigned to a script variable named metadata.
 */
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;
using System;
using System.Web.Script.Serialization;
using System.Web.UI;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class VersionFields : DialogPage
    {
        private const string kMetadataScriptKey = "metadata";

        public int VersionNumber { get; set; }
        /// <summary>
        /// This property and the path and icon properties read m_doc, so they work only after
        /// OnLoad has opened the document.
        /// </summary>
        public string Repository { get { return m_doc.Database.Name; } }
        private ILFDocument m_doc;
        private ILFDocumentVersion m_version;
        public string EntryIconPath
        {
            get
            {
                return "../" + EntryHelper.GetIconPathFromEntry(m_doc.ID, m_doc.Database, null);
            }
        }

        public string EntryPath
        {
            get
            {
                return string.Format("{0}{1}", Repository, m_doc.FullPath);
            }
        }
 
        protected override void OnLoad(EventArgs e)
        {
            var ws = WebAccessSession.GetSessionObject();
            int entryId = int.Parse(Request.QueryString["i"]);
            this.VersionNumber = int.Parse(Request.QueryString["v"]);
            string repo = Request.QueryString["r"];

            this.m_doc = (ILFDocument)ws.OpenEntries.OpenEntry(repo, entryId, OpenOption.Default, ShortcutOption.Default);
            this.m_version = (ILFDocumentVersion)((ILFVersionHistory)this.m_doc.VersionControlInfo.VersionHistory).get_VersionByNumber(this.VersionNumber);

            MetadataInfo metadataInfo = new VersionFieldsWrapper(this.m_version).SummarizeMetadata();
            // The block is registered under a fixed key, so a second registration with the same
            // key in one request adds nothing.
            ClientScript.RegisterClientScriptBlock(this.GetType(), kMetadataScriptKey, string.Format("metadata={0}", new JavaScriptSerializer().Serialize(metadataInfo)), true);
            ShowCancel = false;
            OKName = StringTable.GetString("CLOSE");
            base.OnLoad(e);
        }
    }
}
