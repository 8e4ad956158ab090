/*
 * Prepares a progress dialog for a batch of documents. OnLoad reads a comma-separated list of
 * entry ids from the query string, resolves each one in the repository, and keeps only documents
 * with an electronic file, following shortcuts to their target documents. The kept ids replace
 * Documents. The same documents are written into the page as a JavaScript array named myDocuments,
 * each item carrying id, repository and name, for the client script to work through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using LFSO91Lib;
using System.Text;

namespace Obnevio.WebAccess.Dialogs
{
    public class GeneratePage : DialogPage
    {
        #region Private Fields
        private string m_repositoryName;
        private int[] m_docs;
        #endregion

        #region Protected Fields
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected System.Web.UI.WebControls.Label HeaderLbl;
        protected Obnevio.WebAccess.ProgressBar progressBar;
        protected System.Web.UI.WebControls.Label StatusLbl;
        protected System.Web.UI.WebControls.Label StatusMessage;
        #endregion
        #region Public Properties
        public string RepositoryName
        {
            get
            {
                return this.m_repositoryName;
            }
            set
            {
                m_repositoryName = value;
            }
        }
        /// <summary>
        /// Holds the requested ids after parsing, then only the ids kept by addEdocEntry.
        /// </summary>
        public int[] Documents
        {
            get
            {
                return m_docs;
            }
            set
            {
                m_docs = value;
            }
        }
        #endregion
        #region Protected Methods

        protected override void OnLoad(EventArgs e)
        {
            // The header reads the IMPORT string plus a trailing space; all dialog buttons are
            // hidden while the page runs.
            this.HeaderLbl.Text = Obnevio.WebAccess.Resources.StringTable.GetString("IMPORT") +" ";
            this.StatusLbl.Text = Obnevio.WebAccess.Resources.StringTable.GetString("STATUS_PROMPT");
            this.OKName = Obnevio.WebAccess.Resources.StringTable.GetString("OK");
            this.OKFunc = "OKClick";
            this.CloseFunc = "CloseClick";
            this.ShowButtons = false;
            this.ShowCancel = false;

            base.OnLoad(e);

            // Load the selected documents
            System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();

            this.RepositoryName = Request.QueryString["r"];
            List<int> idList = new List<int>();
            // Ids arrive as i=5,9,12; any non-numeric item makes Int32.Parse throw.
            string[] idStrings = Request.QueryString["i"].Split(",".ToCharArray());
            foreach (string idString in idStrings)
            {
                idList.Add(Int32.Parse(idString));
            }
            m_docs = idList.ToArray();
            ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Session);
            LFDatabase db = cm.GetRepositoryByName(this.RepositoryName, false);

            ArrayList docs = new ArrayList();

            // idList is reused to collect only the ids that pass the filter.
            idList = new List<int>();
            foreach (int id in m_docs)
            {
                ILFEntry en = db.GetEntryByID(id);
                addEdocEntry(idList, docs, en);
            }
            m_docs = idList.ToArray();

            // Create the javascript array and pass it to the client
            ClientScriptManager csm = this.Page.ClientScript;
            // E.g. for ids 5 and 9 where 9 is a folder, the script sets myDocuments to a one-item
            // array for document 5.
            string script = ";myDocuments = " + js.Serialize(docs) + ";";
            // Registered with script tags added, under the key textExtract; ASP.NET ignores a
            // second registration with the same type and key in one request.
            csm.RegisterClientScriptBlock(this.GetType(), "textExtract", script, true);

        }

        private void addEdocEntry(List<int> idList, ArrayList al, ILFEntry en)
        {
            // Records an entry only if it is a document whose electronic file is not empty;
            // folders, tag definitions and other types add nothing.
            switch (en.EntryType)
            {
                case Entry_Type.entryTypeDocument:
                    ILFElectFile file = (en as LFDocument).ElectFile;
                    if (!file.IsEmpty)
                    {
                        idList.Add(en.ID);
                        Dictionary <string,object>nameValue = new Dictionary<string, object>();
                        nameValue.Add("id", en.ID);
                        nameValue.Add("repository", RepositoryName);
                        nameValue.Add("name", en.Name);
                        al.Add(nameValue);
                    }
                    break;
                case Entry_Type.entryTypeFolder:
                    break; 
                // A shortcut is followed to its target when that target is a document, so the
                // target's id and name are recorded, not the shortcut's; picking a document and
                // also a shortcut to it records it twice.
                case Entry_Type.entryTypeShortcut:
                    LFShortcut sc = ((LFShortcut)en);
                    if (sc.EntryReferencedType == Entry_Type.entryTypeDocument)
                        addEdocEntry(idList, al, sc.EntryReferenced);
                    break;
                case Entry_Type.entryTypeTagDefinition:
                    break;
                default:
                    //do nothing
                    break;
            }
        }
        #endregion
    }
}
