/*
 * Shows whether a repository document is checked out and displays either the check-in or the
 * check-out section for it. OnLoad records the return address and the first selected entry ID in
 * ViewState and confirms that the session is connected. It then resolves a shortcut to the
 * document it references and chooses the section from that document's lock state. Errors while
 * loading the entry appear in the error area.
 */
using System;
using System.Text;
using System.Web.UI;

using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

using LFSO91Lib; // server COM objects

namespace Obnevio.WebAccess.Light
{
    public partial class CheckInOutAction : WebAccessPage 
    {
        protected void CheckOut_Click(object sender, System.EventArgs e)
        {

        }

        protected void CheckIn_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// There is no IsPostBack check, so this runs on postbacks too. The set-once ReturnAddress
        /// and EntryID setters keep the values from the first request.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Uri uriResult = Request.Url;
            // Keeps only the last path segment plus the query, e.g.
            // ".../CheckInOutAction.aspx?db=Main" becomes "CheckInOutAction.aspx?db=Main".
            this.ReturnAddress = uriResult.Segments[uriResult.Segments.Length - 1] + uriResult.Query;
            this.ReturnLink.HRef = this.ReturnAddress;

            string[] entriesSelected = Request.Form.GetValues("SelectedEntries");

            if (entriesSelected != null)
            {
                // Only the first selected ID is kept. When nothing was posted, EntryID stays unset
                // and the read in the try below throws into the catch.
                this.EntryID = Int32.Parse(entriesSelected[0]);
            }

            this.RepositoryName = Request["db"];
            if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
            {
                return;
            }
            this.ErrorMessage.Visible = false;

            try
            {
                WebAccessSession webSession = WebAccessSession.GetSessionObject();

                LFDatabase repository = webSession.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                ILFEntry entry = (ILFEntry)repository.GetEntryByID(this.EntryID);

                // The entry itself is cast only when it is not a shortcut.
                LFDocument document = entry.EntryType == LFEntryType.leShortcut ? null : (LFDocument)entry; 
                // For a shortcut, the referenced entry is cast instead, so the lock data comes
                // from the target. Either cast throws for an entry that is not a document, and the
                // catch reports it.
                if (entry.EntryType == LFEntryType.leShortcut)
                {
                    document = (LFDocument)((LFShortcut)entry).EntryReferenced;
                }
                ILFPLockData plockData = document.PLockData;

                // The lock state picks the section: a locked document offers check-in and an
                // unlocked one offers check-out. The title's format string receives the document's
                // display name.
                if (plockData.IsLocked)
                {
                    //CHECKED OUT
                    this.CheckInOutTitle.InnerText = String.Format(StringTable.GetString("CHECK_IN_DOCUMENT_FORMATTER"), document.DisplayName);
                    this.CheckOutSection.Visible = false;
                    this.CheckInSection.Visible = true;

                }
                else
                {
                    //NOT CHECKED OUT
                    this.CheckInOutTitle.InnerText = String.Format(StringTable.GetString("CHECK_OUT_DOCUMENT_FORMATTER"), document.DisplayName);
                    this.CheckOutSection.Visible = true;
                    this.CheckInSection.Visible = false;
                }
            }
            catch (Exception ex)
            {
                this.ErrorMessage.InnerText = Common.Util.ErrorHandler.Standardize(ex).Message;
                this.ErrorMessage.Visible = true;
            }
        }


        /// <summary>
        /// Falls back to the logged-in repository, or to the default one when that name is empty or
        /// not logged in, and caches the result. The setter ignores null, so a missing db parameter
        /// keeps the cached value.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if (this.ViewState["RepositoryName"] != null)
                    return (string)this.ViewState["RepositoryName"];
                else
                {
                    ConnectionManager conMgr = ConnectionManager.GetConnectionManager(Session);
                    string repoName = conMgr.GetLoggedInRepositoryName();
                    if (String.IsNullOrEmpty(repoName) || !ConnectionManager.IsLoggedIn(repoName, Session))
                        repoName = conMgr.GetDefaultRepositoryName();

                    this.ViewState["RepositoryName"] = repoName;
                    return repoName;
                }
            }
            set
            {
                if (value != null)
                {
                    this.ViewState["RepositoryName"] = value;
                }
            }
        }

        /// <summary>
        /// Set-once across postbacks. Reading it before any value is set throws, because a null
        /// ViewState item cannot be unboxed to int.
        /// </summary>
        public int EntryID
        {
            get
            {
                return (int)this.ViewState["EntryID"];
            }
            set
            {
                if (this.ViewState["EntryID"] == null)
                {
                    this.ViewState["EntryID"] = value;
                }
            }
        }

        public string ReturnAddress
        {
            get
            {
                return (string)this.ViewState["ReturnAddress"];
            }
            set
            {
                if (this.ViewState["ReturnAddress"] == null)
                {
                    this.ViewState["ReturnAddress"] = value;
                }
            }
        }

    }
}
