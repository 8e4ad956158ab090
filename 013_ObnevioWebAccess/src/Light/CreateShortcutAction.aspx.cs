/*
 * Creates shortcuts in a chosen folder to one or more repository entries, then shows where each
 * new shortcut was placed. OnLoad takes the entry IDs from the posted SelectedEntries values or
 * from the single id query value, keeps them in view state with the repository name and return
 * address, and points the location selector at the first entry's path. Create_Click reads those
 * stored IDs on postback, resolves the selected destination to a folder and creates one shortcut
 * per entry. It calls CreateBreadCrumb for each shortcut to append a linked path to LocationSpan.
 * Errors in either step are standardized and shown in ErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime.InteropServices;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Controls;
using LFSO91Lib;
using Obnevio.WebAccess.Resources;
using System.Web.UI.HtmlControls;
using Web.Util;

namespace Obnevio.WebAccess.Light
{
    public class CreateShortcutAction : WebAccessPage
    {
        protected HtmlForm form1;
        protected Header MainHeader;
        protected HtmlGenericControl ErrorMessage;
        protected HtmlGenericControl CreateShortcutSection;
        protected HtmlGenericControl CreateShortcutTitle;
        protected EntrySelector LocationSelector;
        protected Button CreateShortcut;
        protected HtmlGenericControl DisplayResults;
        protected HtmlGenericControl LocationSpan;
        protected HtmlAnchor ReturnLink;

        #region Properties

        /// <summary>
        /// Resolved once and cached in view state. A stored value wins; otherwise the logged-in
        /// repository is used when it is set and still logged in, else the connection manager's
        /// default. The setter ignores null, so a request without a db parameter keeps the cached
        /// or fallback value.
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
        /// IDs of the entries to link, kept in view state across the postback. The setter writes
        /// only while nothing is stored yet, so the first assignment sticks.
        /// </summary>
        public int[] EntryIDs
        {
            get
            {
                return (int[])this.ViewState["EntryIDs"];
            }
            set 
            {
                if (this.ViewState["EntryIDs"] == null)
                {
                    this.ViewState["EntryIDs"] = value;
                }
            }
        }

        /// <summary>
        /// Holds the last URL segment plus the query string. For example, a request for
        /// .../Light/CreateShortcutAction.aspx?db=R&amp;id=5 gives
        /// CreateShortcutAction.aspx?db=R&amp;id=5. Like EntryIDs, only the first assignment is
        /// stored.
        /// </summary>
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

        #endregion

        #region HTTP Handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Uri relUrl = Request.Url;

            ReturnAddress = relUrl.Segments[relUrl.Segments.Length - 1] + relUrl.Query;
            ReturnLink.HRef = ReturnAddress;

            string[] entryIDs = Request.Form.GetValues("SelectedEntries");
            // IDs are built only while none are stored, so a postback keeps the IDs from the first
            // load. Posted selections take precedence over the id query value.
            if (EntryIDs == null)
            {
                if (entryIDs != null)
                {
                    // Create shortcut to multiple entries.
                    EntryIDs = new int[entryIDs.Length];
                    for (int i = 0; i < entryIDs.Length; i++)
                    {
                        // The getter returns the array held in view state, so writing its elements
                        // fills the stored array. A non-numeric value makes int.Parse throw here,
                        // outside the try block.
                        EntryIDs[i] = int.Parse(entryIDs[i]);
                    }
                }
                else
                {
                    EntryIDs = new int[1];
                    // Without posted selections the id query value is required; if it is missing
                    // or non-numeric, int.Parse throws.
                    EntryIDs[0] = int.Parse(Request["id"]);
                }
            }
            RepositoryName = Request["db"];

            CreateShortcut.Text = StringTable.GetString("CREATE_SHORTCUT");

            // Check if connected
            if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
            {
                // When CheckConnected returns false, the rest of the load is skipped and the title
                // and selector are left unset.
                return;
            }
            ErrorMessage.Visible = false;
            try
            {
                WebAccessSession web = WebAccessSession.GetSessionObject();
                LFDatabase rep = web.ConnectionManager.GetRepositoryByName(RepositoryName);
                // The first entry supplies the selector's starting path and, when only one entry
                // is selected, the name shown in the title.
                ILFEntry first = (ILFEntry)rep.GetEntryByID(EntryIDs[0]);
                LocationSelector.CurrentPath = first.FullPath;
                LocationSelector.Database = rep;

                CreateShortcutTitle.InnerText = EntryIDs.Length > 1 ? 
                    string.Format(StringTable.GetString("CREATE_SC_FOR_X_ENTRIES_FORMATTER"), EntryIDs.Length) :
                    string.Format(StringTable.GetString("CREATE_SHORTCUT_FOR"), first.Name);
            }
            catch (Exception err)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(err).Message;
                ErrorMessage.Visible = true;
                // Any failure while loading hides the create section and shows the standardized
                // message instead.
                CreateShortcutSection.Visible = false;
            } // Catch block for everything else
        }

        protected void Create_Click(object sender, EventArgs e)
        {
            WebAccessSession web = WebAccessSession.GetSessionObject();
            try
            {
                LFDatabase rep = web.ConnectionManager.GetRepositoryByName(RepositoryName);
                // A null selection and a destination that is not a folder raise the same
                // NOT_A_FOLDER message, which the catch below shows in ErrorMessage.
                ILFEntry destination = LocationSelector.SelectedEntry;
                if (destination == null)
                {
                    throw new Exception(StringTable.GetString("NOT_A_FOLDER"));
                }
                
                // A shortcut chosen as the destination is replaced by the entry it references. A
                // shortcut to a folder is therefore accepted, while a shortcut to anything else
                // still fails the folder check.
                if (destination.EntryType == Entry_Type.Entry_Shortcut)
                {
                    destination = (ILFEntry)((ILFShortcut)destination).EntryReferenced;
                }
                
                if (destination.EntryType != Entry_Type.Entry_Folder)
                {
                    throw new Exception(StringTable.GetString("NOT_A_FOLDER"));
                }

                // Shortcuts are created one at a time. If one fails, the loop stops, the ones
                // already created stay, and the catch block shows the error.
                for (int i = 0; i < EntryIDs.Length; i++)
                {
                    ILFEntry entry = (ILFEntry)rep.GetEntryByID(EntryIDs[i]);
                    LFShortcut shorcut = new LFShortcut();
                    // An entry that is itself a shortcut is copied under its own name. Any other
                    // entry gets a new shortcut named from the SHORTCUT_TO_X_FORMATTER string.
                    if (entry.IsShortcut)
                    {
                        shorcut.CreateCopyOf(entry, entry.Name, (LFFolder)destination, true);
                    }
                    else
                    {
                         shorcut.Create(string.Format(StringTable.GetString("SHORTCUT_TO_X_FORMATTER"), entry.Name), (LFFolder)destination, entry, true);
                    }
                    
                    // Each created shortcut appends one path line to LocationSpan.
                    CreateBreadCrumb((ILFEntry)shorcut);
                }
                // The results replace the form only after every entry succeeded.
                CreateShortcutSection.Visible = false;
                DisplayResults.Visible = true;
                
                // flush the listing cache.
                web.ClearListing();
            }
            catch (Exception error)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(error).Message;
                ErrorMessage.Visible = true;
                // On failure the form stays visible, so another destination can be chosen.
                CreateShortcutSection.Visible = true;
            } // Catch block for everything else
            finally
            {
                EntryIDs = null;
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Builds a linked path for one shortcut. It walks up from the shortcut's parent folder
        /// collecting ID and display-name pairs, then renders them top first, each as a
        /// FolderListing link followed by a backslash, and ends with the shortcut's name and a line
        /// break. For example, a shortcut S in folder B inside A renders as RepoName\A\B\S, with
        /// RepoName, A and B linked.
        /// </summary>
        public void CreateBreadCrumb(ILFEntry Shortcut)
        {
            List<Pair<int, string>> items = new List<Pair<int, string>>();
            try
            {
                ILFEntry parent;
                // Each folder is disposed after its parent has been read, which is why the parent
                // is held in a separate variable before the loop advances.
                for (ILFEntry p = (ILFEntry)Shortcut.ParentFolder; p != null; p = parent)
                {
                    // An entry with ID 1 is shown under the repository name instead of its own
                    // display name.
                    if (p.ID == 1)
                    {
                        items.Add(new Pair<int, string>(p.ID, RepositoryName));
                    }
                    else
                    {
                        items.Add(new Pair<int, string>(p.ID, p.DisplayName));
                    }
                    parent = (ILFEntry)p.ParentFolder;
                    p.Dispose();
                }
            }
            catch (COMException insufficientRightsException)
            {
                // When the walk reaches a folder the user may not read, the line starts with a
                // root link and \...\, followed by the folders already collected below that point.
                // Any other COM error is standardized and rethrown to the caller, where
                // Create_Click's catch shows it.
                if (ErrorHandler.ConvertToLfError(insufficientRightsException.ErrorCode) == (int)LfErrorEnum.LF_E_ACCESS_DENIED)
                {
                    HtmlAnchor anchor = new HtmlAnchor();
                    anchor.HRef = string.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, (int)SpecialEntryNumber.RootFolder);
                    anchor.InnerText = RepositoryName;
                    LocationSpan.Controls.Add(anchor);
                    LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode("\\...\\")));
                }
                else
                {
                    throw ErrorHandler.Standardize(insufficientRightsException);
                }
            }

            // Pairs were collected from the shortcut upward, so reversing them puts the topmost
            // folder first.
            items.Reverse();
            foreach (Pair<int, string> p in items)
            {
                HtmlAnchor anchor = new HtmlAnchor();
                anchor.HRef = string.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, p.First);
                anchor.InnerText = p.Second;
                LocationSpan.Controls.Add(anchor);
                LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode("\\")));
            }
            // The shortcut name is HTML-encoded because it is added as literal markup, whereas
            // anchor text goes through InnerText.
            LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode(Shortcut.Name)));
            LocationSpan.Controls.Add(new LiteralControl("<br />"));
        }
        #endregion
    }
}
