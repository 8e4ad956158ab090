/*
 * Shows one page of a repository document as a scaled, rotatable image or as text with search hits
 * in bold, plus a folder breadcrumb, pager, zoom and rotation controls and links to the other
 * views. Page state (path, id, page, scale, rotation, view mode, search) lives in ViewState, so it
 * survives postbacks, while query-string values are re-read on every load. OnLoad resolves the
 * entry and builds the breadcrumb on every request, but opens the document and renders the first
 * page only on the initial GET. Later the button handlers fetch the page collection from the
 * session, change PageNum, Scale or Rotation, and call PreparePage to render again. PreparePage
 * decides between image and text, prepares the bitmap cache for ImageDisplay.aspx, and calls
 * GetFormattedText for the text view.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using Obnevio.WebAccess.Common.Util;
using DocumentProcessor91;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Common.Imaging;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;
using System.Runtime.InteropServices;
using Web.Util;

namespace Obnevio.WebAccess.Light
{
    public partial class DocumentView : WebAccessPage
    {

        /// <summary>
        /// Entry id of the repository root; a breadcrumb folder with this id is labelled with the
        /// repository name instead of its own display name, and the fallback breadcrumb links to
        /// it.
        /// </summary>
        protected int ROOT_ID = 1;

        /// <summary>
        /// Pixel bound for the automatic scale: the larger image side is fitted to this size, e.g.
        /// a 1000x800 page gets scale 240*100/1000 = 24.
        /// </summary>
        protected int MAX_DIMENSION = 240;

        /// <summary>
        /// Localized label of the current mode; OnLoad sets it to DOCUMENT first, then to IMAGE,
        /// TEXT or DOCUMENT from the ShowImage/ShowText flags.
        /// </summary>
        protected string ViewMode;

        /// <summary>
        /// The path of the document.
        /// </summary>
        public string Path
        {
            get
            {
                // Null until a path parameter arrives or an entry is resolved; OnLoad later
                // replaces it with repository name plus full path.
                if (this.ViewState["Path"] != null)
                    return (string)this.ViewState["Path"];

                return null;
            }
            set
            {
                this.ViewState["Path"] = value;
            }
        }

        /// <summary>
        /// Name of the document.
        /// </summary>
        public string DocumentName
        {
            get
            {
                // Falls back to an empty string, so the breadcrumb and image alt text never
                // receive null.
                if (this.ViewState["DocumentName"] != null)
                    return (string)this.ViewState["DocumentName"];
                return "";

            }
            set { this.ViewState["DocumentName"] = value; }
        }

        /// <summary>
        /// The current page number being display
        /// </summary>
        public int PageNum
        {
            get
            {
                // A value of 0 means no page is chosen yet; OnLoad reads the "p" parameter only in
                // that case, so a postback keeps the page held in ViewState.
                if (this.ViewState["PageNum"] != null)
                    return (int)this.ViewState["PageNum"];

                return 0;
            }
            set
            {
                this.ViewState["PageNum"] = value;
            }
        }

        /// <summary>
        /// The current scale for the image.
        /// </summary>
        public int Scale
        {
            get
            {
                // A value of 0 (or the -1 of the zoom list's default entry) means automatic;
                // PreparePage replaces any value <= 0 with the fit-to-MAX_DIMENSION scale.
                if (this.ViewState["Scale"] != null)
                    return (int)this.ViewState["Scale"];

                return 0;
            }
            set
            {
                this.ViewState["Scale"] = value;
            }
        }

        /// <summary>
        /// The number of degrees to rotate the image.
        /// </summary>
        public int Rotation
        {
            get
            {
                // -1 marks "not yet read"; PreparePage with reload set copies the image's stored
                // rotation here.
                if (this.ViewState["Rotation"] != null)
                    return (int)this.ViewState["Rotation"];

                return -1;
            }
            set
            {
                // Normalizes degrees into 0..359 for inputs down to -360, e.g. 0 + (-90) gives 270
                // and 270 + 90 = 360 gives 0.
                this.ViewState["Rotation"] = (value + 360) % 360;
            }
        }

        /// <summary>
        /// The total pages of the document.
        /// </summary>
        public int TotalPages
        {
            get
            {
                // Stays 0 until the initial load counts the document's pages.
                if (this.ViewState["TotalPages"] != null)
                    return (int)this.ViewState["TotalPages"];

                return 0;
            }
            set
            {
                this.ViewState["TotalPages"] = value;
            }
        }

        /// <summary>
        /// The id of the document.
        /// </summary>
        public int EntryID
        {
            get
            {
                // Stored under the key "ID"; 0 means no entry id is known yet.
                if (this.ViewState["ID"] != null)
                    return (int)this.ViewState["ID"];

                return 0;
            }
            set
            {
                this.ViewState["ID"] = value;
            }
        }

        /// <summary>
        /// The database name.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                // OnLoad assigns Request["db"] here on every load, so a missing db parameter
                // leaves nothing stored and the lookup below runs instead.
                if (this.ViewState["RepositoryName"] != null)
                    return (string)this.ViewState["RepositoryName"];

                // Uses the repository the session is logged into, falls back to the default
                // repository when that name is empty or not logged in, and caches the result.
                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                string dbname = cm.GetLoggedInRepositoryName();
                if (string.IsNullOrEmpty(dbname) || !ConnectionManager.IsLoggedIn(dbname, Session))
                    dbname = cm.GetDefaultRepositoryName();
                this.ViewState["RepositoryName"] = dbname;
                return dbname;
            }
            set { this.ViewState["RepositoryName"] = value; }
        }

        /// <summary>
        /// The current search handle (if the search is being stored in the ram search cache).
        /// </summary>
        public string SearchHandle
        {
            get
            {
                // Handle into the session search cache; when present it is carried into the image,
                // viewer and navigation URLs and is used for hit highlighting.
                if (this.ViewState["SearchHandle"] != null)
                    return (string)this.ViewState["SearchHandle"];

                return null;
            }
            set
            {
                this.ViewState["SearchHandle"] = value;
            }
        }

        /// <summary>
        /// The current find text query
        /// </summary>
        public string Find
        {
            get
            {
                // Raw text query; used to start a new search for highlighting only when no
                // SearchHandle is present.
                if (this.ViewState["find"] != null)
                    return (string)this.ViewState["find"];

                return null;
            }
            set
            {
                this.ViewState["find"] = value;
            }
        }

        /// <summary>
        /// The property if we should show the image view.
        /// Works in conjunction with ShowText.
        /// </summary>
        public bool ShowImage
        {
            get
            {
                // False when never set; with ShowText also false the page is in plain document
                // mode.
                return (this.ViewState["ShowImage"] != null) && ((bool)this.ViewState["ShowImage"]);
            }
            set
            {
                this.ViewState["ShowImage"] = value;
            }
        }

        /// <summary>
        /// The property if we should show the text view.
        /// Works in conjunction with ShowImage.
        /// </summary>
        public bool ShowText
        {
            get
            {
                // False when never set; true forces the text view even when the page has an image.
                return (this.ViewState["ShowText"] != null) && ((bool)this.ViewState["ShowText"]);
            }
            set
            {
                this.ViewState["ShowText"] = value;
            }
        }

        /// <summary>
        /// Overrride of the onLoad function
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Subscribes to the footer's error event, localizes button captions, then reads
            // request parameters, resolves the entry and builds the breadcrumb; any exception ends
            // up in ErrorMessage.
            base.OnLoad(e);

            // Errors raised by the footer control are shown in this page's ErrorMessage element.
            Footer.OnHasError += new Footer.OnErrorEventHandler(ChildControl_OnHasError);

            // set labels for button text
            SaveRotationCheck.Text = StringTable.GetString("SAVE_ON_ROTATION");
            RotateButton.Text = StringTable.GetString("ROTATE");
            ChangePageButton.Text = StringTable.GetString("GO");
            ChangeZoomButton.Text = StringTable.GetString("CHANGE");
            ViewMode = StringTable.GetString("DOCUMENT");

            // force the checkbox value
            SaveRotationCheck.InputAttributes["value"] = "1";

            // Declared outside the try so the finally block can dispose the resolved document on
            // every path.
            LFDocument lfdoc = null;
            ErrorMessage.Visible = false;
            try
            {
                // These three values are re-read from the request on each load, postbacks
                // included.
                RepositoryName = Request["db"];
                SearchHandle = Request["search"];
                Find = Request["find"];
                // When this returns false the rest of the load is skipped; the login URL with
                // needlogin=1 and the profile query value are passed to it.
                if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                    return;

                // showimage wins over showtext; with neither parameter both flags keep their
                // ViewState values from the previous request.
                if (string.Equals(Request["showimage"], "1"))
                {
                    ShowImage = true;
                    ShowText = false;
                }
                else if (string.Equals(Request["showtext"], "1"))
                {
                    ShowImage = false;
                    ShowText = true;
                }

                ViewMode =
                    ShowImage ? StringTable.GetString("IMAGE") :
                    ShowText ? StringTable.GetString("TEXT") :
                    StringTable.GetString("DOCUMENT");

                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFDatabase database = session.ConnectionManager.GetRepositoryByName(RepositoryName);

                // A non-numeric "s" makes Int32.Parse throw, which the outer catch turns into the
                // error message.
                string scaleText = Request["s"];
                if (!string.IsNullOrEmpty(scaleText))
                {
                    Scale = Int32.Parse(scaleText);                    
                }

                // A path takes precedence over an id; with neither, the user is sent to Main.aspx.
                // A non-numeric id leaves EntryID unchanged.
                string path = Request["path"];
                if (!string.IsNullOrEmpty(path))
                {
                    Path = path;
                }
                else
                {
                    string enumuristring = Request["id"];
                    if (!string.IsNullOrEmpty(enumuristring))
                    {
                        int enumuri = 0;
                        if (Int32.TryParse(enumuristring, out enumuri))
                        {
                            EntryID = enumuri;
                        }
                    }
                    else
                    {
                        Response.Redirect("Main.aspx");
                        return;
                    }
                }

                // Uses EntryID as it stands now, before the lookup below can replace it with the
                // resolved document's id.
                ActionsBar.SetEntry = EntryID;

                // A non-numeric "p" throws and is reported through the outer catch; a missing one
                // starts at page 1.
                if (PageNum <= 0)
                {
                    string p = Request["p"];
                    if (!string.IsNullOrEmpty(p))
                    {
                        PageNum = Int32.Parse(p);
                    }
                    else
                    {
                        PageNum = 1;
                    }
                }

                // Looks the entry up by path when one is known, otherwise by id.
                if (!string.IsNullOrEmpty(Path) || (EntryID != 0))
                {
                    // get entry
                    ILFEntry lfentry;
                    if (!string.IsNullOrEmpty(Path))
                        lfentry = database.GetEntryByPath(Path);
                    else
                        lfentry = database.GetEntryByID(EntryID);

                    // resolve shortcut
                    if (lfentry.EntryType == EntryType.ShortcutEntryType)
                    {
                        // The shortcut is replaced by the entry it points to and disposed, so only
                        // the target is kept.
                        ILFEntry newentry = ((LFShortcut)lfentry).EntryReferenced;
                        lfentry.Dispose();
                        lfentry = newentry;
                    }

                    // check correct argument
                    if (lfentry.EntryType == EntryType.DocumentEntryType)
                    {
                        lfdoc = (LFDocument)lfentry;
                    }
                    else
                    {
                        lfentry.Dispose();
                        throw new Exception(StringTable.GetString("NOT_A_DOCUMENT"));
                    }

                    DocumentName = lfdoc.DisplayName;
                    // Path is rebuilt as repository name plus full path; this form is passed to
                    // RecordRecentEntry on the initial load.
                    Path = RepositoryName + lfdoc.FullPath;
                    EntryID = lfdoc.ID;
                }

	            // Collects (id, name) pairs from the immediate parent folder up to the root.
	            List<Pair<int, string>> folders = new List<Pair<int, string>>();
                try
                {
                    // Each folder is disposed only after its parent has been fetched, since the
                    // loop needs it to reach the next level.
                    ILFEntry lff, lfc;
	                for (lff = lfdoc.ParentFolder; lff != null; lff = lfc)
	                {
		                if(lff.ID == ROOT_ID)
			                folders.Add( new Pair<int, string>( lff.ID, RepositoryName ));
		                else
			                folders.Add( new Pair<int, string>( lff.ID, lff.DisplayName ));
		                lfc = lff.ParentFolder;
		                lff.Dispose();
	                }
		
	                // now we construct the location span with each of the parent
	                // folders
                }
                catch (COMException cex)
                {
                    // When an ancestor is inaccessible, a root link and a "\...\" marker are
                    // written first; any folders collected before the failure are still appended
                    // after it, e.g. a walk that collected C and B before failing renders
                    // root\...\B\C\doc.
                    if (ErrorHandler.ConvertToLfError(cex.ErrorCode) == LFError.XAPI_INACCESSIBLE_PATH)
                    {
                        HtmlAnchor rootAnchor = new HtmlAnchor();
                         
                        rootAnchor.HRef = string.Format("FolderListing.aspx?db={0}&id={1}",RepositoryName, ROOT_ID);
			            rootAnchor.InnerText = RepositoryName;
			            LocationSpan.Controls.Add(rootAnchor);
                        LocationSpan.Controls.Add(
                            new LiteralControl(Server.HtmlEncode("\\...\\")));
                    }
                    else
                    {
                        // Any other COM error is standardized and rethrown to the outer catch.
                        throw ErrorHandler.Standardize(cex);
                    }
                }
		
                
	            // The walk collected folders from nearest to root, so reversing puts the root
	            // first.
	            folders.Reverse(); // so that the root is the first folder
	            foreach ( Pair<int, string> el in folders )
	            {
		            // Each folder becomes a link to its FolderListing page followed by an encoded
		            // backslash, and the document name closes the path as plain encoded text.
		            HtmlAnchor anchor = new HtmlAnchor();
		            anchor.HRef = string.Format("FolderListing.aspx?db={0}&id={1}",RepositoryName, el.First);
		            anchor.InnerText = el.Second;
		            LocationSpan.Controls.Add(anchor);

                    LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode("\\")));
	            }	
        	
	            // last one is the doc name
	            LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode(DocumentName)));
		

                // Only the initial GET records the recent entry, checks rights and counts pages;
                // on postbacks the button handlers render the page themselves.
                if (!this.Page.IsPostBack)
                {
                    UserSettings settings = session.ConnectionManager.GetUserSettings(database);
                    EntryHelper.RecordRecentEntry(database, settings, Path, false);

                    // The document is opened through the session's open-entries list, and its
                    // pages and effective rights are read from it.
                    ILFDocument doc = (ILFDocument)session.OpenEntries.OpenEntry(RepositoryName, EntryID, OpenOption.Default, ShortcutOption.Semantic);
                    LFDocumentPages lfpages = doc.Pages;
                    LFEffectiveRights rights = doc.EffectiveRights;

                    // The save-rotation option appears only when the user has write rights and the
                    // trustee is not read-only.
                    SaveRotationCheck.Visible = rights.HasRight(Access_Right.LF_RIGHT_WRITE)
                                                && !settings.SecurableTrustee.ReadOnlyAccess;

                    TotalPages = lfpages.Count;
                    // With no pages and no forced mode the user goes to the metadata view, keeping
                    // the scale; a forced mode shows a "no pages" message and hides the panels and
                    // view links.
                    if (TotalPages == 0)
                    {
                        if (!ShowImage && !ShowText)
                        {
                            Response.Redirect(string.Format("MetadataView.aspx?db={0}&id={1}&s={2}", RepositoryName, EntryID, Scale.ToString()));
                            return;
                        }

                        PagerPanel.Visible = false;
                        ImagePanel.Visible = false;
                        TextPanel.Visible = false;
                        NoDataPanel.Visible = true;
                        NoDataPanel.Controls.Add(new LiteralControl(StringTable.GetString("DOCUMENT_HAS_NO_PAGES")));

                        ViewImageLink.Visible = false;
                        ViewTextLink.Visible = false;
                        ViewThumbnailsLink.Visible = false;

                        ViewMetadataLink.HRef = string.Format("MetadataView.aspx?db={0}&id={1}", RepositoryName, EntryID);
                        ViewThumbnailsLink.HRef = string.Format("ThumbnailView.aspx?db={0}&id={1}", RepositoryName, EntryID);
                    }
                    else
                    {
                        // Sizes the page box from the page count: 5 pages gives ceil(0.70)+1 = 2,
                        // 100 gives 2+1 = 3, and 1 page gives 0+1 = 1.
                        PageInput.Size = Convert.ToInt32(Math.Ceiling(Math.Log10(TotalPages))) + 1;
                        // reload is true so the rotation is taken from the stored image on the
                        // first render.
                        PreparePage(lfpages, true);                       

                        // Values are degrees added to Rotation; the options are added only on the
                        // initial load because the list keeps its items across postbacks.
                        RotationList.Items.Add(new ListItem(StringTable.GetString("ROTATE_RIGHT"), "90"));
                        RotationList.Items.Add(new ListItem(StringTable.GetString("ROTATE_LEFT"), "-90"));
                        RotationList.Items.Add(new ListItem(StringTable.GetString("ROTATE_UPSIDE_DOWN"), "180"));                       
                    }
                }
            }
            catch (Exception x)
            {
                // Shows the standardized message; InnerText HTML-encodes it.
                this.ErrorMessage.InnerText = ErrorHandler.Standardize(x).Message;                
                this.ErrorMessage.Visible = true;
            }
            finally
            {
                if (lfdoc != null)
                    lfdoc.Dispose();
            }
        }

        /// <summary>
        /// Event handler for the error event in footer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            // Shows the footer's exception message in the same element OnLoad uses.
            this.ErrorMessage.InnerText = args.Exception.Message;
            this.ErrorMessage.Visible = true;
        }

        /// <summary>
        /// Event handler for change page button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ChangePageButton_Click(object sender, EventArgs e)
        {
            // Reads the typed page number, clamps it to 1..TotalPages and renders that page at
            // automatic scale.
            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDocumentPages lfpages = session.GetPages(this.RepositoryName, this.EntryID);

            int pagenum = PageNum;
            // TryParse writes 0 on failure, so invalid input lands on page 1; with 12 pages, 40
            // becomes 12.
            int.TryParse(PageInput.Value, out pagenum);
            if (pagenum > TotalPages)
                pagenum = TotalPages;
            if (pagenum < 1)
                pagenum = 1;

            PageNum = pagenum;
            // Resets to automatic so the new page is fitted to MAX_DIMENSION again.
            Scale = 0;
            PreparePage(lfpages, true); // set reload flag so page rotation will be re-prepared 
        }

        /// <summary>
        /// Event handler for change zoom button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ChangeZoomButton_Click(object sender, EventArgs e)
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDocumentPages lfpages = session.GetPages(this.RepositoryName, this.EntryID);

            // The default entry's "-1" counts as automatic because PreparePage recomputes any
            // scale <= 0.
            Scale = Int32.Parse(ZoomList.SelectedValue);
            PreparePage(lfpages);
        }

        /// <summary>
        /// Event handler for rotation button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void RotateButton_Click(object sender, EventArgs e)
        {
            // Adds the chosen degrees to Rotation and, if requested, writes the result back to the
            // page image before rendering.
            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDocumentPages lfpages = session.GetPages(this.RepositoryName, this.EntryID);
            Rotation += Int32.Parse(RotationList.SelectedValue);

            // save it
            if (SaveRotationCheck.Checked)
            {
                LFPage page = lfpages[PageNum];
                ILFImage image = page.Image;

                switch (Rotation)
                {
                    case 0: 
                        image.Rotation = LFSO91Lib.Rotation_Amount.Rotate0; 
                        break;
                    case 90:
                        image.Rotation = LFSO91Lib.Rotation_Amount.Rotate90;
                        break;
                    case 180:
                        image.Rotation = LFSO91Lib.Rotation_Amount.Rotate180;
                        break;
                    case 270:
                        image.Rotation = LFSO91Lib.Rotation_Amount.Rotate270;
                        break;
                }
                image.Update();
                session.ClearActivePages();
                lfpages = session.GetPages(this.RepositoryName, this.EntryID);
            }
            PreparePage(lfpages);
        }

        /// <summary>
        /// Overloading of prepare page.
        /// </summary>
        /// <param name="lfpages"></param>
        private void PreparePage(LFDocumentPages lfpages)
        {
            // Keeps the current Rotation instead of reading it from the image.
            PreparePage(lfpages, false);
        }
        
        /// <param name="lfpages"></param>
        /// <param name="reload"></param>
        private void PreparePage(LFDocumentPages lfpages, bool reload)
        {
            // Resets panel visibility; later steps may show the no-data panel again for a blank
            // page.
            PagerPanel.Visible = true;
            NoDataPanel.Visible = false;

            // check for text and image
            LFPage lfpage = lfpages[PageNum];
            // Text and image parts are loaded before their sizes are read below.
            LFPagePartLoadParams lfloadparams = new LFPagePartLoadParamsClass();
            lfloadparams.AddPagePart(Page_Part.PagePartText);
            lfloadparams.AddPagePart(Page_Part.PagePartImage);
            ((ILFPage)lfpage).LoadPageParts(lfloadparams);

            // A part is counted as present only when its size is positive; the view links follow
            // these flags.
            bool hastext = ((ILFPage)lfpage).TextSize > 0;
            bool hasimage = ((ILFPage)lfpage).ImageSize > 0;

            ViewTextLink.Visible = hastext;
            ViewImageLink.Visible = hasimage;

            // The text view is used when it is requested or when the page has no image; a page
            // with neither shows the blank-page message.
            if (this.ShowText || !hasimage)
            {
                ImagePanel.Visible = false;
                TextPanel.Visible = true;

                if (!hastext)
                {
                    TextPanel.Visible = false;
                    NoDataPanel.Visible = true;
                    NoDataPanel.Controls.Add(new LiteralControl(StringTable.GetString("PAGE_IS_BLANK")));
                }
                else
                {
                    // GetFormattedText returns encoded text with markup added, so it is set as
                    // InnerHtml.
                    HtmlGenericControl div = new HtmlGenericControl("div");
                    div.InnerHtml = GetFormattedText(lfpage);
                    TextPanel.Controls.Add(div);
                }
            }
            else
            {
                ILFImage image = lfpage.Image;

                ImagePanel.Visible = true;
                TextPanel.Visible = false;

                int width = image.Width;
                int height = image.Height;

                // Automatic scale: 100 unless the larger side exceeds MAX_DIMENSION, floored at 1,
                // so a 30000-pixel side gives 0 and becomes 1.
                if (Scale <= 0)
                {
                    int scale = 100;
                    int maxdim = Math.Max(width, height);
                    if (maxdim > MAX_DIMENSION)
                        scale = MAX_DIMENSION * 100 / maxdim;
                    scale = Math.Max(1, scale);
                    Scale = scale;
                }

                // Without reload the ViewState rotation is kept, including an unsaved rotation
                // chosen by the user.
                if (reload)
                {
                    Rotation = GetRotation(image.Rotation);
                }
                

                // The cache is prepared for this page id, rotation, scale and search handle as
                // PNG, and the image URL below carries the same db, id, page, scale and rotation.
                WebAccessSession session = WebAccessSession.GetSessionObject(Session);

                // prepare cache
                BitmapCache.GetCache(Session).PrepareCache(session, RepositoryName, ((ILFPage)lfpage).PageID, Rotation, Scale, lfpages, lfpage, SearchHandle, DateTime.Now.Ticks, Document_Format.IMG_PNG);

                PageImage.Alt = string.Format(StringTable.GetString("DOCPAGE_TITLE_FORMATTER"), DocumentName, PageNum);
                PageImage.Src = string.Format("ImageDisplay.aspx?db={0}&id={1}&p={2}&s={3}&r={4}", RepositoryName, EntryID, PageNum, Scale, Rotation);

                // The full-viewer link carries page and scale but not rotation.
                ImageViewerLink.HRef = string.Format("ImageView.aspx?db={0}&id={1}&p={2}&s={3}", RepositoryName, EntryID, PageNum, Scale);

                if (!string.IsNullOrEmpty(SearchHandle))
                {
                    PageImage.Src += string.Format("&search={0}", SearchHandle);
                    ImageViewerLink.HRef += string.Format("&search={0}", SearchHandle);
                }

                // set current scale
                ZoomList.Items.Clear();
                // The zoom list is rebuilt on every render; "-1" marks the automatic entry.
                ZoomList.Items.Add(new ListItem(StringTable.GetString("DEFAULT"), "-1" )); // automatic 
                ZoomList.Items.Add(new ListItem("10%", "10"));
                ZoomList.Items.Add(new ListItem("25%", "25"));
                ZoomList.Items.Add(new ListItem("50%", "50"));
                ZoomList.Items.Add(new ListItem("75%", "75"));
                ZoomList.Items.Add(new ListItem("100%", "100"));

                // A computed scale that is not a preset, e.g. 24, is inserted at the top so it can
                // be selected.
                ListItem item = ZoomList.Items.FindByValue(Scale.ToString());
                if (item == null)
                {
                    ZoomList.Items.Insert(0, new ListItem(Scale.ToString() + "%", Scale.ToString()));
                }
                ZoomList.SelectedValue = Scale.ToString();
            }

            // view links
            ViewMetadataLink.HRef = string.Format("MetadataView.aspx?db={0}&id={1}&s={2}", RepositoryName, EntryID, Scale.ToString());
            ViewThumbnailsLink.HRef = string.Format("ThumbnailView.aspx?db={0}&id={1}&s={2}", RepositoryName, EntryID, Scale.ToString());
            PageInput.Value = PageNum.ToString();
            PageNumSpan.InnerText = TotalPages.ToString();

            // prev and next links
            string extraParam = "";
            // A search handle takes precedence over find text, and the current mode flag is
            // appended so navigation keeps the view.
            if (!string.IsNullOrEmpty(SearchHandle))
                extraParam += string.Format("&search={0}", SearchHandle);
            else if (!string.IsNullOrEmpty(Find))
                extraParam += string.Format("&find={0}", Find);


            if (this.ShowText)
                extraParam += "&showtext=1";
            if (this.ShowImage)
                extraParam += "&showimage=1";


            // Previous and next URLs use PageNum minus and plus one; at the ends they are blanked
            // and hidden below.
            PreviousLink.HRef = string.Format("DocumentView.aspx?db={0}&id={1}&p={2}&s={3}", RepositoryName, EntryID, PageNum - 1, Scale.ToString());
            PreviousLink.HRef += extraParam;
            NextLink.HRef = string.Format("DocumentView.aspx?db={0}&id={1}&p={2}&s={3}", RepositoryName, EntryID, PageNum + 1, Scale.ToString());
            NextLink.HRef += extraParam;

            // page view links
            ViewTextLink.HRef = string.Format("DocumentView.aspx?db={0}&id={1}&p={2}&showtext=1&s={3}", RepositoryName, EntryID, PageNum, Scale.ToString());
            // The text link carries a search handle or find text, while the image link below
            // carries only a search handle.
            if (!string.IsNullOrEmpty(SearchHandle))
                ViewTextLink.HRef += string.Format("&search={0}", SearchHandle);
            else if (!string.IsNullOrEmpty(Find))
                ViewTextLink.HRef += string.Format("&find={0}", Find);

            ViewImageLink.HRef = string.Format("DocumentView.aspx?db={0}&id={1}&p={2}&showimage=1&s={3}", RepositoryName, EntryID, PageNum, Scale.ToString());
            if (!string.IsNullOrEmpty(SearchHandle))
                ViewImageLink.HRef += string.Format("&search={0}", SearchHandle);

            // have to use style because the visible property will mess up the layout in firefox
            PreviousLink.Style["visibility"] = "visible";
            NextLink.Style["visibility"] = "visible";
            // A single-page document hides both links, since page 1 is also the last page.
            if (PageNum == 1)
            {
                PreviousLink.HRef = "";
                PreviousLink.Style["visibility"] = "hidden";
            }

            if (PageNum == TotalPages)
            {
                NextLink.HRef = "";
                NextLink.Style["visibility"] = "hidden";
            }
        }
        /// <summary>
        /// Highlight search result and format to escape any reserved html characters
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        private string GetFormattedText(LFPage page)
        {
            // Wraps each hit in bold tags and HTML-encodes everything else, then turns newlines,
            // tabs and double spaces into HTML.
            ILFText lftext = page.Text;
            string pagetext = lftext.Text;
            string formatted = pagetext;

            List<Pair<int, string>> replacementIndices = new List<Pair<int, string>>();

            // Hits come from a cached search by handle, or from a new search built from Find with
            // quotes doubled and wrapped as ("...").
            LFSearch search = null;
            if (!string.IsNullOrEmpty(SearchHandle))
            {
                WebAccessSession session = WebAccessSession.GetSessionObject(Session);
                search = session.SearchCache.GetSearch(SearchHandle);
            }
            else if (!string.IsNullOrEmpty(Find))
            {
                WebAccessSession session = WebAccessSession.GetSessionObject(Session);
                LFDatabase lfdb = session.ConnectionManager.GetRepositoryByName(RepositoryName);
                LFSearch lfsearch = (LFSearch)lfdb.CreateSearch();
                SearchCache cache = SearchCache.GetCache(Session);
                lfsearch.Command = string.Format("(\"{0}\")", Find.Replace("\"", "\"\""));
                string handle = cache.BeginSearch(lfsearch, true, new SearchInfo());
                search = cache.GetSearch(handle);
            }

            if (search != null)
            {
                // Each found word adds a <b> marker at its offset and a </b> marker at offset plus
                // length.
                LFSearchHit hit = search.GetSearchHit(lftext.Document);
                ILFCollection words = hit.GetWordsFound(page);
                foreach (LFWordFound lfword in words)
                {
                    int start = lfword.Offset;
                    int end = start + lfword.Len;
                    replacementIndices.Add(new Pair<int, string>(start, "<b>"));
                    replacementIndices.Add(new Pair<int, string>(end, "</b>"));
                }
            }

            string restoftext = pagetext;
            // Without markers the whole text is simply encoded.
            if (replacementIndices.Count == 0)
            {
                formatted = Server.HtmlEncode(formatted);
            }
            else
            {
                // Markers are sorted by offset so the text can be consumed left to right.
                replacementIndices.Sort(delegate(Pair<int, string> p1, Pair<int, string> p2)
                {
                    return p1.First.CompareTo(p2.First);
                });

                StringBuilder builder = new StringBuilder();                
                // runningIndex counts consumed characters. For "hello world" with a hit at 6,
                // length 5, the output is "hello " encoded, then <b>, "world", </b>, giving hello
                // <b>world</b>.
                int runningIndex = 0;
                foreach (Pair<int, string> el in replacementIndices)
                {
                    int index = el.First;
                    if (index != runningIndex)
                    {
                        int length = (index - runningIndex);
                        string substr = restoftext.Substring(0, length);
                        builder.Append(Server.HtmlEncode(substr));
                        restoftext = restoftext.Substring(length);
                        runningIndex += length;
                    }

                    builder.Append(el.Second);
                }
                // Whatever follows the last marker is encoded and appended.
                formatted = builder.ToString() + Server.HtmlEncode(restoftext);
            }
		
	        // add line breaks
	        formatted = formatted.Replace("\n", "<br />"); // newlines
	        // These replacements run after encoding, so the inserted entities and <br /> stay
	        // markup.
	        formatted = formatted.Replace("\t", "&nbsp;&nbsp;&nbsp;&nbsp;"); // tabs
	        // Runs are replaced left to right in pairs, so four spaces become " &nbsp; &nbsp;".
	        formatted = formatted.Replace("  ", " &nbsp;"); // preserve multiple spaces
	        return formatted;
        }

        /// <summary>
        /// This function is to make sure the rotation is always in 0, 90, 180, or 270 degrees.
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        private int GetRotation(LFSO91Lib.Rotation_Amount amount)
        {
            // Maps the stored enum to degrees; any other value throws ArgumentException, which
            // OnLoad's catch reports when it happens during the initial render.
            switch (amount)
            {
                case LFSO91Lib.Rotation_Amount.Rotate0:
                    return 0;
                case LFSO91Lib.Rotation_Amount.Rotate90:
                    return 90;
                case LFSO91Lib.Rotation_Amount.Rotate180:
                    return 180;
                case LFSO91Lib.Rotation_Amount.Rotate270:
                    return 270;
                default:
                    throw new ArgumentException("Rotation_Amount enum is not expected");
            }
                

        }
    }

}
