/*
 * Shows one page of a repository document as a single zoomable image tile, with buttons and links
 * to pan, zoom and change page. OnLoad reads the document from a path, an id or a posted
 * selection, builds the folder breadcrumb, and on the first request reads position, page and zoom
 * from the query string. CalculateDimensions measures the page image, SetZoom picks a scale,
 * SetPosition clamps the tile's top-left corner, and ConfigureImageTile builds the tile URL and
 * every navigation link from that state. Page number, size, scale and position are kept in
 * ViewState so the button handlers can move the view on postback from the last state.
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
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Web.Util;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Light
{
    public class ImageView : WebAccessPage
    {
        protected HtmlForm form1;
        protected Header LightHeader;
        protected HtmlGenericControl ErrorMessage;
        protected HtmlGenericControl LocationSpan;
        protected Panel NoImagePanel;
        protected Panel ImagePanel;
        protected Button TopFlushLeftButton;
        protected Button TopLeftButton;
        protected Button MoveUpButton;
        protected Button TopRightButton;
        protected Button TopFlushRightButton;
        protected HtmlImage TileImg;
        protected Button BottomFlushLeftButton;
        protected Button BottomLeftButton;
        protected Button MoveDownButton;
        protected Button BottomRightButton;
        protected Button BottomFlushRightButton;
        protected HtmlAnchor ZoomInLink;
        protected HtmlAnchor ZoomOutLink;
        protected DropDownList ZoomList;
        protected Button ChangeZoomButton;
        protected HtmlInputText TopInput;
        protected HtmlInputText LeftInput;
        protected Button ChangePositionButton;
        protected HtmlAnchor PreviousLink;
        protected HtmlInputText PageInput;
        protected HtmlGenericControl PageNumSpan;
        protected Button ChangePageButton;
        protected HtmlAnchor NextLink;
        protected HtmlAnchor ViewPagesLink;
        protected HtmlAnchor ViewTextLink;
        protected HtmlAnchor ViewMetadataLink;
        protected HtmlAnchor ViewThumbnailsLink;
        protected Footer Footer;

        /// <summary>
        /// Id of the repository's root folder; the breadcrumb shows it under the repository name
        /// rather than its display name.
        /// </summary>
        protected int ROOT_ID = 1;
        /// <summary>
        /// Side of the displayed tile in screen pixels; zoom limits and the image area a tile
        /// covers are derived from it.
        /// </summary>
        protected int TILESIZE = 200;
        /// <summary>
        /// Each zoom link multiplies (in) or divides (out) the current percentage by this factor.
        /// </summary>
        protected int ZOOM_FACTOR = 2;
        /// <summary>
        /// Screen pixels moved per pan click, 20 less than TILESIZE, so one click leaves a strip of
        /// the old view visible in the new tile.
        /// </summary>
        protected int PAN_LENGTH = 180;

        /// <summary>
        /// Receives errors raised by the footer control and shows them in the page's error element
        /// instead of failing the request.
        /// </summary>
        private void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            ErrorMessage.InnerText = args.Exception.Message;
            ErrorMessage.Visible = true;
        }

        /// <summary>
        /// Resolves the document, builds the breadcrumb and, on the first request only, sets up
        /// page, zoom and position; on postback the click handlers work from ViewState. Any
        /// exception goes to the error element, and the document object is disposed in finally.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.Footer.OnHasError += new Footer.OnErrorEventHandler(ChildControl_OnHasError);

            ErrorMessage.Visible = false;

            LFDocument doc = null;

            ZoomInLink.Attributes["title"] = StringTable.GetString("ZOOM_IN");
            ZoomOutLink.Attributes["title"] = StringTable.GetString("ZOOM_OUT");
            
            ChangeZoomButton.Text = StringTable.GetString("CHANGE");
            ChangePositionButton.Text = StringTable.GetString("CHANGE");
            ChangePageButton.Text = StringTable.GetString("GO");

            TopFlushLeftButton.Text = "<<";
            BottomFlushLeftButton.Text = "<<";
            TopLeftButton.Text = "<";
            BottomLeftButton.Text = "<";
            TopRightButton.Text = ">";
            BottomRightButton.Text = ">";
            TopFlushRightButton.Text = ">>";
            BottomFlushRightButton.Text = ">>";
            MoveUpButton.Text = "▲";
            MoveDownButton.Text = "▼";

            try
            {
                // RepositoryName and SearchHandle live in ViewState, so later postbacks and links
                // reuse these query values.
                RepositoryName = Request["db"];
                SearchHandle = Request["search"];

                // When the session is not connected, CheckConnected is given the login page to
                // send the user to, and this page stops here.
                if (!Obnevio.WebAccess.Common.ConnectionManager.CheckConnected(Session, Server, Request, Response,
                    RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                {
                    return;
                }

                WebAccessSession waSession = WebAccessSession.GetSessionObject();
                LFDatabase repos = waSession.ConnectionManager.GetRepositoryByName(RepositoryName);

                // The entry can come from three places, in order: a path, a numeric id, or the
                // first checked item posted from a folder listing as SelectedEntries. A
                // non-numeric id leaves EntryID unchanged.
                string path = Request["path"];
                if (!String.IsNullOrEmpty(path))
                {
                    this.Path = path;
                }
                else
                {
                    string entryId = Request["id"];
                    if (!String.IsNullOrEmpty(entryId))
                    {
                        int tmpId = 0;
                        if (Int32.TryParse(entryId, out tmpId)) { EntryID = tmpId; }
                    }
                    else
                    {
                        string[] entryIds = Request.Form.GetValues("SelectedEntries");
                        if (entryIds == null || entryIds.Length < 1)
                        {
                            // On postback no source is sent, but Path and EntryID come back from
                            // ViewState, so the redirect happens only when neither is known.
                            if (String.IsNullOrEmpty(this.Path) && this.EntryID == 0)
                            {
                                // If we are just viewing a document and not coming from folder listing,
                                //  we will not get an ID but will get the path.
                                Response.Redirect("Main.aspx");
                                return;
                            }
                        }
                        else
                        {
                            int tmpId = 0;
                            if(Int32.TryParse(entryIds[0], out tmpId)) {EntryID = tmpId;}
                        }
                    }
                }

                if (!String.IsNullOrEmpty(this.Path) || this.EntryID != 0)
                {
                    LFEntry entry;
                    if (!String.IsNullOrEmpty(this.Path))
                    {
                        // A path takes precedence over an id when both are known.
                        entry = (LFEntry)repos.GetEntryByPath(this.Path);
                    }
                    else
                    {
                        entry = (LFEntry)repos.GetEntryByID(this.EntryID);
                    }

                    // if it's a shortcut, see what the shortcut points to
                    if ((EntryType)entry.EntryType == EntryType.etShortcut)
                    {
                        // The shortcut's target replaces it, and the shortcut object is disposed
                        // at once because only the target is used from here on.
                        LFEntry shortcutTarget = (LFEntry)((LFShortcut)entry).EntryReferenced;
                        entry.Dispose();
                        entry = shortcutTarget;
                    }

                    if ((EntryType)entry.EntryType == EntryType.etDocument)
                    {
                        doc = (LFDocument)entry;
                    }
                    else
                    {
                        // The entry is disposed before throwing, since doc is still null and the
                        // finally block would not release it.
                        entry.Dispose();
                        throw new Exception(StringTable.GetString("NOT_A_DOCUMENT"));
                    }

                    EntryName = doc.DisplayName;
                    // Path is rewritten as repository name plus the document's full path, the form
                    // later passed to RecordRecentEntry.
                    this.Path = this.RepositoryName + doc.FullPath;
                    this.EntryID = doc.ID;
                }

                List<Pair<int, string>> pathEntries = new List<Pair<int, string>>();

                try
                {
                    // Walks from the parent folder up to the top, collecting id and name, until
                    // ParentFolder yields null. Each folder is disposed after its parent is
                    // fetched, so only one folder object is held at a time.
                    for (LFEntry tmpEntry = (LFEntry)doc.ParentFolder, parentEntry = null; tmpEntry != null; tmpEntry = parentEntry)
                    {
                        if (tmpEntry.ID == ROOT_ID)
                        {
                            pathEntries.Add(new Pair<int, string>(tmpEntry.ID, this.RepositoryName));
                        }
                        else
                        {
                            pathEntries.Add(new Pair<int, string>(tmpEntry.ID, tmpEntry.DisplayName));
                        }
                        parentEntry = (LFEntry)tmpEntry.ParentFolder;
                        tmpEntry.Dispose();
                    }
                }
                catch (System.Runtime.InteropServices.COMException comex)
                {
                    // If an ancestor cannot be read for lack of rights, a root link and a "\...\"
                    // placeholder are written first. The folders collected before the failure are
                    // still appended below, giving for example "Repo\...\Projects\Reports\".
                    if (ErrorHandler.ConvertToLfError(comex.ErrorCode) == (int)LfErrorEnum.LF_E_ACCESS_DENIED)
                    { // Missing rights exception
                        HtmlAnchor link = new HtmlAnchor();
                        link.HRef = "FolderListing.aspx?db=" + this.RepositoryName + "&id=" + ROOT_ID;
                        link.InnerText = this.RepositoryName;
                        LocationSpan.Controls.Add(link);
                        LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode("\\...\\")));
                    }
                    else
                    {
                        // Any other COM error goes to the outer catch and appears as the page
                        // error.
                        throw ErrorHandler.Standardize(comex);
                    }
                }

                // Collected child-to-root, so reversing puts the root first.
                pathEntries.Reverse();

                foreach (Pair<int, string> pair in pathEntries)
                {
                    HtmlAnchor link = new HtmlAnchor();
                    link.HRef = "FolderListing.aspx?db=" + this.RepositoryName + "&id=" + pair.First;
                    link.InnerText = pair.Second;
                    LocationSpan.Controls.Add(link);
                    LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode("\\")));
                }

                // The document name ends the breadcrumb as plain encoded text, not a link.
                LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode(EntryName)));

                // DocScale is not used for the image; it is carried through to the links back to
                // the document, metadata and thumbnail views.
                string scale = Request["s"];
                if (!String.IsNullOrEmpty(scale))
                {
                    DocScale = int.Parse(scale);
                }

                if (!this.Page.IsPostBack)
                {
                    // A missing or non-numeric value parses to 0. Page 0 becomes 1, and zoom 0
                    // becomes -1, which SetZoom treats as "fit the page to the tile".
                    int x = 0, y = 0, p = 0, imageViewZoom = 0;
                    Int32.TryParse(Request["x"], out x);
                    Int32.TryParse(Request["y"], out y);
                    Int32.TryParse(Request["p"], out p);
                    if (p == 0) { p = 1; }
                    Int32.TryParse(Request["iv"], out imageViewZoom);    //zoom
                    if (imageViewZoom == 0) { imageViewZoom = -1; }

                    this.PageNum = p;

                    ZoomList.Items.Clear();
                    // The "default" entry has value -1, so choosing it and pressing Change also
                    // runs SetZoom's fit-to-tile branch.
                    ZoomList.Items.Add(new ListItem(StringTable.GetString("DEFAULT"), "-1"));
                    ZoomList.Items.Add(new ListItem("10%", "10"));
                    ZoomList.Items.Add(new ListItem("25%", "25"));
                    ZoomList.Items.Add(new ListItem("50%", "50"));
                    ZoomList.Items.Add(new ListItem("75%", "75"));
                    ZoomList.Items.Add(new ListItem("100%", "100"));

                    // Record recents
                    UserSettings userSettings = waSession.ConnectionManager.GetUserSettings(repos);
                    Obnevio.WebAccess.Common.EntryHelper.RecordRecentEntry(repos, userSettings, this.Path, false);

                    LFDocumentPages pages = waSession.GetPages(this.RepositoryName, this.EntryID);

                    this.TotalPages = pages.Count;
                    // Width of the page box in characters is the digit count of TotalPages plus
                    // one: 12 pages gives ceil(log10 12) = 2, so 3; 10 pages gives 1 + 1 = 2.
                    PageInput.Size = Convert.ToInt32(Math.Ceiling(Math.Log10(this.TotalPages)))+1;
                    
                    // Must run before SetZoom and SetPosition, which read Width, Height and the
                    // DPI values it stores, and it decides ImagePanel visibility checked just
                    // below.
                    CalculateDimensions(pages);

                    LFPage page = pages[PageNum];

                    // The text view link appears only when the page has text.
                    ViewTextLink.Visible = (page.TextSize > 0);

                     // We might not have an image for this page, so we need this check
                    if (ImagePanel.Visible)
                    {
                        // SetZoom ends by calling SetPosition, which builds the tile; the explicit
                        // SetPosition then clamps the requested x and y against the scale just
                        // chosen.
                        SetZoom(imageViewZoom);
                        SetPosition(x, y);
                    }
                    else
                    {
                        // With no image, SetZoom is not called, so the links to the other views
                        // are set here instead.
                        ViewTextLink.HRef = String.Format("DocumentView.aspx?db={0}&id={1}&p={2}&showtext=1&s={3}", this.RepositoryName, this.EntryID, this.PageNum, DocScale.ToString());
                        
                        ViewPagesLink.HRef = String.Format("DocumentView.aspx?db={0}&id={1}&p={2}&s={3}", this.RepositoryName, this.EntryID, this.PageNum, DocScale.ToString());
                        ViewMetadataLink.HRef = String.Format("MetadataView.aspx?db={0}&id={1}&s={2}", this.RepositoryName, this.EntryID, DocScale.ToString());
                        ViewThumbnailsLink.HRef = String.Format("ThumbnailView.aspx?db={0}&id={1}&s={2}", this.RepositoryName, this.EntryID, DocScale.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
            finally
            {
                if (doc != null) { doc.Dispose(); }
            }
        }

        /// <summary>
        /// Builds the tile image URL, its shown size and every navigation link from the current X,
        /// Y, Scale and PageNum. SetPosition calls it, so it always sees a clamped position.
        /// </summary>
        protected void ConfigureImageTile()
        {
            // The Ticks value makes each tile URL distinct, so the browser requests a fresh tile
            // after every change rather than reusing a cached one.
            TileImg.Src = String.Format("ImageViewTile.aspx?x={0}&y={1}&db={2}&iv={3}&ro={7}&d={4}&p={5}&time={6}", X, Y, RepositoryName, Scale, EntryID, PageNum, DateTime.Now.Ticks, Rotation);
            if (!String.IsNullOrEmpty(this.SearchHandle)){TileImg.Src += "&search="+this.SearchHandle;}

            TileImg.Alt = String.Format(StringTable.GetString("DOCPAGE_TITLE_FORMATTER"), EntryName, PageNum) + ": " + X + "|" + Y;
            TileImg.Attributes["title"] = TileImg.Alt;

            // Builds a template in two passes: the first Format writes the literal placeholders
            // {0}, {1} and {2} for x, y and zoom and fills in the fixed values, and the zoom links
            // fill the placeholders below.
            string query =
                    String.Format("ImageView.aspx?x={0}&y={1}&db={2}&id={3}&p={4}&iv={5}", "{0}", "{1}", this.RepositoryName,
                    this.EntryID, this.PageNum, "{2}");
            if(!String.IsNullOrEmpty(this.SearchHandle)) {query += "&search="+this.SearchHandle;}
            // Zooming in keeps the tile centred. At Scale 50 the tile covers 20000/50 = 400 image
            // pixels, centre X+200; at 100 it covers 200, so the new corner is X + 20000/(2*2*50)
            // = X+100, and the centre stays X+200.
            ZoomInLink.HRef = String.Format(query,
                                    Convert.ToInt32(X + TILESIZE * 100 / (ZOOM_FACTOR*2 * (double)Scale)),
                                    Convert.ToInt32(Y + TILESIZE * 100 / (ZOOM_FACTOR*2 * (double)Scale)),
                                    Scale * ZOOM_FACTOR);
            // Zooming out moves the corner back by 20000/(2*Scale), 200 at Scale 50, so at 25 the
            // 800-pixel view stays centred; the corner is floored at 0. The new scale uses integer
            // division, so 9 becomes 4.
            ZoomOutLink.HRef = String.Format(query,
                                    Math.Max(Convert.ToInt32(X - TILESIZE * 100 / (ZOOM_FACTOR * (double)Scale)), 0),
                                    Math.Max(Convert.ToInt32(Y - TILESIZE * 100 / (ZOOM_FACTOR * (double)Scale)), 0),
                                    Convert.ToInt32(Scale / ZOOM_FACTOR));

            WebAccessSession waSession = WebAccessSession.GetSessionObject();
            LFDocumentPages pages = waSession.GetPages(this.RepositoryName, this.EntryID);
            LFPage page = pages[PageNum];

            float xDPI, yDPI;
            GetDPIFromPage(page, out xDPI, out yDPI);

            int width = Width;
            int height = Height;
            // The axis with the lower DPI is stretched by the DPI ratio so the page keeps its
            // physical proportions. With xDPI 200 and yDPI 400 the width is doubled and the height
            // unchanged.
            int zoomWidth = (int)(width * (float)Scale / 100 * (yDPI>xDPI ? (yDPI / xDPI) : 1));
            int zoomHeight = (int)(height * (float)Scale / 100 * (xDPI>yDPI ? (xDPI / yDPI) : 1));
            int imgWidth = zoomWidth;
            int imgHeight = zoomHeight;
            // Once the zoomed page covers a full tile in both directions, the shown tile is
            // TILESIZE on a side, stretched by the same DPI ratio; a smaller page is shown whole
            // at its zoomed size.
            if (zoomHeight >= TILESIZE && zoomWidth >= TILESIZE)
            {
                imgWidth = (int)(TILESIZE * (yDPI > xDPI ? (yDPI / xDPI) : 1));
                imgHeight = (int)(TILESIZE * (xDPI > yDPI ? (xDPI / yDPI) : 1));
            }

            // If the shorter side is still larger than TILESIZE, both sides are scaled down so
            // that side equals TILESIZE; a 400x200 result has a shorter side of 200 and stays
            // 400x200.
            float minDim = Math.Min(imgWidth, imgHeight);
            TileImg.Height = minDim <= TILESIZE ? imgHeight : (int)Math.Floor(imgHeight * (TILESIZE / minDim));
            TileImg.Width = minDim <= TILESIZE ? imgWidth : (int)Math.Floor(imgWidth * (TILESIZE / minDim));

            PageInput.Value = PageNum.ToString();
            PageNumSpan.InnerText = TotalPages.ToString();
            // Page links carry the current Scale as the zoom but no x or y, so the next page keeps
            // the zoom and opens at its top-left corner.
            PreviousLink.HRef = String.Format("ImageView.aspx?db={0}&id={1}&p={2}&iv={3}&s={4}", this.RepositoryName, this.EntryID, PageNum - 1, Scale.ToString(), DocScale.ToString());
            NextLink.HRef = String.Format("ImageView.aspx?db={0}&id={1}&p={2}&iv={3}&s={4}", this.RepositoryName, this.EntryID, PageNum + 1, Scale.ToString(), DocScale.ToString());

            if (!String.IsNullOrEmpty(this.SearchHandle))
            {
                PreviousLink.HRef += String.Format("&search={0}",this.SearchHandle);
                NextLink.HRef += String.Format("&search={0}", this.SearchHandle);
            }

            PreviousLink.Style["visibility"] = "visible";
            NextLink.Style["visibility"] = "visible";
            // The first page hides Previous and the last hides Next; a one-page document hides
            // both. The links are hidden rather than removed so the layout does not shift.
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
        /// Reads the page image's DPI into the output parameters, swapped for 90 or 270 degree
        /// rotations so they match the displayed orientation. Both default to 200 when the page has
        /// no image data.
        /// </summary>
        private static void GetDPIFromPage(LFPage page, out float xDPI, out float yDPI)
        {
            xDPI = 200;
            yDPI = 200;
            if (page.ImageSize > 0)
            {
                ILFImage image = page.Image;
                if (image != null)
                {
                    int rotation = (int)image.Rotation;
                    if (rotation == 0 || rotation == 180)
                    {
                        xDPI = (float)image.XDotsPerInch;
                        yDPI = (float)image.YDotsPerInch;
                    }
                    else
                    {
                        xDPI = (float)image.YDotsPerInch;
                        yDPI = (float)image.XDotsPerInch;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the current page's displayed width, height, DPI and rotation in ViewState, or
        /// switches to the no-image panel when the page has no image. Passing null fetches the
        /// pages from the session.
        /// </summary>
        protected void CalculateDimensions(LFDocumentPages pages)
        {
            if (pages == null)
            {
                WebAccessSession waSession = WebAccessSession.GetSessionObject();
                pages = waSession.GetPages(this.RepositoryName, this.EntryID);
            }
            LFPage page = pages[PageNum];

            LFSO91Lib.ILFImage image = page.Image;

            // On an empty image, Width, Height and DPI are left as they were, and callers skip
            // zoom and tile setup by checking ImagePanel.Visible.
            if (image.IsEmpty)
            {
                ImagePanel.Visible = false;
                NoImagePanel.Visible = true;
                return;
            }
            else
            {
                ImagePanel.Visible = true;
                NoImagePanel.Visible = false;
            }

            Height = image.Height;
            Width = image.Width;
            XDPI = image.XDotsPerInch;
            YDPI = image.YDotsPerInch;

            Rotation = (int)image.Rotation;

            // For a rotation of 90 or 270 degrees the displayed page is turned on its side, so
            // width and height, and the x and y DPI, trade places.
            if ((int)image.Rotation % 180 != 0)
            { // rotating by 90 swaps width and height
                Height = image.Width;
                Width = image.Height;
                int tmp = XDPI;
                XDPI = YDPI;
                YDPI = tmp;
            }
        }

        /// <summary>
        /// Kept only in fields, not in ViewState, so they hold a value only in a request where
        /// CalculateDimensions has run.
        /// </summary>
        private int XDPI
        {
            get;
            set;
        }

        private int YDPI
        {
            get;
            set;
        }

        #region ImagePosition

        /// <summary>
        /// Clamps the top-left corner (in image pixels) so the tile stays inside the page, stores
        /// it, fills the position boxes and rebuilds the tile. At Scale 50 the tile covers 20000/50
        /// = 400 pixels, so on a 1700-wide page x ranges from 0 to 1300.
        /// </summary>
        protected void SetPosition(int x, int y)
        {
            int pageMoveLength = Convert.ToInt32(Math.Floor(TILESIZE * 100 / (double)Scale));
            int maxXMove = this.Width - pageMoveLength;
            int maxYMove = this.Height - pageMoveLength;

            // When the whole page fits in one tile, the limit becomes 0 and the view is pinned to
            // the corner.
            if (maxXMove < 0) { maxXMove = 0; }
            if (maxYMove < 0) { maxYMove = 0; }

            if (x < 0) { x = 0; }
            if (x > maxXMove) { x = maxXMove; }
            if (y < 0) { y = 0; }
            if (y > maxYMove) { y = maxYMove; }

            this.X = x;
            // MaxX and MaxY mark the far edge of the view; their getters cap them at the page
            // width and height.
            this.MaxX = x + pageMoveLength;
            this.Y = y;
            this.MaxY = y + pageMoveLength;

            LeftInput.Value = X.ToString();
            TopInput.Value = Y.ToString();

            ConfigureImageTile();
        }

        /// <summary>
        /// Sets Scale as a percentage and selects it in the zoom list. A negative zoom, or one so
        /// small the page would not fill a tile, is replaced by the scale that fits the longer side
        /// into a tile.
        /// </summary>
        protected void SetZoom(int zoom)
        {
            int bigDim = Math.Max(this.Width, this.Height);
            // Smallest zoom at which the longer side still spans a tile: a 1700x2200 page gives
            // 20000/2200 = 9.
            int minImageSize = TILESIZE * 100 / bigDim;

            if (zoom < 0 || zoom < minImageSize)
            {
                zoom = 100;
                if (bigDim > TILESIZE)
                {
                    // For pages with unequal DPI, the fitted zoom is multiplied by the
                    // whole-number ratio of the larger DPI to the smaller, so 400 and 200 DPI
                    // double it; the result is then limited to 1 to 100.
                    float dpiRatio = (XDPI != 0 && YDPI != 0) ? (XDPI > YDPI ? XDPI / YDPI : YDPI / XDPI) : 1;
                    zoom = dpiRatio == 1 ? minImageSize : ((int)dpiRatio) * minImageSize;
                }
                zoom = Math.Min(100, Math.Max(1, zoom));                
            }
                        
            this.Scale = zoom;

            // A zoom not offered in the list, such as a fitted 9, is added as the list's first
            // item and selected, so the list always shows the scale in use.
            ListItem zoomItem = ZoomList.Items.FindByValue(zoom.ToString());

            if (zoomItem == null)
            {
                ZoomList.Items.Insert(0, new ListItem(zoom.ToString() + "%", zoom.ToString()));
                ZoomList.SelectedIndex = 0;
            }
            else
            {
                ZoomList.SelectedValue = zoom.ToString();
            }

            // Re-clamps the current position for the new scale, which also rebuilds the tile and
            // zoom links.
            SetPosition(X, Y);

            ViewTextLink.HRef = String.Format("DocumentView.aspx?db={0}&id={1}&p={2}&showtext=1&s={3}", this.RepositoryName, this.EntryID, this.PageNum, DocScale.ToString());
            
            ViewPagesLink.HRef = String.Format("DocumentView.aspx?db={0}&id={1}&p={2}&s={3}", this.RepositoryName, this.EntryID, this.PageNum, DocScale.ToString());
            ViewMetadataLink.HRef = String.Format("MetadataView.aspx?db={0}&id={1}&s={2}", this.RepositoryName, this.EntryID, DocScale.ToString());
            ViewThumbnailsLink.HRef = String.Format("ThumbnailView.aspx?db={0}&id={1}&s={2}", this.RepositoryName, this.EntryID, DocScale.ToString());
        }
        #endregion

        #region ViewStateProperties

        /// <summary>
        /// The properties below keep their values in ViewState so they survive postbacks; the
        /// number getters return 0 and most others null when unset.
        /// </summary>
        public String Path
        {
            get
            {
                if (this.ViewState["Path"] != null) { return (String)this.ViewState["Path"]; }
                return null;
            }
            set
            {
                this.ViewState["Path"] = value;
            }
        }

        public String EntryName
        {
            get
            {
                // Unset gives an empty string rather than null, so the breadcrumb and tile alt
                // text always have a value.
                if (((String)this.ViewState["EntryName"]) != null) { return (String)this.ViewState["EntryName"]; }
                return "";
            }
            set
            {
                this.ViewState["EntryName"] = value;
            }
        }

        public int TotalPages
        {
            get
            {
                if (this.ViewState["TotalPages"] != null) { return (int)this.ViewState["TotalPages"]; }
                return 0;
            }
            set
            {
                this.ViewState["TotalPages"] = value;
            }
        }

        public int EntryID
        {
            get
            {
                if (this.ViewState["ID"] != null) { return (int)this.ViewState["ID"]; }
                return 0;
            }
            set
            {
                this.ViewState["ID"] = value;
            }
        }

        /// <summary>
        /// When unset, falls back to the repository the session is logged into, else to the default
        /// repository, and stores the result so later reads skip the lookup.
        /// </summary>
        public String RepositoryName
        {
            get
            {
                if (this.ViewState["RepositoryName"] != null) { return (String)this.ViewState["RepositoryName"]; }

                ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(this.Session);

                String repName = connectionManager.GetLoggedInRepositoryName();
                if (String.IsNullOrEmpty(repName) ||
                        !ConnectionManager.IsLoggedIn(repName, this.Session))
                {
                    repName = connectionManager.GetDefaultRepositoryName();
                }
                this.ViewState["RepositoryName"] = repName;

                return repName;
            }
            set
            {
                this.ViewState["RepositoryName"] = value;
            }
        }

        public int PageNum
        {
            get
            {
                if (this.ViewState["PageNum"] != null) { return (int)this.ViewState["PageNum"]; }
                return 0;
            }
            set
            {
                this.ViewState["PageNum"] = value;
            }
        }

        public int Rotation
        {
            get
            {
                if (this.ViewState["PageRotation"] != null) { return (int)this.ViewState["PageRotation"]; }
                return 0;
            }
            set
            {
                this.ViewState["PageRotation"] = value;
            }
        }

        public int Y
        {
            get
            {
                if (this.ViewState["Y"] != null) { return (int)this.ViewState["Y"]; }
                return 0;
            }
            set
            {
                this.ViewState["Y"] = value;
            }
        }

        public int MaxY
        {
            get
            {
                // Capped at Height on read, so a view larger than the page reports the page edge.
                if (this.ViewState["MaxY"] != null) { return Math.Min((int)this.ViewState["MaxY"], this.Height); }
                return 0;
            }
            set
            {
                this.ViewState["MaxY"] = value;
            }
        }

        public int Height
        {
            get
            {
                if (this.ViewState["Height"] != null) { return (int)this.ViewState["Height"]; }
                return 0;
            }
            set
            {
                this.ViewState["Height"] = value;
            }
        }

        public int X
        {
            get
            {
                if (this.ViewState["X"] != null) { return (int)this.ViewState["X"]; }
                return 0;
            }
            set
            {
                this.ViewState["X"] = value;
            }
        }

        public int MaxX
        {
            get
            {
                // Capped at Width on read, for the same reason as MaxY.
                if (this.ViewState["MaxX"] != null) { return Math.Min((int)this.ViewState["MaxX"], this.Width); }
                return 0;
            }
            set
            {
                this.ViewState["MaxX"] = value;
            }
        }

        public int Width
        {
            get
            {
                if (this.ViewState["Width"] != null) { return (int)this.ViewState["Width"]; }
                return 0;
            }
            set
            {
                this.ViewState["Width"] = value;
            }
        }

        /// <summary>
        /// Current zoom percentage for the image tile, separate from DocScale.
        /// </summary>
        public int Scale
        {
            get
            {
                if (this.ViewState["Scale"] != null) { return (int)this.ViewState["Scale"]; }
                return 0;
            }
            set
            {
                this.ViewState["Scale"] = value;
            }
        }

        public int DocScale
        {
            get
            {
                if (this.ViewState["DocScale"] != null) { return (int)this.ViewState["DocScale"]; }
                return 0;
            }
            set
            {
                this.ViewState["DocScale"] = value;
            }
        }

        public String SearchHandle
        {
            get
            {
                if (this.ViewState["SearchHandle"] != null) { return (String)this.ViewState["SearchHandle"]; }
                return null;
            }
            set
            {
                this.ViewState["SearchHandle"] = value;
            }
        }

        #endregion

        /// <summary>
        /// Applies the zoom chosen in the list; -1 fits the page. SetZoom already calls
        /// SetPosition, and this call clamps and builds the tile once more with the same X and Y.
        /// </summary>
        protected void ChangeZoomButton_Click(object sender, EventArgs e)
        {
            int zoom = int.Parse(ZoomList.SelectedValue);
            SetZoom(zoom);
            SetPosition(X, Y);
        }

        protected void ChangePositionButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Non-numeric input makes int.Parse throw, which the catch shows as the page
                // error; numbers out of range are clamped by SetPosition.
                int newX = int.Parse(LeftInput.Value), newY = int.Parse(TopInput.Value);

                SetPosition(newX, newY);
            }
            catch (System.Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
        }

        protected void TopLeftButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Converts the pan distance from screen to image pixels: at Scale 50, 180 screen
                // pixels become 360, always 20 screen pixels less than a tile, so the views
                // overlap.
                int pageMoveLength = Convert.ToInt32(Math.Floor(PAN_LENGTH * 100 / (double)Scale));

                SetPosition(this.X - pageMoveLength, this.Y);
            }
            catch (System.Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
        }

        protected void BottomLeftButton_Click(object sender, EventArgs e)
        {
            // The top and bottom button rows act the same, so each bottom handler calls its top
            // one.
            TopLeftButton_Click(sender, e);
        }

        protected void MoveUpButton_Click(object sender, EventArgs e)
        {
            try
            {
                int pageMoveLength = Convert.ToInt32(Math.Floor(PAN_LENGTH * 100 / (double)Scale));

                SetPosition(this.X, this.Y - pageMoveLength);
            }
            catch (System.Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
        }

        protected void MoveDownButton_Click(object sender, EventArgs e)
        {
            try
            {
                int pageMoveLength = Convert.ToInt32(Math.Floor(PAN_LENGTH * 100 / (double)Scale));

                SetPosition(this.X, this.Y + pageMoveLength);
            }
            catch (System.Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
        }

        protected void TopRightButton_Click(object sender, EventArgs e)
        {
            try
            {
                int pageMoveLength = Convert.ToInt32(Math.Floor(PAN_LENGTH * 100 / (double)Scale));

                SetPosition(this.X + pageMoveLength, this.Y);
            }
            catch (System.Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
        }

        protected void BottomRightButton_Click(object sender, EventArgs e)
        {
            TopRightButton_Click(sender, e);
        }

        /// <summary>
        /// Moves to the page typed in the box, clamped to 1 through TotalPages, then measures that
        /// page and rebuilds the view.
        /// </summary>
        protected void ChangePageButton_Click(object sender, EventArgs e)
        {
            int pageNum = this.PageNum;
            // TryParse sets pageNum to 0 on non-numeric input, overwriting the current page, so
            // bad input goes to page 1 after clamping.
            int.TryParse(PageInput.Value, out pageNum);
            if (pageNum > TotalPages) {pageNum = TotalPages;}
            if(pageNum < 1) {pageNum = 1;}
            this.PageNum = pageNum;

            WebAccessSession waSession = WebAccessSession.GetSessionObject();
            LFDocumentPages pages = waSession.GetPages(this.RepositoryName, this.EntryID);

            // The page size, image panel, text-link visibility, tile and links are refreshed here.
            CalculateDimensions(pages);
            LFPage page = pages[PageNum];
            ViewTextLink.Visible = (page.TextSize > 0);
            if (ImagePanel.Visible)
            {
                // Keeps the current zoom if one is set; SetZoom still replaces it with the fit
                // scale when it would be too small for the new page's size. X and Y carry over and
                // are clamped to the new page.
                SetZoom(Scale > 0 ? Scale : -1);
            }
            else
            {
                // With no image the metadata and thumbnail links are not set here; they keep what
                // earlier requests gave them.
                ViewTextLink.HRef = String.Format("DocumentView.aspx?db={0}&id={1}&p={2}&showtext=1&s={3}", this.RepositoryName, this.EntryID, this.PageNum, DocScale.ToString());
                ViewPagesLink.HRef = String.Format("DocumentView.aspx?db={0}&id={1}&p={2}&s={3}", this.RepositoryName, this.EntryID, this.PageNum, DocScale.ToString());
            }
        }

        protected void TopFlushLeftButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Jumps to the left edge and keeps the vertical position.
                SetPosition(0, this.Y);
            }
            catch (System.Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
        }

        protected void BottomFlushLeftButton_Click(object sender, EventArgs e)
        {
            TopFlushLeftButton_Click(sender, e);
        }

        protected void TopFlushRightButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Asks for x equal to the page width; SetPosition clamps it to the last corner
                // that keeps the tile inside the page, so the tile meets the right edge.
                SetPosition(this.Width, this.Y);
            }
            catch (System.Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
        }

        protected void BottomFlushRightButton_Click(object sender, EventArgs e)
        {
            TopFlushRightButton_Click(sender, e);
        }
    }
}
