/*
 * Shows a confirmation page for deleting the electronic file attached to one repository document,
 * and deletes it when the user confirms. On load the page records a return link, takes the entry
 * ID from the first posted selected entry, checks the connection and looks the entry up. A
 * shortcut is resolved to the document it references, and that document's ID is the one stored.
 * The ID, repository name and return address are kept in ViewState, so the click handler on
 * postback works on the values the first load found.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Light
{
    public class RemoveEFile : WebAccessPage
    {
        private const int ShortcutEntryType = -1;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Header MainHeader;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
        protected System.Web.UI.HtmlControls.HtmlGenericControl DeleteElectSection;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ConfirmDelete;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ConfirmMessage;
        protected System.Web.UI.WebControls.Button Deleteitem;
        protected System.Web.UI.HtmlControls.HtmlAnchor ReturnLink;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Return to last page if user cancels.
            Uri RequestUrl = Request.Url;
            // Keeps the last path segment plus the query string as a relative link; a request to
            // /app/Light/RemoveEFile.aspx?db=R gives RemoveEFile.aspx?db=R. The setter writes only
            // while ViewState is empty, so the first load's value survives postbacks.
            ReturnAddress = RequestUrl.Segments[RequestUrl.Segments.Length - 1] + RequestUrl.Query;
            ReturnLink.HRef = ReturnAddress;

            string[] selectedEntries = Request.Form.GetValues("SelectedEntries");
            if (selectedEntries != null)
            {
                // Only the first selected entry is used, and the write-once setter ignores it when
                // an ID is already stored. If nothing was ever stored, reading EntryID below
                // unboxes null and throws, and the catch shows that as the error.
                EntryID = int.Parse(selectedEntries[0]);
            }
            // The setter ignores null, so a request without db keeps the stored name or lets the
            // getter fall back.
            RepositoryName = Request["db"];

            // When the check fails, nothing below runs and the page is not filled in.
            if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                return;

            ErrorMessage.Visible = false;
            try
            {
                WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();

                LFSO91Lib.LFDatabase db = webAccessSession.ConnectionManager.GetRepositoryByName(RepositoryName);

                LFSO91Lib.ILFEntry entry = (LFSO91Lib.ILFEntry)(db as LFSO91Lib.ILFDatabase).GetEntryByID(EntryID);

                // If entry is a shortcut, we must use ILFShortcut.EntryReferenced to get 
                // the referenced document before we can delete the electronic file.
                if ((int)entry.EntryType == ShortcutEntryType)
                {
                    // The referenced entry replaces the shortcut, so the name shown and the ID
                    // stored both belong to the document. The ID goes straight into ViewState
                    // because the EntryID setter would keep the shortcut's ID.
                    entry = (LFSO91Lib.ILFEntry)((LFSO91Lib.ILFShortcut)entry).EntryReferenced;
                    // store the id for when we get to delete
                    ViewState["EntryID"] = entry.ID;
                }

                ConfirmMessage.InnerText = string.Format(Resources.StringTable.GetString("DELETE_ASSOCIATED_ELECTRONIC_FILE_FORMATTER"), entry.Name);
                Deleteitem.Text = Resources.StringTable.GetString("DELETE");
            }
            catch (Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
                // On failure the delete section is hidden, leaving only the error.
                DeleteElectSection.Visible = false;
            }
        }

        /// <summary>
        /// Handles the Click event of the Deleteitem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Delete_Click(object sender, EventArgs e)
        {
            WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();
            bool hasError = false;
            try
            {
                LFSO91Lib.LFDatabase db = webAccessSession.ConnectionManager.GetRepositoryByName(RepositoryName);

                // This uses the ID stored on the first load, which has already been resolved from
                // a shortcut; if that entry is not an LFDocument, the cast throws and the error is
                // shown.
                LFSO91Lib.LFDocument doc = (LFSO91Lib.LFDocument)(db as LFSO91Lib.ILFDatabase).GetEntryByID(EntryID);
                LFSO91Lib.ILFElectFile elecFile = (doc as LFSO91Lib.ILFDocument).ElectFile;
                // An empty electronic file is left as it is, and the page still counts this as
                // success and redirects.
                if (!elecFile.IsEmpty)
                {
                    elecFile.Delete();
                }
            }
            catch (Exception ex)
            {
                hasError = true;
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }

            // The listing is cleared and the page redirects only when nothing failed; otherwise
            // the page stays on screen with the message.
            if (!hasError)
            {
                webAccessSession.ClearListing();
                Response.Redirect(ReturnAddress);
            }
        }

        /// <summary>
        /// Gets or sets the name of the repository.
        /// </summary>
        /// <value>The name of the repository.</value>
        public string RepositoryName
        {
            get
            {
                // The name is resolved once and cached: a stored name wins; otherwise the
                // logged-in repository is used if it is non-empty and still logged in, and the
                // default repository if not.
                if (ViewState["RepositoryName"] != null)
                {
                    return (string)ViewState["RepositoryName"];
                }
                else
                {
                    ConnectionManager connMan = ConnectionManager.GetConnectionManager(Session);
                    String res = connMan.GetLoggedInRepositoryName();
                    if (String.IsNullOrEmpty(res) || !ConnectionManager.IsLoggedIn(res, Session))
                        res = connMan.GetDefaultRepositoryName();
                    ViewState["RepositoryName"] = res;
                    return res;
                }
            }
            set
            {
                if (value != null)
                {
                    ViewState["RepositoryName"] = value;
                }
            }
        }

        /// <summary>
        /// Gets the ID of the document that efile is being deleted for.
        /// </summary>
        /// <value>The ID of the document that efile is being deleted for.</value>
        public int EntryID
        {
            get
            {
                // Unboxes the stored ID, so reading it before anything is stored throws.
                return (int)ViewState["EntryID"];
            }
            set
            {
                if (ViewState["EntryID"] == null)
                {
                    ViewState["EntryID"] = value;
                }
            }
        }

        /// <summary>
        /// Gets the url to return to.
        /// </summary>
        /// <value>The url to return to.</value>
        public string ReturnAddress
        {
            get
            {
                return (string)ViewState["ReturnAddress"];
            }
            set
            {
                if (ViewState["ReturnAddress"] == null)
                {
                    ViewState["ReturnAddress"] = value;
                }
            }
        }

    }
}
