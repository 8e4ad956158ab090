/*
 * Moves the selected documents and folders to another storage volume. On the first GET, OnLoad
 * takes the entry IDs from a posted "SelectedEntries" list, or from the "id" query value. It keeps
 * them in ViewState together with the repository name and return address. It lists the user's
 * physical writable volumes and describes what is selected. The Migrate postback then reassigns
 * each entry to the chosen volume and redirects back, or shows the error and stays on the page.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Light
{
    public class MigrationAction : WebAccessPage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected WebAccess.Light.Header MainHeader;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;

        protected System.Web.UI.HtmlControls.HtmlGenericControl SectionMigrate;
        protected System.Web.UI.HtmlControls.HtmlGenericControl MigrateTitle;
        protected System.Web.UI.HtmlControls.HtmlGenericControl MigrateItems;

        protected System.Web.UI.WebControls.DropDownList VolumeList;
        protected System.Web.UI.WebControls.Button Migrate;
        protected System.Web.UI.HtmlControls.HtmlAnchor ReturnLink;

        /// <summary>
        /// OnLoad
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
            // Set the return address to our current address
            Uri requestUri = Request.Url;
            this.ReturnAddress = requestUri.Segments[requestUri.Segments.Length - 1] + requestUri.Query;
            this.ReturnLink.HRef = this.ReturnAddress;

                // Several entries arrive as repeated "SelectedEntries" form values. When there are
                // none, the list falls back to the single "id" query value.
                this.Entries = Request.Form.GetValues("SelectedEntries");
                if (this.Entries == null)
                {
                    // If "id" is also missing, the array holds a single null. int.Parse below then
                    // throws, so the error is shown and the form is hidden.
                    this.Entries = new string[] { Request["id"] };
                }
                this.RepositoryName = Request["db"];

                if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, this.RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                {
                    return;
                }

            this.Migrate.Text = StringTable.GetString("MIGRATE");
                this.ErrorMessage.Visible = false;

                try
                {
                    WebAccessSession ws = WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase lfdb = ws.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                // Only volumes that are not logical volumes, and on which the user has both the
                // create and read rights, are offered as migration targets.
                foreach (LFSO91Lib.LFVolume lfVolume in lfdb.GetWritableVolumes())
                {
                    // Skip Logical Volumes
                    if (lfVolume.SourceLogicalVolume == null)
                    {
                        LFSO91Lib.LFEffectiveRights rights = lfVolume.EffectiveRights;
                        if (rights.get_HasRight(LFSO91Lib.Access_Right.ACCESS_CREATE) && rights.get_HasRight(LFSO91Lib.Access_Right.ACCESS_READ))
                        {
                            if (this.VolumeList.Items.Count == 0)
                            {
                                this.VolumeList.Items.Add(new ListItem(lfVolume.Name, lfVolume.ID.ToString(), true));
                            }
                            else
                            {
                                this.VolumeList.Items.Add(new ListItem(lfVolume.Name, lfVolume.ID.ToString()));
                            }
                        }
                    }
                }

                // For more than one entry only the count is shown, for example "3". A single entry
                // is looked up so that its name can be shown.
                if (this.Entries.Length > 1)
                {
                    this.MigrateItems.InnerText = string.Format(StringTable.GetString("X_ENTRIES_SELECTED_FOR_MIGRATION_FORMATTER"), this.Entries.Length.ToString());
                }
                else
                {
                    LFSO91Lib.ILFEntry lfEntry = (LFSO91Lib.ILFEntry)lfdb.GetEntryByID(int.Parse(this.Entries[0]));
                    this.MigrateItems.InnerText = string.Format(StringTable.GetString("ENTRY_X_SELECTED_FOR_MIGRATION_FORMATTER"), lfEntry.Name);
                }
            }
                catch (Exception error)
                {
                    // An error occured while loading migration action, display to user
                    this.ErrorMessage.InnerText = ErrorHandler.Standardize(error).Message;
                    this.ErrorMessage.Visible = true;
                    this.SectionMigrate.Visible = false;
                }
            }
        }

        /// <summary>
        /// Handles the migration
        /// </summary>
        protected void Migrate_Click(Object sender, EventArgs e)
        {
            WebAccessSession ws = WebAccessSession.GetSessionObject();
            bool failed = false;

            try
            {
                LFSO91Lib.LFDatabase lfdb = ws.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                // The volume is resolved once and reused for every entry in the loop.
                LFSO91Lib.LFVolume lfvol = lfdb.GetVolumeByID(int.Parse(this.VolumeList.SelectedValue));
                foreach (string curIDString in this.Entries)
                {
                    LFSO91Lib.ILFEntry curEntry = (LFSO91Lib.ILFEntry)lfdb.GetEntryByID(int.Parse(curIDString));
                    // A shortcut is replaced by the entry it references, so the target is migrated
                    // and not the shortcut.
                    if (curEntry.IsShortcut)
                    {
                        curEntry = (LFSO91Lib.ILFEntry)((LFSO91Lib.LFShortcut)curEntry).EntryReferenced;
                    }
                    // A document is moved by assigning its Volume and saving it. A folder is moved
                    // through Migrate. Other entry types are skipped.
                    if (curEntry.EntryType == LFSO91Lib.Entry_Type.ENTRY_TYPE_DOCUMENT)
                    {
                        LFSO91Lib.LFDocument curDoc = (LFSO91Lib.LFDocument)curEntry;
                        curDoc.Volume = lfvol;
                        curDoc.Update();
                    }
                    else if (curEntry.EntryType == LFSO91Lib.Entry_Type.ENTRY_TYPE_FOLDER)
                    {
                        LFSO91Lib.LFFolder curFolder = (LFSO91Lib.LFFolder)curEntry;
                        curFolder.Migrate(lfvol);
                        curFolder.Update();
                    }
                }
            }
            catch (Exception error)
            {
                // The first error ends the loop, so entries after the failing one are not
                // processed.
                failed = true;
                // display the exception.
                this.ErrorMessage.InnerText = ErrorHandler.Standardize(error).Message;
                this.ErrorMessage.Visible = true;
            }

            // Only a run without errors clears the cached listing and redirects. Otherwise the
            // page re-renders with the message.
            if (!failed)
            {
                // Clear the cache so the user's actions show up
                ws.ClearListing();

                // Go back to where we initially were
                this.Response.Redirect(this.ReturnAddress);
            }
        }

        /// <summary>
        /// The name of the repository
        /// </summary>
        public string RepositoryName
        {
            get
            {
                // The first read resolves the name and caches it in ViewState: the logged-in
                // repository if the session is still logged into it, otherwise the default
                // repository.
                if (this.ViewState["RepositoryName"] != null)
                {
                    return (string)this.ViewState["RepositoryName"];
                }

                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);

                // look for the loggedin repo first
                string loggedInRepo = cm.GetLoggedInRepositoryName();
                string repositoryName = null;

                // if user is not logged into any repo, revert to default one

                if (string.IsNullOrEmpty(loggedInRepo) || !ConnectionManager.IsLoggedIn(loggedInRepo, Session))
                {
                    repositoryName = cm.GetDefaultRepositoryName();

                }
                else
                {
                    repositoryName = loggedInRepo;
                }
            // set the selected repository
                this.ViewState["RepositoryName"] = repositoryName;

                return repositoryName;
            }
            set
            {
                // Null is ignored so that a request without "db" leads to the getter's fallback.
                if (null != value)
                {
                    this.ViewState["RepositoryName"] = value;
                }
            }
        }

        /// <summary>
        /// The entries to migrate
        /// </summary>
        public string[] Entries
        {
            get
            {
                return (string[])this.ViewState["Entries"];
            }
            set
            {
                // Write-once: the entry IDs captured on the first GET stay in ViewState for the
                // Migrate postback, and later assignments are ignored.
                if (this.ViewState["Entries"] == null)
                {
                    this.ViewState["Entries"] = value;
                }
            }
        }

        /// <summary>
        /// The return address of the page where we start from. 
        /// 
        /// When we are complete we can return to this page
        /// </summary>
        public string ReturnAddress
        {
            get
            {
                return (string)this.ViewState["ReturnAddress"];
            }
            set
            {
                // Write-once like Entries, so the address recorded on the first GET is the one
                // used by the redirect.
                if (this.ViewState["ReturnAddress"] == null)
                {
                    this.ViewState["ReturnAddress"] = value;
                }
            }
        }
    }
}
