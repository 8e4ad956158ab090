/*
 * Shows a rename form for one repository entry and applies the new name when the user submits it.
 * The first load takes the entry ID from the first posted selected entry, or failing that from the
 * id request value, and keeps it in ViewState so postbacks act on the same entry. Loading then
 * checks the connection and shows the entry's current name. It hides the form when the user lacks
 * RenameRight or the lookup fails. On success, Rename_Click writes the new name, clears the
 * session listing and redirects to the stored return address.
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
    public class RenameAction : WebAccessPage
    {
        private const LFSO91Lib.Access_Right RenameRight = (LFSO91Lib.Access_Right)16;

        protected string SelectedEntries;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Header MainHeader;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
        protected System.Web.UI.HtmlControls.HtmlGenericControl RenameSection;
        protected System.Web.UI.HtmlControls.HtmlGenericControl RenameTitle;
        protected System.Web.UI.HtmlControls.HtmlInputText NewName;
        protected System.Web.UI.WebControls.Button ChangeName;
        protected System.Web.UI.HtmlControls.HtmlAnchor ReturnLink;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Return to last page if user cancels.
            Uri RequestUrl = Request.Url;
            // Gives the last path segment plus the query, for example RenameAction.aspx?db=R&id=7;
            // the write-once setter keeps the first load's value.
            ReturnAddress = RequestUrl.Segments[RequestUrl.Segments.Length - 1] + RequestUrl.Query;
            ReturnLink.HRef = ReturnAddress;


            // ViewState["id"] marks that the entry has been resolved; on postback the ID comes
            // from there, so posted values cannot switch the entry.
            if (ViewState["id"] == null) //Retrieves the entry only one time.
            {
                string[] selectedEntries = Request.Form.GetValues("SelectedEntries");

                if (selectedEntries != null)
                {
                    // These parses run outside the try block, so a missing or non-numeric id
                    // throws out of OnLoad instead of reaching the error message.
                    EntryID = int.Parse(selectedEntries[0]);
                }
                else
                {
                    EntryID = int.Parse(Request["id"]);
                }
                ViewState["id"] = EntryID;
            }
            else
            {
                // EntryID is already stored by now, so its write-once setter ignores this
                // assignment.
                EntryID = int.Parse(ViewState["id"].ToString());
            }
            
                
            // The setter ignores null, so the name stored earlier is kept when db is absent.
            RepositoryName = Request["db"];

            if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                return;

            ErrorMessage.Visible = false;
            try
            {
                WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();

                LFSO91Lib.LFDatabase db = webAccessSession.ConnectionManager.GetRepositoryByName(RepositoryName);

                LFSO91Lib.ILFEntry entry = (LFSO91Lib.ILFEntry)(db as LFSO91Lib.ILFDatabase).GetEntryByID(EntryID);
                RenameTitle.InnerText = string.Format(Resources.StringTable.GetString("RENAME_FORMATTER2"), entry.Name);
                ChangeName.Text = Resources.StringTable.GetString("RENAME");
                // With insufficient rights the title still names the entry, but the rename section
                // is hidden.
                if (!CanRename(entry))
                {
                    ErrorMessage.InnerText = string.Format(Resources.StringTable.GetString("ACTION_INSUFFICIENT_RIGHTS_ERROR"));
                    ErrorMessage.Visible = true;
                    RenameSection.Visible = false;
                }

            }
            catch (Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
                RenameSection.Visible = false;
            }
        }

        /// <summary>
        /// Reads the entry's effective rights and tests RenameRight. Any exception while doing so
        /// counts as no right, so a failed check hides the form instead of showing the exception.
        /// </summary>
        protected bool CanRename(LFSO91Lib.ILFEntry entry)
        {
            try
            {
                LFSO91Lib.LFEffectiveRights effRights = entry.EffectiveRights;
                return (effRights as LFSO91Lib.ILFEffectiveRights).get_HasRight(RenameRight);
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        protected void Rename_Click(object sender, EventArgs e)
        {
            WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();
            bool hasError = false;
            // Only an exactly empty value is rejected here; any other name goes to the repository,
            // whose exception is caught below.
            if (NewName.Value == "")
            {
                ErrorMessage.InnerText = Resources.StringTable.GetString("ENTRY_NAME_CANNOT_BE_EMPTY");
                ErrorMessage.Visible = true;
                hasError = true;
            }
            else
            {
                try
                {
                    LFSO91Lib.LFDatabase db = webAccessSession.ConnectionManager.GetRepositoryByName(RepositoryName);

                    LFSO91Lib.ILFEntry entry = (LFSO91Lib.ILFEntry)(db as LFSO91Lib.ILFDatabase).GetEntryByID(EntryID);
                    entry.Name = NewName.Value;
                    // Update sends the change; an exception from setting Name or from Update is
                    // shown and stops the redirect.
                    entry.Update();
                }
                catch (Exception ex)
                {
                    hasError = true;
                    ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                    ErrorMessage.Visible = true;
                }
            }

            // The listing is cleared and the page redirects only after a successful rename.
            if (!hasError)
            {
                webAccessSession.ClearListing();
                Response.Redirect(ReturnAddress);
            }
        }

        /// <summary>
        /// Gets the name of the repository.
        /// </summary>
        /// <value>The name of the repository.</value>
        public string RepositoryName
        {
            get
            {
                // A stored name wins; otherwise the logged-in repository is used if it is
                // non-empty and still logged in, and the default if not. The result is cached for
                // later requests.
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
        /// Gets the id of the selected entry.
        /// </summary>
        /// <value>The id of the selected entry.</value>
        public int EntryID
        {
            get
            {
                // Unboxes the stored value, so it must be set before it is read.
                return (int)ViewState["EntryID"];
            }
            set
            {
               // Write-once: assignments are ignored while an ID is stored.
               if(ViewState["EntryID"] == null)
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
                if(ViewState["ReturnAddress"] == null)
                {
                    ViewState["ReturnAddress"] = value;
                }
            }
        }

    }
}
