/*
 * Prepares a progress dialog for a set of entries. The comma-separated IDs in the "i" query
 * parameter are resolved in the repository named by "r". Documents with an electronic file are
 * kept and shortcuts to documents are followed. The resulting id, repository and name records
 * reach the client as a JSON array assigned to myDocuments, and Documents ends up holding only the
 * kept IDs.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace Obnevio.WebAccess.Dialogs
{
  /// <summary>
  /// Summary description for TextExtract.
  /// </summary>
  public class TextExtract : DialogPage
  {
    private string m_repositoryName;
    private int[] m_docs;

    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.UI.WebControls.Label HeaderLbl;
    protected ProgressBar progressBar;
    protected System.Web.UI.WebControls.Label StatusLbl;
    protected System.Web.UI.WebControls.Label StatusMessage;
    
    public string RepositoryName
    {
      get { return m_repositoryName; }
      set { m_repositoryName = value; }
    }
    
    public int[] Documents
    {
      get { return m_docs; }
      set { m_docs = value; }
    }
    
    protected override void OnLoad(System.EventArgs e)
    {
      // Put user code to initialize the page here
      HeaderLbl.Text = Resources.StringTable.GetString("IMPORT") + " ";
      StatusLbl.Text = Resources.StringTable.GetString("STATUS_PROMPT");
      OKName = Resources.StringTable.GetString("OK");
      OKFunc = "OKClick";
      CloseFunc = "CloseClick";
      ShowButtons = false;
      ShowCancel = false;
      base.OnLoad(e);

      JavaScriptSerializer jss = new JavaScriptSerializer();
      this.RepositoryName = Request.QueryString["r"];
      // Every piece must be an integer; Int32.Parse throws on input such as "12,x" or on an empty
      // piece.
      string[] strDocs = Request.QueryString["i"].Split(",".ToCharArray());
      List<int> idList = new List<int>();
      foreach (string docid in strDocs)
      {
        idList.Add(Int32.Parse(docid));
      }
      this.Documents = idList.ToArray();

      LFSO91Lib.ILFEntry le;
      Common.ConnectionManager cManager = Common.ConnectionManager.GetConnectionManager(Session);
      LFDatabase repository = cManager.GetRepositoryByName(this.RepositoryName, false);

      ArrayList selectionList = new ArrayList();

      // idList is reused to collect only the IDs that pass the filter, and those replace Documents
      // below.
      idList = new List<int>();
      foreach (int did in this.m_docs)
      {
        le = (LFSO91Lib.ILFEntry)repository.GetEntryByID(did);

        addEdocEntry(idList, selectionList, le);
      }
      this.m_docs = idList.ToArray();

      ClientScriptManager csManager = this.Page.ClientScript;
      Type csType = this.GetType();
      
      // The leading semicolon ends any earlier statement the block follows; an empty selection
      // serializes as [].
      string s = string.Format(";myDocuments = {0};", jss.Serialize(selectionList));

      // The type and the "textExtract" key make ASP.NET emit the block once per page, even if it
      // is registered again.
      csManager.RegisterClientScriptBlock(csType, "textExtract", s, true);
    }

    /// <summary>
    /// Appends each kept entry to both lists together, so their orders match; folders add nothing.
    /// </summary>
    private void addEdocEntry(List<int> idList, ArrayList al, LFSO91Lib.ILFEntry en)
    {
      switch(en.EntryType) {
        case Entry_Type.Document:
          LFDocument doc = en as LFDocument;
          LFElectFile doc_ef = doc.ElectFile;
          // Documents with no electronic file are skipped.
          if (doc_ef.IsEmpty)
          {
            break;
          }

          idList.Add(en.ID);
          Dictionary<string, object> docProps = new Dictionary<string, object>();
          docProps.Add("id", en.ID);
          docProps.Add("repository", this.RepositoryName);
          docProps.Add("name", en.Name);

          al.Add(docProps);
          break;
        case Entry_Type.Folder:
          break;
        case Entry_Type.Link:
          LFShortcut sc = (LFShortcut)en;
          // A shortcut is followed only when it refers to a document, through one recursive call
          // that applies the same checks; a shortcut to a folder adds nothing.
          if (sc.EntryReferencedType == Entry_Type.Document) {
            addEdocEntry(idList, al, sc.EntryReferenced);
          }
          break;
      }    
    }
  }
}
