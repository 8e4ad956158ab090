/*
 * Offers choices for an imported document whose name clashes with an existing one. On first load
 * it rebuilds the document name from the uploaded file's name, finds that document in the target
 * folder and stores its id in view state; later postbacks reopen it by that id. Overwrite is
 * offered only for unversioned documents. New-version is offered when the document is versioned or
 * version tracking is enabled; otherwise "new document" is preselected.
 */
using System;
using System.IO;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    public class NameConflict : DialogPage
    {
        /// <summary>
        /// View state key under which the found document's id is kept across postbacks.
        /// </summary>
        private const string kDocumentKey = "doc";

        WebAccessSession m_session;
        ILFDocument m_document;

        protected HtmlForm form1;
        protected HtmlTableRow NewVersionRow;
        protected RadioButton RadioNewVersion;
        protected RadioButton RadioNewDocument;
        protected HtmlTableRow OverwriteRow;
        protected RadioButton RadioOverwrite;

        public string DocName
        {
            get { return m_document.Name; }
        }

        public int DocId
        {
            get { return m_document.ID; }
        }

        protected override void OnLoad(EventArgs e)
        {
            m_session = WebAccessSession.GetSessionObject();

            OKFunc = "OKClick";

            GetDocument();
            // Both flags read m_document, so GetDocument must run first.
            bool isVersioned = ((ILFVersionControlInfo)m_document.VersionControlInfo).IsVersionControlled;
            bool versionsDisabled = ((ILFDatabase)m_document.Database).DatabaseOptions.VersionTrackingDisabled;

            OverwriteRow.Visible = !isVersioned;
            // For example, an unversioned document with tracking disabled shows the overwrite row,
            // hides the new-version row and checks "new document".
            NewVersionRow.Visible = isVersioned || !versionsDisabled;
            if (!NewVersionRow.Visible)
            {
                RadioNewDocument.Checked = true;
            }
            base.OnLoad(e);
        }

        private void GetDocument()
        {
            // Null on the first load, so the document is found by name; afterwards the stored id
            // is used.
            int? docId = ViewState[kDocumentKey] as int?;

            if (!docId.HasValue)
            {
                LFDatabase database = m_session.ConnectionManager.GetRepositoryByName(Request["RepositoryName"]);
                Obnevio.WebAccess.Common.UserSettings.UserSettings settings = m_session.ConnectionManager.GetUserSettings(database);

                // FileToken identifies the uploaded file we would like to import
                string path = UploadManager.Instance.getFilePath(Request["FileToken"]);
                string filename = Path.GetFileName(path);

                string imageExtensionList = settings["[OPTIONS]ImportConversionList"];

                // strip off the extension if the user has choose to not retain the file extension (retainFileExtensions = 0)
                if (StringUtil.IsNoFalseOrZero(settings["[OPTIONS]RetainFileExtensions"]) ||
                    !string.Equals(Obnevio.WebAccess.Common.FileImportType.getDocumentType(path, imageExtensionList), "Electronic"))
                {
                    filename = Path.GetFileNameWithoutExtension(filename);
                }

                // filenames have the form code_tool_docname, where "code" may be something like 0, 1, or 0-1
                // thus, we need to split the quality, export code and import tool
                string[] names = filename.Split("_".ToCharArray());

                // Drops the first two underscore-separated parts: "0-1_tool_my_doc" becomes
                // "my_doc", and underscores inside the document name survive the rejoin.
                filename = String.Join("_", names, 2, names.Length - 2);

                LFFolder folder = database.GetEntryByID(int.Parse(Request["FullPathID"])) as LFFolder;
                m_document = database.GetEntryByNameAndParent(filename, folder) as ILFDocument;

                // Storing the id lets later postbacks skip the file and name lookup.
                ViewState[kDocumentKey] = m_document.ID;
            }
            else
            {
                m_document = (ILFDocument)m_session.OpenEntries.OpenEntry(Request["RepositoryName"],
                    docId.Value, OpenOption.Default, ShortcutOption.Default);
            }
        }
    }
}
