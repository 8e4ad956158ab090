/*
 * Builds a dialog for choosing a document to add as a new version of an entry. It reads the
 * repository and entry from the query string and starts the entry listing in the entry's folder.
 * It then emits a startup script of JavaScript assignments that configure the client picker. That
 * script limits selection to single documents, excludes the current latest version, and describes
 * the path from the root to the entry.
 */
using System;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using System.Web;
using System.Text;
using System.Web.Script.Serialization;
using System.Collections.Generic;
using Obnevio.WebAccess.Common.Controls;

namespace Obnevio.WebAccess.Dialogs
{

    public partial class VersionAddPicker : DialogPage
    {
        public string m_repositoryName;
        public int m_entryID;
        public string m_entryName;
        public int m_latestVersionEntry;
        public int m_startFolderID;
        public string m_pageTitle;
        public string[] m_validEntryTypes;
        public string[] m_validEntryTypesMsg;
        public int[] m_entriesPerPage;
        public int[] m_excludeEntryList;
        public string[] m_excludeErrorMsg;
        public string[] m_showEntryTypes;
        public bool[] m_allowMultipleSelect;
        protected string hDirection;
        protected string opposite_hDirection;


        protected override void OnLoad(EventArgs e)
        {
            // hDirection and opposite_hDirection are always set to opposite sides, based on
            // whether "_DIRECTION" is "rtl".
            if (StringTable.GetString("_DIRECTION") == "rtl")
            {
                this.hDirection = "right";
                this.opposite_hDirection = "left";
            }
            else
            {
                this.hDirection = "left";
                this.opposite_hDirection = "right";
            }

          
            m_repositoryName = Request["r"];
            // Convert.ToInt32 returns 0 when "i" is missing.
            m_entryID = Convert.ToInt32(Request["i"]);

            m_startFolderID = GetStartingFolderID(m_entryID);
            // This value stays 0 until GetInitializeScript finds the latest version, and 0 is what
            // gets excluded when there is no version group.
            m_latestVersionEntry = 0;

            myELC.RepositoryName = m_repositoryName;
            myELC.StartingFolderID = m_startFolderID.ToString();
            myELC.IconPath = PATH_TO_WA_BASE +"/Assets/images/icons/";

            OKFunc = "OKClick";
            this.ShowButtons = true;
            this.ShowCancel = true;
            base.OnLoad(e);

            ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Page.Session);
            LFDatabase repository = cm.GetRepositoryByName(m_repositoryName);
            ILFEntry entry = (LFSO91Lib.ILFEntry)repository.GetEntryByID(m_entryID);
            // m_entryName is filled before GetInitializeScript is called, because the script
            // writes it out as StartName.
            m_entryName = HttpUtility.HtmlEncode(entry.Name);
            
            this.Page.Title = StringTable.GetString("SELECT_A_NEW_VERSION");

            myUpButton.ToolTip = StringTable.GetString("UP_FOLDER");
            myUpButton.ImageUrl = PATH_TO_WA_BASE + "/Assets/images/icons/ParentFolderBtn.gif";

            System.Web.UI.ClientScriptManager cs = this.Page.ClientScript;
            string script = this.GetInitializeScript();
            // The script is registered with script tags under a key built from this page's
            // ClientID, so a second registration with the same type and key adds nothing.
            cs.RegisterStartupScript(this.GetType(), this.ClientID + "Initialize", script, true);
        }

        /// <summary>
        /// Resolves the entry to the document it refers to, scans its version group for the latest
        /// version, and emits one JavaScript assignment per picker setting. Strings go through the
        /// JSON serializer, or have single quotes escaped as \' when placed inside single-quoted
        /// literals.
        /// </summary>
        public string GetInitializeScript()
        {
            StringBuilder sb = new StringBuilder();
            JavaScriptSerializer serializer = new JavaScriptSerializer();


            ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Page.Session);
            LFDatabase repository = cm.GetRepositoryByName(m_repositoryName);
            ILFEntry entry = (LFSO91Lib.ILFEntry)repository.GetEntryByID(m_entryID);

            //if we are given a shortcut ID, get the ID of the original entry instead.
            if (entry.EntryType == Entry_Type.eShortcut)
            {
                entry = (LFSO91Lib.ILFEntry)((LFSO91Lib.LFShortcut)entry).EntryReferenced;
            }

            // The resolved entry is cast directly to a document, so this expects the entry or its
            // shortcut target to be a document.
            LFDocument document = (LFSO91Lib.LFDocument)entry;
            LFVersionData vData = document.VersionData;
            LFVersionGroup vGroup = vData.VersionGroup;

            if(vGroup != null)
            {
                // The document whose version number equals the group's latest version number
                // supplies the ID that ExcludeEntryList writes out below.
                foreach (LFDocument d in vGroup)
                {
                    if (d.VersionData.Version == vGroup.LatestVersionNumber)
                    {
                        this.m_latestVersionEntry = d.ID;
                    }
                }
            }

            sb.AppendFormat("RepositoryName={0};", serializer.Serialize(m_repositoryName));
            sb.AppendFormat("StartLocation=[{0}];", m_startFolderID);
            sb.AppendFormat("EntriesPerPage=[{0}];", 50);
            sb.AppendFormat("AllowMultipleSelect=[{0}];", "false");
           sb.AppendFormat("ValidEntryTypesMsg=['{0}'];", StringTable.GetString("PLEASE_SELECT_A_DOCUMENT").Replace("'", "\\'"));
            sb.AppendFormat("ExcludeErrorMsg=['{0}'];", StringTable.GetString("THIS_DOCUMENT_ALREADY_EXISTS_ERROR").Replace("'", "\\'"));
           sb.AppendFormat("ExcludeEntryList=[{0}];", m_latestVersionEntry);
            // Type names are upper-cased string-table values. The client therefore matches entries
            // by these localized names, with documents as the only valid choice and folders,
            // documents and shortcuts shown.
            sb.AppendFormat("ValidEntryTypes=['{0}'];", StringTable.GetString("DOCUMENT").ToUpper().Replace("'", "\\'"));
            sb.AppendFormat("ShowEntryTypes=['{0}','{1}','{2}'];",  
                StringTable.GetString("FOLDER").ToUpper().Replace("'", "\\'"),
                StringTable.GetString("DOCUMENT").ToUpper().Replace("'", "\\'"),
                StringTable.GetString("SHORTCUT").ToUpper().Replace("'", "\\'"));

            sb.AppendFormat("EntryFullPath={0};", serializer.Serialize(m_repositoryName + entry.FullPath));

            // StartID keeps the ID from the query string, which may be a shortcut, while the path
            // values come from the resolved document.
            sb.AppendFormat("StartID={0};", m_entryID);
            sb.AppendFormat("StartName={0};", serializer.Serialize(m_entryName));

            List<int> totalArray = new List<int>();
            // The loop climbs parent folders until there is none, then reverses the list so the
            // root comes first. A document 42 in folder 7 under root 1 gives [1,7,42].
            while (entry != null)
            {
                totalArray.Add(entry.ID);
                entry = (LFSO91Lib.ILFEntry)entry.ParentFolder;
            }

            totalArray.Reverse();

            sb.AppendFormat("PathToRootIDs={0};", serializer.Serialize(totalArray.ToArray()));

            return sb.ToString();
        }

        /// <summary>
        /// Documents and shortcuts start in their own parent folder, and a folder starts in itself.
        /// Series and any other type return -1.
        /// </summary>
        protected int GetStartingFolderID(int entryId)
        {
            ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Page.Session);
            LFDatabase repository = cm.GetRepositoryByName(m_repositoryName);
            LFSO91Lib.ILFEntry entry = (LFSO91Lib.ILFEntry)repository.GetEntryByID(entryId);

            LFSO91Lib.Entry_Type t = entry.EntryType;

            switch (t)
            {
                case LFSO91Lib.Entry_Type.eDocument:
                case LFSO91Lib.Entry_Type.eShortcut:
                    return ((LFSO91Lib.ILFEntry)entry.ParentFolder).ID;
                case LFSO91Lib.Entry_Type.eFolder:
                    return entry.ID;
                case LFSO91Lib.Entry_Type.eSeries:
                    break;
            }

            return -1;
        }

    }

}
