/*
 * Loads a repository document for the add/replace electronic file dialog. It reads the repository
 * name and entry id from the query string and follows a shortcut to the entry it references. It
 * then fills two public flags and shows the repository-prefixed path in a text box. Button
 * settings are assigned before base.OnLoad runs, and the document lookup happens after it, once
 * per request.
 */
using System;
using System.Data;

using System.Configuration;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccessHandlers;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    public class AddReplaceElecFile : Obnevio.WebAccess.DialogPage
    {    
        public string RepositoryName;
        public int DocID;
        public bool isVersionControlled = false;
        public bool hasElectFile = false;

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Panel LFStatusDiv;
        protected Label LblLFFilePath;
        protected TextBox TBLFFilePathValue;

        protected override void OnLoad(EventArgs e)
        {
            // set text properties
            LblLFFilePath.Text = Resources.StringTable.GetString( "ADD_REPLACE_ELECTRONIC_FILE_ASSOCIATED_WITH_PROMPT" );
            		
            // set section properties
            OKName = Resources.StringTable.GetString( "ADD_REPLACE" );
            OKFunc = "OKClick";
            ShowButtons = true;
            ShowCancel = true;

            HelpFile =  Obnevio.WebAccess.Common.Configuration.GetHelpUrl("#Add%20Replace%20Electronic%20File.htm");
         
            base.OnLoad(e);
            
            RepositoryName = Request.QueryString["r"];
            // Int32.Parse throws if "i" is missing or not a number; no fallback id is used.
            DocID = Int32.Parse(Request.QueryString["i"]);     

            ConnectionManager conn = ConnectionManager.GetConnectionManager(System.Web.HttpContext.Current.Session);
            LFDatabase database = conn.GetRepositoryByName( RepositoryName );
            LFDocument document = null;

            ILFEntry entry = (ILFEntry)database.GetEntryByID( DocID );

            // A shortcut is followed one level through EntryReferenced, so the flags and path
            // below describe the target document rather than the shortcut itself.
            if (entry.EntryType == EntryType.eseShortcut)
            {
                ILFShortcut shortcut = entry as ILFShortcut;
                document = (LFDocument)shortcut.EntryReferenced;
            }
            else
            {
                document = (LFDocument)entry;
            }

            isVersionControlled = false;
            if (document.VersionControlInfo.IsVersionControlled)
            {
                isVersionControlled = true;
            }


            hasElectFile = false;
            // The null check comes first so IsEmpty is only read on an existing electronic file
            // object.
            if ((document.ElectFile != null) && (!document.ElectFile.IsEmpty))
            {
                hasElectFile = true;
            }
            

            // Set the path
            TBLFFilePathValue.Text = String.Format("{0}{1}", RepositoryName, document.FullPath);

        }
    }
}
