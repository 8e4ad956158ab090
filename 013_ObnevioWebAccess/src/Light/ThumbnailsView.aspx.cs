/*
 * Serves a page that shows one repository document's pages as thumbnails, a window at a time, and
 * lets users with write access delete, move or copy the pages they tick. OnLoad checks the
 * connection and loads the document from a path or ID in the request, following a shortcut if
 * there is one. It then builds the folder breadcrumb and, on a first request, records the document
 * as recent and renders the thumbnails. Each button handler gets the page list from the session
 * object, acts on the checkbox values posted as "Pages", refreshes the count and re-renders
 * through PrepareThumbnails. Document identity, window start and page count persist across
 * postbacks in ViewState, while thumbnails-per-page is re-read from user settings on every load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Web.Util;
using LFSO91Lib;
using Obnevio.WebAccess.Common.UserSettings;
using System.Runtime.InteropServices;

namespace Obnevio.WebAccess.Light
{
    public partial class ThumbnailView : WebAccessPage
    {
        /// <summary>
        /// Folder ID treated as the top of the breadcrumb; that folder is labeled with the
        /// repository name instead of its own display name.
        /// </summary>
        protected int ROOT_ID = 1;
        protected string ViewMode = StringTable.GetString("THUMBNAILS");
        /// <summary>
        /// Fallback window size, kept when the user setting is missing or not an integer. It is a
        /// plain field, not ViewState, so OnLoad must set it again on every request.
        /// </summary>
        protected int m_thumbsPerPage = 4;

        /// <summary>
        /// Shows errors raised by the footer control in the same error box the page uses for its
        /// own failures.
        /// </summary>
        private void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            ErrorMessage.InnerText = args.Exception.Message;
            ErrorMessage.Visible = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Subscribed on every load because event handler wiring is not kept across postbacks.
            Footer.OnHasError += new Footer.OnErrorEventHandler(ChildControl_OnHasError);

            LFDocument document = null;

            // Both message areas start hidden; handlers that run later in the page lifecycle make
            // them visible when they have something to report.
            ErrorMessage.Visible = false;
            MessageDiv.Visible = false;
            JumpButton.Text = StringTable.GetString("JUMP");
            RemoveButton.Text = StringTable.GetString("REMOVE_PAGES");
            CopyCheck.Text = StringTable.GetString("MAKE_A_COPY");
            MoveButton.Text = StringTable.GetString("MOVE_PAGES");
            CopyCheck.InputAttributes["value"] = "1";

            try
            {
                RepositoryName = Request["db"];
                SearchHandle = Request["search"];

                // When the connection check fails, loading stops here and nothing below runs; the
                // login page URL and the profile from the query string are passed in.
                if (!WebAccess.Common.ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"])) return;

                string strScale = Request["s"];

                if (!String.IsNullOrEmpty(strScale))
                {
                    // int.Parse throws on non-numeric input, and the outer catch turns that into
                    // an error message.
                    Scale = int.Parse(strScale);
                }

                WebAccessSession waSession = WebAccessSession.GetSessionObject();
                LFDatabase db = waSession.ConnectionManager.GetRepositoryByName(RepositoryName);
                WebAccess.Common.UserSettings.UserSettings userSettings = waSession.ConnectionManager.GetUserSettings(db);
                int thumbsPerPage = 10;
                // TryParse writes 0 to thumbsPerPage on failure, so ThumbsPerPage is assigned only
                // on success and otherwise keeps the field default. The 10 above is always
                // overwritten by TryParse.
                if(int.TryParse(userSettings["[WEBACCESSLIGHT]ThumbsPerPage"], out thumbsPerPage))
                    ThumbsPerPage = thumbsPerPage;
                
                // A path in the request takes precedence over an id; with neither, the user is
                // sent to the main page.
                string path = Request["path"];
                string id;
                if (!String.IsNullOrEmpty(path))
                {
                    Path = path;
                }
                else
                {
                    id = Request["id"];
                    if (!String.IsNullOrEmpty(id))
                    {
                        int i = 0;
                        // A non-numeric id leaves EntryID at whatever ViewState holds, which is 0
                        // on a first request.
                        if (int.TryParse(id, out i))
                        {
                            EntryID = i;
                        }
                    }
                    else
                    {
                        Response.Redirect("Main.aspx");
                        return;
                    }
                }

                // "start" is the first page number of the thumbnail window, as written into the
                // Previous and Next links.
                string strPageNum = Request["start"];
                if (!String.IsNullOrEmpty(strPageNum))
                {
                    PageNum = int.Parse(strPageNum);
                }
                else
                {
                    PageNum = 1;
                }

                // The entry is reloaded on every request, postbacks included, so name, path and ID
                // are refreshed from the repository each time.
                if (!String.IsNullOrEmpty(Path) || EntryID != 0)
                {
                    ILFEntry lfentry;
                    if (!String.IsNullOrEmpty(Path))
                    {
                        lfentry = db.GetEntryByPath(Path);
                    }
                    else
                    {
                        lfentry = db.GetEntryByID(EntryID);
                    }

                    //see if entry is a shortcut - if so reset the entry to the one that the shortcut is pointing to
                    if (lfentry.EntryType == EntryType.ShortCut)
                    {
                        // The shortcut object is released once its target is obtained; the target
                        // then goes through the same document check.
                        ILFEntry temp = (ILFEntry)((LFShortcut)lfentry).EntryReferenced;
                        lfentry.Dispose();
                        lfentry = temp;
                    }

                    // Any other entry type, such as a folder, is disposed and reported through the
                    // outer catch.
                    if (lfentry.EntryType == EntryType.Document)
                    {
                        document = (LFDocument)lfentry;
                    }
                    else
                    {
                        lfentry.Dispose();
                        throw new Exception(StringTable.GetString("NOT_A_DOCUMENT"));
                    }
                    DocumentName = document.DisplayName;
                    // This repository-prefixed path is what RecordRecentEntry receives below.
                    Path = RepositoryName + document.FullPath;
                    EntryID = document.ID;
                }

                // Folders from the document's parent upward, each stored as ID and display text.
                List<Pair<int, string>> folderList = new List<Pair<int, string>>();
                ILFEntry prevFolder, parentFolder;

                try
                {
                    // Each folder's parent is read before that folder is disposed, so one folder
                    // object is held per step; the walk ends when ParentFolder returns null.
                    for (prevFolder = document.ParentFolder; prevFolder != null; prevFolder = parentFolder) {
                        if (prevFolder.ID == ROOT_ID) {
                            folderList.Add(new Pair<int, string>(prevFolder.ID, RepositoryName));
                        }
                        else {
                            folderList.Add(new Pair<int, string>(prevFolder.ID, prevFolder.DisplayName));
                        }

                        parentFolder = prevFolder.ParentFolder;
                        prevFolder.Dispose();
                    }
                }
                catch (COMException ex)
                {
                    // A folder that is missing mid-walk stops the walk. A root link and an
                    // ellipsis segment are emitted first, and the folders already collected follow
                    // them, giving a partial path.
                    if (ErrorHandler.ConvertToLfError(ex.ErrorCode) == LFError.VLD_E_LF_FILE_FOLDER_NOT_FOUND)
                    {
                        //current folder no longer exists, stop when we fail and display a partial path
                        HtmlAnchor ha = new HtmlAnchor();
                        ha.HRef = String.Format("FolderListing.aspx?db={0}&id={1}", HttpUtility.UrlEncode(RepositoryName), ROOT_ID);
                        ha.InnerText = RepositoryName;

                        LocationSpan.Controls.Add(ha);
                        LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode("\\...\\")));
                    }
                    else
                    {
                        // Other COM errors are standardized and rethrown to the outer catch.
                        throw ErrorHandler.Standardize(ex);
                    }
                }

                // Folders were collected innermost first, so reversing gives root-first order.
                // Example: a document in \A\B yields [B, A, root], reversed to root, A, B, and
                // rendered as "repo\A\B\" followed by the document name.
                folderList.Reverse();
                foreach (Pair<int, string> prevFolderPair in folderList)
                {
                    HtmlAnchor ha = new HtmlAnchor();
                    ha.HRef = String.Format("FolderListing.aspx?db={0}&id={1}", HttpUtility.UrlEncode(RepositoryName), prevFolderPair.First);
                    ha.InnerText = prevFolderPair.Second;
                    LocationSpan.Controls.Add(ha);
                    LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode("\\")));
                }

                // The document itself is plain encoded text, not a link.
                LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode(DocumentName)));

                // On postback the button handlers re-render the thumbnails themselves after
                // changing the pages, so this block runs only on the first request.
                if (!Page.IsPostBack)
                {
                    bool readonlyAccess = db.CurrentConnection.Trustee.ReadOnlyAccess;
                    //Record recent entry
                    WebAccess.Common.EntryHelper.RecordRecentEntry(db, userSettings, Path, false);

                    // The page list comes from the session object, keyed by repository name and
                    // entry ID; every handler fetches it the same way.
                    LFDocumentPages lfpages = waSession.GetPages(RepositoryName, EntryID);

                    // Setting TotalPages also prefills the move target with the count plus one.
                    TotalPages = lfpages.Count;
                    if (TotalPages == 0) //if no pages redirect to metadata view
                    {
                        Response.Redirect(String.Format("MetadataView.aspx?db={0}&id={1}", HttpUtility.UrlEncode(RepositoryName), EntryID));
                        return;
                    }
                    PrepareThumbnails(lfpages);

                    // Read-only users lose the remove and move controls, and PrepareThumbnails
                    // also omits their checkboxes.
                    if (readonlyAccess)
                    {
                        RemoveButton.Visible = false;
                        MovePagesSection.Visible = false;
                    }
                    
                    // The scale from the request is passed on so the other views keep it.
                    ViewPagesLink.HRef = string.Format("DocumentView.aspx?db={0}&id={1}&s={2}", HttpUtility.UrlEncode(RepositoryName), EntryID, Scale.ToString());
                    ViewMetadataLink.HRef = string.Format("MetadataView.aspx?db={0}&id={1}&s={2}", HttpUtility.UrlEncode(RepositoryName), EntryID, Scale.ToString());
                }
            }
            catch (Exception ex)
            {
                // Any failure during load, including not-a-document and parse errors, is shown in
                // the error box instead of failing the page.
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
            finally
            {
                // Only the document is released here; folder objects were released inside the
                // breadcrumb loop.
                if (document != null)
                {
                    document.Dispose();
                }
            }
        }

        /// <summary>
        /// Moves the window to start at the typed page number, clamped to 1..TotalPages. TryParse
        /// sets i to 0 on unparsable input, so that case lands on page 1. Example: with 12 pages,
        /// input 20 becomes 12, and the window shows page 12 alone.
        /// </summary>
        protected void JumpButton_Click(object sender, EventArgs e)
        {
            WebAccessSession waSession = WebAccessSession.GetSessionObject();
            LFDocumentPages lfpages = waSession.GetPages(RepositoryName, EntryID);
            int i = PageNum;
            int.TryParse(PageNumInput.Value, out i);
            if (i > TotalPages)
            {
                i = TotalPages;
            }
            if (i < 1)
            {
                i = 1;
            }
            PageNum = i;
            PrepareThumbnails(lfpages);
        }

        /// <summary>
        /// Deletes the ticked pages. All marks are cleared first so marks left by earlier calls do
        /// not join the deletion. Each posted value that parses as an integer is marked by that
        /// number. Non-numeric values are skipped but still appear in the confirmation message,
        /// which joins the raw posted values.
        /// </summary>
        protected void RemoveButton_Click(object sender, EventArgs e)
        {
            LFDocumentPages lfpages = null;
            WebAccessSession waSession = WebAccessSession.GetSessionObject();
            lfpages = waSession.GetPages(RepositoryName, EntryID);

            string[] pages = Request.Form.GetValues("Pages");
            if (pages != null && pages.Length > 0)
            {
                try
                {
                    lfpages.UnmarkAllPages();
                    for (int i = 0; i < pages.Length; i++)
                    {
                        int pageNumber = 0;
                        if (int.TryParse(pages[i], out pageNumber))
                        {
                            lfpages.MarkPageByIndex(pageNumber);
                        }
                    }
                    lfpages.DeleteMarkedPages();
                    MessageDiv.Visible = true;
                    MessageDiv.InnerText = String.Format(StringTable.GetString("PAGES_DELETED_FORMATTER"), String.Join(StringTable.GetString("COMMA_SEPARATOR"), pages));

                    // The session's page list is dropped and fetched again so the count is read
                    // after the deletion.
                    waSession.ClearActivePages();
                    lfpages = waSession.GetPages(RepositoryName, EntryID);
                    TotalPages = lfpages.Count;

                    // Example: deleting all 3 pages of a 3-page document gives 0 and sends the
                    // user to the metadata view.
                    if (TotalPages == 0) //if no pages redirect to metadata view
                    {
                        Response.Redirect(String.Format("MetadataView.aspx?db={0}&id={1}", HttpUtility.UrlEncode(RepositoryName), EntryID));
                        return;
                    }
                }
                catch (Exception ex)
                {
                    ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                    ErrorMessage.Visible = true;
                }
            }
            else
            {
                ErrorMessage.InnerText = StringTable.GetString("NO_PAGES_SELECTED");
                ErrorMessage.Visible = true;
            }

            // Thumbnails are rebuilt even after an error, from whichever page list the handler
            // holds; PrepareThumbnails pulls the window back if it now starts past the last page.
            if (lfpages != null)
            {
                PrepareThumbnails(lfpages);
            }
        }

        /// <summary>
        /// Moves or copies the ticked pages within the same document to the position typed in
        /// MovePageInput. Valid targets are 1 to Count+1, where Count+1 places the pages after the
        /// last one. Example: with 7 pages, 8 is accepted and 9 raises the out-of-range message. A
        /// missing or non-numeric target is thrown inside the try and shown in the error box.
        /// </summary>
        protected void MoveButton_Click(object sender, EventArgs e)
        {
            string[] pages = Request.Form.GetValues("Pages");
            LFDocumentPages lfpages = null;
            try
            {
                WebAccessSession waSession = WebAccessSession.GetSessionObject();
                lfpages = waSession.GetPages(RepositoryName, EntryID);
                
                if (pages != null && pages.Length > 0)
                {
                    int pageNumber = 1;
                    int moveToPage = 0;
                    if (int.TryParse(MovePageInput.Value, out moveToPage))
                    {                        
                        if (moveToPage > 0 && moveToPage <= lfpages.Count + 1) {
                            //valid page number
                            pageNumber = moveToPage;
                        }
                        else
                        {
                            throw new Exception(StringTable.GetString("PAGE_OUT_OF_RANGE_ERR"));
                        }
                    }
                    else
                    {
                        throw new Exception(StringTable.GetString("SPECIFY_PAGE_ERR"));
                    }

                    // Same clear-then-mark pattern as RemoveButton_Click; unparsable values are
                    // skipped.
                    lfpages.UnmarkAllPages();
                    for (int i = 0; i < pages.Length; i++)
                    {
                        int p = 0;
                        if (int.TryParse(pages[i], out p))
                        {
                            lfpages.MarkPageByIndex(p);
                        }
                    }

                    if (CopyCheck.Checked)
                    {
                        // The same page list is both source and destination.
                        lfpages.CopyMarkedPages(pageNumber, lfpages);
                        MessageDiv.Visible = true;
                        MessageDiv.InnerText = String.Format(StringTable.GetString("PAGES_COPIED_FORMATTER"), String.Join(StringTable.GetString("COMMA_SEPARATOR"), pages));
                    }
                    else
                    {
                        lfpages.MoveMarkedPages(pageNumber, lfpages);
                        MessageDiv.Visible = true;
                        MessageDiv.InnerText = String.Format(StringTable.GetString("PAGES_MOVED_FORMATTER"), String.Join(StringTable.GetString("COMMA_SEPARATOR"), pages));
                    }

                    // Refreshed as after removal; setting TotalPages also resets the move target
                    // to the new count plus one.
                    waSession.ClearActivePages();
                    lfpages = waSession.GetPages(RepositoryName, EntryID);
                    TotalPages = lfpages.Count;
                }
                else
                {
                    ErrorMessage.InnerText = StringTable.GetString("NO_PAGES_SELECTED");
                    ErrorMessage.Visible = true;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }

            if (lfpages != null)
            {
                PrepareThumbnails(lfpages);
            }
        }

        /// <summary>
        /// Renders the window of thumbnails that starts at PageNum and holds at most ThumbsPerPage
        /// pages, together with the navigation links and the summary. The caller must set
        /// TotalPages first.
        /// </summary>
        private void PrepareThumbnails(LFDocumentPages lfpages)
        {
            bool readonlyAccess = lfpages.Database.CurrentConnection.Trustee.ReadOnlyAccess;
            //build thumbs panel
            int totalPages = TotalPages;
            int startNum = PageNum;
            int endNum = Math.Min(totalPages, startNum + ThumbsPerPage - 1);
            // When the start lies past the end, for example after deletions, the window moves to
            // the last full window. Example: 10 pages, 4 per window and PageNum 11 give start 7
            // and end 10; with PageNum 9 this branch is skipped and the window is 9 to 10.
            if (startNum > totalPages)
            {
                startNum = Math.Max(1, totalPages - ThumbsPerPage + 1);
                endNum = Math.Min(totalPages, startNum + ThumbsPerPage - 1);
            }
            // Stored back so the Jump button and later postbacks work from the corrected start.
            PageNum = startNum; //reset b/c startNum may changed since PageNum last called

            if (startNum > 1)
            {
                PreviousLink.Visible = true;
                // Example: with 4 per window, start 5 links to start 1, and start 3 also links to
                // 1 because of the Max.
                int prevPageStart = Math.Max(1, startNum - ThumbsPerPage);
                PreviousLink.HRef = string.Format("ThumbnailView.aspx?db={0}&id={1}&start={2}", HttpUtility.UrlEncode(RepositoryName), EntryID, prevPageStart);
            }
            else
            {
                PreviousLink.Visible = false;
            }

            if (endNum < totalPages)
            {
                NextLink.Visible = true;
                // The next window starts just after the last page shown.
                int nextPageStart = endNum + 1;
                NextLink.HRef = string.Format("ThumbnailView.aspx?db={0}&id={1}&start={2}", HttpUtility.UrlEncode(RepositoryName), EntryID, nextPageStart);
            }
            else
            {
                NextLink.Visible = false;
            }

            //display summary text
            SummaryText.InnerText = String.Format(StringTable.GetString("PAGES_X_Y_OF_Z"), startNum, endNum, totalPages);

            //now render thumbs
            ThumbsPanel.Controls.Clear(); 
            if (PreviousLink.Visible)
            {
                ThumbsPanel.Controls.Add(new LiteralControl("<br />"));
            }

            for (int i = startNum; i <= endNum; i++)
            {
                HtmlGenericControl pageLabel = new HtmlGenericControl("label");
                // Checkboxes are written as raw HTML so they all share the name "Pages" and post
                // their page numbers as one list, which the handlers read with
                // Request.Form.GetValues.
                if (!readonlyAccess)
                {
                    LiteralControl check = new LiteralControl();
                    string value = i.ToString();
                    string id = "page" + i + "check";
                    string name = "Pages";
                    check.Text = String.Format("<input type='checkbox' id='{0}' name='{1}' value='{2}' />", id, name, value);
                    ThumbsPanel.Controls.Add(check);
                    ThumbsPanel.Controls.Add(new LiteralControl(" "));

                    // The label's for attribute ties it to the checkbox, so clicking the page
                    // label toggles it.
                    pageLabel.Attributes["for"] = id;
                }
                pageLabel.InnerText = String.Format(StringTable.GetString("PAGE_FORMATTER"), i);
                ThumbsPanel.Controls.Add(pageLabel);
                    ThumbsPanel.Controls.Add(new LiteralControl("<br />"));

                HtmlImage img = new HtmlImage();
                img.Attributes["class"] = "Thumbnail";
                img.Alt = String.Format(StringTable.GetString("PAGE_FORMATTER"), i);
                //use random number to increment everytime the image is refreshed (for IE7)
                img.Src = String.Format("Thumbnail.aspx?repoName={0}&documentId={1}&pageNum={2}&n={3}", HttpUtility.UrlEncode(RepositoryName), EntryID, i, (new Random()).Next());
                ThumbsPanel.Controls.Add(img);
                ThumbsPanel.Controls.Add(new LiteralControl("<br />"));
            }
        }

        #region State properties

        /// <summary>
        /// ViewState-backed like the other state properties, so the value survives postbacks; an
        /// absent value reads as null here, as "" for DocumentName and as 0 for the integer
        /// properties.
        /// </summary>
        public string Path
        {
            get
            {
                if (ViewState["Path"] != null)
                {
                    return (string)ViewState["Path"];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                ViewState["Path"] = value;
            }
        }

        public string DocumentName
        {
            get
            {
                if (ViewState["DocumentName"] != null)
                {
                    return (string)ViewState["DocumentName"];
                }
                else
                {
                    return "";
                }
            }
            set
            {
                ViewState["DocumentName"] = value;
            }
        }

        public int PageNum
        {
            get
            {
                if (ViewState["PageNum"] != null)
                {
                    return (int)ViewState["PageNum"];
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                ViewState["PageNum"] = value;
            }
        }

        /// <summary>
        /// The setter also prefills the move target and its hint with the count plus one, so by
        /// default a move puts pages after the last one. Example: 7 pages puts "8" in the box.
        /// </summary>
        public int TotalPages
        {
            get
            {
                if (ViewState["TotalPages"] != null)
                {
                    return (int)ViewState["TotalPages"];
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                ViewState["TotalPages"] = value;
                string movePageValue = (value + 1).ToString();
                MovePageInput.Value = movePageValue;
                LastPageHint.InnerText = String.Format(StringTable.GetString("MOVE_PAGES_LAST_PAGE_HINT_FORMATTER"), movePageValue);
            }
        }

        public int EntryID
        {
            get
            {
                if (ViewState["ID"] != null)
                {
                    return (int)ViewState["ID"];
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                ViewState["ID"] = value;
            }
        }

        /// <summary>
        /// When unset, this uses the repository logged in on this session, or the default
        /// repository if none is logged in, and caches the choice in ViewState.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if (ViewState["RepositoryName"] != null)
                {
                    return (string)ViewState["RepositoryName"];
                }
                else
                {
                    //use the default repository
                    ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                    string repo = cm.GetLoggedInRepositoryName();
                    if (String.IsNullOrEmpty(repo) || !ConnectionManager.IsLoggedIn(repo, Session))
                    {
                        repo = cm.GetDefaultRepositoryName();
                    }
                    ViewState["RepositoryName"] = repo;

                    return repo;
                }
            }
            set
            {
                ViewState["RepositoryName"] = value;
            }
        }

        public int Scale
        {
            get
            {
                if (ViewState["Scale"] != null)
                {
                    return (int)ViewState["Scale"];
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                ViewState["Scale"] = value;
            }
        }

        public string SearchHandle
        {
            get
            {
                if (ViewState["SearchHandle"] != null)
                {
                    return (string)ViewState["SearchHandle"];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                ViewState["SearchHandle"] = value;
            }
        }

        /// <summary>
        /// Not persisted; OnLoad sets it from user settings on each request before any handler
        /// runs.
        /// </summary>
        protected int ThumbsPerPage
        {
            get
            {
                return m_thumbsPerPage;
            }
            set
            {
                m_thumbsPerPage = value;
            }
        }
        #endregion
    }
}
