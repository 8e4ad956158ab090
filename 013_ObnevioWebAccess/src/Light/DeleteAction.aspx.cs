/*
 * Confirms and performs the deletion of one or more repository entries. OnLoad takes the IDs from
 * the posted SelectedEntries values, or from the id query value, in which case it marks the page
 * as opened in document mode. It lists each entry under one of three sections (locked, deletable,
 * or lacking delete rights) and keeps only the deletable IDs in view state. Delete_Click deletes
 * those IDs and redirects either to the return address or, in document mode, to the listing of the
 * deleted entry's parent folder. The selection, repository name and return address persist in view
 * state between the two requests.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;
using Obnevio.WebAccess.Controls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Light
{
    public class DeleteAction : WebAccessPage
    {
        protected string SelectedEntries;
        protected HtmlForm form1;
        protected Header MainHeader;
        protected HtmlGenericControl ErrorMessage;
        protected HtmlGenericControl DeleteSection;
        protected HtmlGenericControl DeleteTitle;
        protected HtmlGenericControl SectionHasRights;
        protected HtmlGenericControl ListedItemsToDelete;
        protected HtmlGenericControl SectionNoRights;
        protected HtmlGenericControl ListedItemsNotDelete;
        protected HtmlGenericControl SectionLocked;
        protected HtmlGenericControl ListedItemsLocked;
        protected Button DeleteItems;
        protected HtmlAnchor ReturnLink;

        #region Properties

        /// <summary>
        /// Reads view state first, then falls back to the logged-in repository if it is still
        /// logged in, else to the default. Null assignments are ignored.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if (this.ViewState["RepositoryName"] != null)
                {
                    return (string)this.ViewState["RepositoryName"];
                }

                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                string loggedInRepository = cm.GetLoggedInRepositoryName();
                if (string.IsNullOrEmpty(loggedInRepository) || !ConnectionManager.IsLoggedIn(loggedInRepository, Session))
                {
                    loggedInRepository = cm.GetDefaultRepositoryName();
                }

                ViewState["RepositoryName"] = loggedInRepository;

                return loggedInRepository;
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
        /// Holds only the IDs that passed the lock and rights checks on the latest load.
        /// Delete_Click iterates this list, not Entries.
        /// </summary>
        public List<string> EntriesCanDelete
        {
            get
            {
                return (List<string>)this.ViewState["EntriesCanDelete"];
            }
            set
            {                
                this.ViewState["EntriesCanDelete"] = value;
            }
        }
        
        /// <summary>
        /// Stored only while nothing is stored yet, so on postback the IDs from the first load are
        /// kept whatever the form sends.
        /// </summary>
        public string[] Entries
        {
            get
            {
                return (string[])this.ViewState["Entries"];
            }
            set
            {
                if (this.ViewState["Entries"] == null)
                {
                    this.ViewState["Entries"] = value;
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

        /// <summary>
        /// False until set. True means the page was reached with a single id rather than a posted
        /// selection.
        /// </summary>
        public bool OpenedInDocMode
        {
            get
            {
                if (this.ViewState["OpenedInDocMode"] != null)
                {
                    return (bool)this.ViewState["OpenedInDocMode"];
                }
                else
                {
                    return false;
                }
            }
            set
            {
                this.ViewState["OpenedInDocMode"] = value;
            }
        }
        
        #endregion
        #region HTTP Handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Uri relUrl = Request.Url;

            // Holds the last URL segment plus the query string, for example
            // DeleteAction.aspx?db=R&id=7. It is stored only on the first load.
            ReturnAddress = relUrl.Segments[relUrl.Segments.Length - 1] + relUrl.Query;
            ReturnLink.HRef = ReturnAddress;

            Entries = Request.Form.GetValues("SelectedEntries");
            // Without a posted selection the id query value is used. If Entries already holds IDs
            // from view state, this branch is skipped and OpenedInDocMode keeps its earlier value.
            if (Entries == null)
            {
                Entries = new string[]{Request["id"]};
                OpenedInDocMode = true;
            }
            RepositoryName = Request["db"];
            // Check if connected
            if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
            {
                return;
            }
            ErrorMessage.Visible = false;
            try
            {
                WebAccessSession web = WebAccessSession.GetSessionObject();
                LFDatabase rep = web.ConnectionManager.GetRepositoryByName(RepositoryName);
                List<string> candelete = new List<string>();
                List<string> cannotdelete = new List<string>();
                List<string> locked = new List<string>();
                // The listing is rebuilt on every load, including the postback that runs
                // Delete_Click, so EntriesCanDelete reflects the rights at that moment.
                foreach (string entry in Entries)
                {
                    HtmlGenericControl label = new HtmlGenericControl("div");
                    // Requests only the display name, type and rights columns for one entry; row 1
                    // of the result is read back for each of them.
                    LFSingleListingParams param = new LFSingleListingParamsClass();
                    param.AddStandardColumn(Column_Type.Entry_ListingStdColDisplayName);
                    param.AddStandardColumn(Column_Type.Entry_ListingStdColType);
                    param.AddStandardColumn(Column_Type.Entry_ListingStdColRights);
                    LFSingleEntryListing listingrow = (LFSingleEntryListing)rep.GetSingleEntryListingByID(int.Parse(entry), param);
                    string isLockedMsg = listingrow.get_DatumByColTypeAsString(1, Column_Type.Entry_ListingStdColType);
                    label.InnerText = listingrow.get_DatumByColTypeAsString(1, Column_Type.Entry_ListingStdColDisplayName);
                    LFEffectiveRights perm = (LFEffectiveRights)listingrow.get_DatumByColType(1, Column_Type.Entry_ListingStdColRights);
                    // A non-empty string from the type column puts the entry in the locked group
                    // before any rights check. Only entries outside that group that hold the
                    // delete right become deletable.
                    if (isLockedMsg != "")
                    {
                        locked.Add(entry);
                        ListedItemsLocked.Controls.Add(label);
                    }
                    else if (perm.get_HasRight(Access_Right.Entry_Delete))
                    {
                        candelete.Add(entry);
                        ListedItemsToDelete.Controls.Add(label);
                    }
                    else
                    {
                        cannotdelete.Add(entry);
                        ListedItemsNotDelete.Controls.Add(label);
                    }       
                }
                EntriesCanDelete = candelete;
                // The Delete button is enabled only when at least one entry is deletable, and each
                // section is shown only when it has members.
                SectionHasRights.Visible = DeleteItems.Enabled = candelete.Count > 0;
                SectionLocked.Visible = locked.Count > 0;
                SectionNoRights.Visible = cannotdelete.Count > 0;
                DeleteItems.Text = StringTable.GetString("DELETE");
            }
            catch (Exception err)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(err).Message;
                ErrorMessage.Visible = true;
                // Any failure hides the delete section and shows the standardized message.
                DeleteSection.Visible = false;
            } // Catch block for everything else
        }

        protected void Delete_Click(object sender, EventArgs e)
        {
            WebAccessSession web = WebAccessSession.GetSessionObject();
            bool success = false;
            // Set only in document mode, from each entry before it is deleted, so after the loop
            // it holds the parent of the last entry processed.
            LFSO91Lib.ILFFolder parentFolder = null;
            try
            {
                LFDatabase rep = web.ConnectionManager.GetRepositoryByName(RepositoryName);
                foreach (string entryID in EntriesCanDelete)
                {
                    ILFEntry entry = (ILFEntry)rep.GetEntryByID(int.Parse(entryID));
                    if (OpenedInDocMode)
                    {
                        parentFolder = entry.ParentFolder;
                    }

                    // Deletion stops at the first failure; entries deleted before it stay deleted.
                    entry.Delete();
                }
            }
            catch (Exception error)
            {
                // Setting this flag in the catch skips the cache flush and the redirect below, so
                // the error message stays on the page.
                success = true;
                ErrorMessage.InnerText = ErrorHandler.Standardize(error).Message;
                ErrorMessage.Visible = true;
            } // Catch block for everything else

            if (!success)
            {
                // flush the listing cache.
                web.ClearListing();
                // Outside document mode the user returns to the address captured on load. In
                // document mode the user goes to the parent folder's listing, or to the root
                // folder when no parent was recorded.
                if (!OpenedInDocMode)
                {
                    Response.Redirect(ReturnAddress);
                }
                else
                {
                    Response.Redirect(string.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, (parentFolder != null ? parentFolder.ID : (int)SpecialEntryNumber.RootFolder)));
                }
            }
        }
        #endregion
    }
}
