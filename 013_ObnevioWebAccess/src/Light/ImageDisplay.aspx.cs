using LFSO91Lib;
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Imaging;
using Obnevio.WebAccess.Common.Util;
using System.Drawing.Imaging;
using System.Drawing;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Light
{
    /// <summary>
    /// Sends one document page as a JPEG. When horizontal and vertical dpi differ, one dimension is
    /// shrunk so the page displays with correct proportions.
    /// </summary>
    public class ImageDisplay : WebAccessPage
    {
        protected int RequestedRotation { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                Response.ContentType = "image/jpeg";
                Response.Expires = 0;
                // Unbuffered output streams the image as it is written. On an error, nothing is
                // sent and the error is only logged.
                Response.Buffer = false;

                RepositoryName = Request["db"];
                string idStr = Request["id"];
                if (!string.IsNullOrEmpty(idStr))
                {
                    EntryID = int.Parse(idStr);
                }
                // "r", "s" and "p" are required. A missing or non-numeric value throws, which is
                // logged by the catch below.
                RequestedRotation = int.Parse(Request["r"]);
                int scale = int.Parse(Request["s"]);
                int pageNumber = int.Parse(Request["p"]);
                string searchText = Request["search"];
                float dpiRatioXY = GetDpiRatioXY(this.RepositoryName, this.EntryID, pageNumber);
                // A correction factor of at least 1. Example: ratios 2 and 0.5 both give 2.
                float dpiRatioCF = dpiRatioXY >= 1 ? dpiRatioXY : 1 / dpiRatioXY;

                // Process the image size to account for non-square dpi.
                if (dpiRatioCF > 1)
                {
                    // The scale is raised so the later shrink along one axis keeps the requested
                    // size, capped at 100. Example: scale 40 with factor 1.5 becomes 60.
                    scale = (int)Math.Min(100, Math.Ceiling(scale * dpiRatioCF));
                }

                // Get the filepath of the tile
                string filePath = BitmapCache.GetCache(Session)
                    .GetBitmapCacheEntryPath(
                        this.RepositoryName, null,
                        this.RequestedRotation, 
                        scale * 100, this.EntryID, 
                        pageNumber, searchText, DateTime.Now.Ticks);

                // With equal dpi, the bitmap is sent as is and disposed by the using block.
                // Otherwise it is disposed unused.
                Bitmap bitmap = new Bitmap(filePath);

                // If there is no need for a dpi-adjustment, send the bitmap directly
                if (dpiRatioXY == 1)
                {
                    using (bitmap)
                    {
                        bitmap.Save(Response.OutputStream, ImageFormat.Jpeg);
                    }
                }
                else
                {
                    // If a dpi-adjustment is required,
                    // load the image into a bitmap processor.
                    // (This is a special case, so we don't bother checking the
                    //  image server process count here first.)
                    bitmap.Dispose();
                    WebAccessSession was = WebAccessSession.GetSessionObject(this.Session);
                    BitmapProcessor bitmapProcessor = new BitmapProcessor();
                    byte[] imageData;
                    try
                    {
                        bitmapProcessor.LoadBitmapRectFromPath(was, filePath, EntryID);
                        // Adjust the x or y dimension to scale for dpi.
                        if (dpiRatioXY != 1)
                        {
                            // Shrinks the higher-dpi axis by the factor. Example: X/Y ratio 2 on a
                            // 1000x800 image gives 500x800.
                            int resizeHeight = dpiRatioXY > 1 ? bitmapProcessor.imgHeight : (int)Math.Floor(bitmapProcessor.imgHeight / dpiRatioCF);
                            int resizeWidth = dpiRatioXY > 1 ? (int)Math.Floor(bitmapProcessor.imgWidth / dpiRatioCF) : bitmapProcessor.imgWidth;
                            bitmapProcessor.Resize(resizeWidth, resizeHeight, true);
                        }
                        imageData = bitmapProcessor.GetData();
                    }
                    finally
                    {
                        if (bitmapProcessor != null) bitmapProcessor.Dispose();
                    }

                    Response.OutputStream.Write(imageData, 0, imageData.Length);
                }
            }
            catch (Exception iex)
            {
                System.Text.StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("{0}: Session {1}: URL: {2} Imaging exception.", DateTime.Now, this.Session.SessionID, this.Request.RawUrl));
                for (Exception innerEx = iex; innerEx != null; innerEx = innerEx.InnerException)
                {
                    sb.AppendLine(string.Format(StringTable.GetString("TILE_DATA_SESSION_ERROR_FORMATTER_TWO"), innerEx.Message));
                    sb.AppendLine(string.Format(StringTable.GetString("TILE_DATA_SESSION_ERROR_FORMATTER_THREE"), innerEx.StackTrace));
                }
                Obnevio.WebAccess.Common.Logger.LogMessage(Logger.LogLevel.Error, sb.ToString());
            }
        }

        /// <summary>
        /// Gets the dpi ratio (X/Y dpi) for an entry.
        /// </summary>
        private float GetDpiRatioXY(string reposName, int docId, int pageNum)
        {
            WebAccessSession was = WebAccessSession.GetSessionObject();
            was.ConnectionManager.GetRepositoryByName(reposName, false);

            ILFEntry entry = was.OpenEntries.OpenEntry(reposName, docId, OpenOption.ReadOnly, ShortcutOption.Default);
            if (entry.IsShortcut)
            {
                entry = (ILFEntry)((LFShortcut)entry).EntryReferenced;
            }
            float dpiRatio = 1;
            try
            {
                LFDocumentPages pages = was.GetPages(reposName, docId);
                LFPage page = pages[pageNum];

                if (page.Image.XDotsPerInch != 0 && page.Image.YDotsPerInch != 0)
                {
                    dpiRatio = ((float)page.Image.XDotsPerInch) / page.Image.YDotsPerInch;
                    // If the document has been rotated an odd number of times, take the inverse of the ratio
                    if (RequestedRotation % 180 != 0)
                    {
                        dpiRatio = 1 / dpiRatio;
                    }
                }
            }
            catch (Exception)
            { }
            return dpiRatio;
        }

        #region View State Properties
        public int EntryID
        {
            get
            {
                if (this.ViewState["ID"] != null)
                {
                    return (int)this.ViewState["ID"];
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                this.ViewState["ID"] = value;
            }
        }

        /// <summary>
        /// Without a view-state value, it uses the logged-in repository. If that is not logged in,
        /// it uses the default repository. The result is cached in view state.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if (this.ViewState["RepositoryName"] != null)
                {
                    return (string)this.ViewState["RepositoryName"];
                }
                else
                {
                    ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Session);

                    // First, try to return the logged in repository name
                    // (because this is the repository that the session object
                    //  dedicates itself toward).
                    string reposName = cm.GetLoggedInRepositoryName();
                    // If we are not logged in, just go to the default repository.
                    if (string.IsNullOrEmpty(reposName) || !ConnectionManager.IsLoggedIn(reposName, this.Session))
                    {
                        reposName = cm.GetDefaultRepositoryName();
                    }

                    this.ViewState["RepositoryName"] = reposName;
                    return reposName; 
                }
            }
            set
            {
                this.ViewState["RepositoryName"] = value;
            }
        }
        #endregion
    }
}
