/*
 * Serves as the base for pages that act on one repository entry. It reads the entry id, repository
 * and profile from the query string and keeps them in ViewState so they survive postbacks. The
 * database and entry objects are loaded lazily into private fields and cached for the life of the
 * page instance. Changing the repository name or the entry id clears those caches. The entry-based
 * properties resolve shortcuts to their targets and narrow the entry to a folder or a document.
 * OnInit also adds the current culture to a Dojo config string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

using EntryFolder = LFSO91Lib.LFFolderClass;
using Document = LFSO91Lib.LFDocumentClass;
using LFSO91Lib;

namespace Obnevio.WebAccess
{
	/// <summary>
	/// Parent class for all pages that include an Entry and Repository like browse, edit metadata, add document and Import Document From Email.
	/// </summary>
    public class ConnectedPage : ExpiringPage
	{
        protected string JS_SUFFIX = ".js";
        
        protected string DOJO_FILE = "dojo.js.ex.js";

        protected string DJCONFIG = "";

        protected override void OnInit(EventArgs e)
        {

            string locale = CultureInfo.CurrentCulture.Name;
            // DJCONFIG starts empty, so for culture "en-US" this produces ",locale:'en-us'".
            DJCONFIG += string.Format("{0},locale:'{1}'", DJCONFIG, locale.ToLower());

            base.OnInit(e);
        }

        protected void ProcessQueryString()
        {
            string id = Request.QueryString["id"];
            if (!String.IsNullOrEmpty(id))
            {
                // int.Parse throws on a non-numeric id. When the id is absent, EntryId is left
                // unset.
                this.EntryId = int.Parse(id);
            }

            string repo = Request.QueryString["db"];
            if (!String.IsNullOrEmpty(repo))
            {
                // Everything from the first '#' onward is dropped. For example, "Main#2" becomes
                // "Main", and a value without '#' is kept whole.
                int i = repo.IndexOf("#");
                this.RepositoryName = i >= 0 ? repo.Substring(0, i) : repo;
            }

            string profile = Request.QueryString["profile"];
            if (!String.IsNullOrEmpty(profile))
            {
                this.ProfileName = profile;
            }
        }

        /// <summary>
        /// Returns null when the session has no repositories, so callers of RepositoryName may get
        /// null.
        /// </summary>
        protected string getDefaultRepository()
        {
            ConnectionManager cm = this.WASession.ConnectionManager;
            if (cm.GetRepositories().Count > 0)
            {
                return cm.GetDefaultRepositoryName();
            }
            return null;
        }

        /// <summary>
        /// These fields are lazy caches for this page instance only. m_db is shared by
        /// CurrentDatabase and FirstLoggedInRepo, so whichever runs first fills it for both.
        /// </summary>
        private LFDatabase m_db;
        private ILFEntry m_entry;
        private ILFEntry m_linkedentry;

        public WebAccessSession WASession
        {
            get
            {
                return WebAccessSession.GetSessionObject();
            }
        }

        public string RepositoryName
        {
            get
            {
                // A name stored in ViewState wins. If there is none, the session's logged-in
                // repository is used, but only if it is still logged in. If that lookup throws or
                // fails, the default repository is used.
                if (this.ViewState["RepositoryName"] != null)
                {
                    return (String)this.ViewState["RepositoryName"];
                }
                else
                {
                    try
                    {
                        string repoName = WASession.ConnectionManager.GetLoggedInRepositoryName();
                        if (!String.IsNullOrEmpty(repoName)
                            && ConnectionManager.IsLoggedIn(repoName, this.Session, false))
                        {
                            return repoName;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    return getDefaultRepository();
                }
            }
            set
            {
                // Clearing the cached database and entry makes them load again from the new
                // repository on next access.
                this.ViewState["RepositoryName"] = value;
                m_db = null;
                m_entry = null;
            }
        }

        protected LFDatabase CurrentDatabase
        {
            get
            {
                if (m_db == null)
                {
                    ConnectionManager cm = this.WASession.ConnectionManager;
                    m_db = cm.GetRepositoryByName(this.RepositoryName);
                }
                return m_db;
            }
        }

        /// <summary>
        /// Returns the first repository that is logged in, or null if none is. It does nothing if
        /// m_db is already cached, even when that cache came from CurrentDatabase.
        /// </summary>
        protected LFDatabase FirstLoggedInRepo
        {
            get
            {
                if (m_db == null)
                {
                    ConnectionManager cm = this.WASession.ConnectionManager;
                    ICollection<LFDatabase> repos = cm.GetRepositories();
                    foreach (LFDatabase repo in repos)
                    {
                        if (ConnectionManager.IsLoggedIn(repo))
                        {
                            m_db = repo;
                            break;
                        }
                    }
                }
                return m_db;
            }
        }

        public string ProfileName
        {
            get
            {
                if (this.ViewState["ProfileName"] != null)
                {
                    return (String)this.ViewState["ProfileName"];
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["ProfileName"] = value;
            }
        }

        protected ILFEntry CurrentEntry
        {
            get
            {
                if (m_entry == null)
                {
                    // For a shortcut, the target is also loaded into m_linkedentry.
                    // CurrentReferencedEntry and the folder and document properties read it from
                    // there.
                    m_entry = (ILFEntry)CurrentDatabase.GetEntryByID(this.EntryId);
                    if (m_entry.EntryType == Entry_Type.ENTRY_TYPE_SHORTCUT)
                    {
                         m_linkedentry = (ILFEntry)((LFShortcut) m_entry).EntryReferenced;
                    }
                }
                return m_entry;
            }
        }

        protected ILFEntry CurrentReferencedEntry
        {
            get
            {
                // Reading CurrentEntry first makes sure the entry and any shortcut target are
                // loaded. Without a target, the entry itself is returned.
                if (this.CurrentEntry != null && m_linkedentry != null)
                {
                    return m_linkedentry;
                }
                else
                {
                    return m_entry;
                }
            }
        }

        protected LFFolder CurrentFolder
        {
            get
            {
                ILFEntry currentReferencedEntry = this.CurrentReferencedEntry;
                // Returns null for a missing entry or for any entry type other than folder.
                // CurrentDocument follows the same rule for documents.
                if (currentReferencedEntry != null && currentReferencedEntry.EntryType == LFSO91Lib.Entry_Type.ENTRY_TYPE_FOLDER)
                {
                    return (LFFolder)currentReferencedEntry;
                }
                return null;
            }
        }

        protected LFDocument CurrentDocument
        {
            get
            {
                ILFEntry currentReferencedEntry = this.CurrentReferencedEntry;
                if (currentReferencedEntry != null && currentReferencedEntry.EntryType == LFSO91Lib.Entry_Type.ENTRY_TYPE_DOCUMENT)
                {
                    return (LFDocument)currentReferencedEntry;
                }
                return null;
            }
        }
        
        protected int EntryId
        {
            get
            {
                // Unboxing an unset ViewState value throws, so EntryId must be set, for example by
                // ProcessQueryString, before it is read.
                return (int)ViewState["entryId"];
            }
            set
            {
                // The caches are cleared only when the id really changes. Setting the same id
                // again keeps the loaded entry.
                if (ViewState["entryId"] == null || (int)ViewState["entryId"] != value)
                {
                    m_entry = null;
                    m_linkedentry = null;
                    ViewState["entryId"] = value;
                }
            }
        }
    }
}
