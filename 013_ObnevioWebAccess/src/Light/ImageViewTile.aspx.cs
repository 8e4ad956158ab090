/*
 * Serves one PNG tile of a document page image. OnInit registers BeginAsync as a
 * pre-render-complete task. BeginAsync runs ExtractImage synchronously and stores the bytes in
 * m_data; on failure it logs the error and leaves an empty array. OnPreRenderComplete then writes
 * m_data as the whole response. ExtractImage snaps the requested zoom to a cache key scale, crops
 * a region from the cached page bitmap and resizes it to tile size, correcting for pages whose
 * horizontal and vertical DPI differ.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Drawing;
using System.Drawing.Imaging;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.Imaging;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccess.Light
{
	public class ImageViewTile : ExpiringPage
    {
        /// <summary>
        /// Passed to SetCropPadding before the region is loaded; TILEDIM is the output tile edge in
        /// pixels when the page DPI is equal in both directions.
        /// </summary>
        protected int CROPPADDING;
        protected int TILEDIM = 200;

        #region Event Handlers
        /// <summary>
        /// Change a regular IPostbackEventHandler into an IPostbackAsyncEventHandler
        /// </summary>
        private IAsyncResult BeginAsync(object sender, EventArgs ea, AsyncCallback cb, object extraData)
        {
            // MyAsyncResult reports itself complete, so the work done below has already finished
            // when this method returns.
            MyAsyncResult iar = new MyAsyncResult();
            try
            {
                m_data = ExtractImage();
            }
            catch (Exception e)
            {
                System.Text.StringBuilder errorData = new System.Text.StringBuilder();
                errorData.AppendLine(string.Format(StringTable.GetString("TILE_DATA_SESSION_ERROR_FORMATTER"),
                    DateTime.Now,
                    Session.SessionID,
                    Request.RawUrl));
               
            
                // Logs each exception in the inner-exception chain with its message and stack
                // trace; the empty m_data then yields a response with no image bytes.
                for (Exception currEx = e; currEx != null; currEx = currEx.InnerException)
                {
                  errorData.AppendLine(string.Format(StringTable.GetString("TILE_DATA_SESSION_ERROR_FORMATTER_TWO"), currEx.Message));
                  errorData.AppendLine(string.Format(StringTable.GetString("TILE_DATA_SESSION_ERROR_FORMATTER_THREE"), currEx.StackTrace));
                }
                Logger.LogMessage(Logger.LogLevel.Error, errorData.ToString(), new object[0]);
                m_data = new byte[0];
            }
            return iar;
        }
        private void EndAsync(IAsyncResult res)
        {
        }

        private byte[] ExtractImage()
        {

            // Query values are parsed directly, so a missing or malformed value throws and is
            // logged by BeginAsync.
            int x = int.Parse(Request["x"]);
            int y = int.Parse(Request["y"]);
            String reposName = Request["db"];
            String searchToken = Request["pid"];
            int imageSize = int.Parse(Request["iv"]);
            int rotateOption = int.Parse(Request["ro"]);
            int docId = Convert.ToInt32(Request["d"]);
            int pageNum = Convert.ToInt32(Request["p"]);
            String fpiSearchString = Request["search"];
            long pageTime = long.Parse(Request["time"]);

            float ratio = GetDpiRatioXY(reposName, docId, pageNum);
            bool isRotation90 = IsRotation90(reposName, docId, pageNum);
            float largerRatio = ratio >= 1.0f ? ratio : (1.0f / ratio);
            // The zoom is enlarged by the larger DPI ratio before snapping, so the stretched axis
            // keeps enough pixels. Example: iv=50 with ratio 2 gives ceil(100), key scale 100;
            // iv=10 with ratio 1 gives key scale 25.
            int keyscale = CalculateKeyScale((int)Math.Ceiling(imageSize * largerRatio));

            // tileSize is the source-region edge, at key scale, that maps to one TILEDIM tile at
            // the requested zoom. Example: iv=10 and key 25 give a scale ratio of 2.5 and a
            // 500-pixel region. x and y are converted with x*keyscale/100, so at key 25 an x of
            // 400 starts at pixel 100.
            double scaleRatio = keyscale * 1.0 / imageSize;
            double tileSize = TILEDIM * scaleRatio;

            Rectangle rect = new Rectangle(Convert.ToInt32((x * keyscale) / 100), Convert.ToInt32((y * keyscale) / 100), Convert.ToInt32(tileSize), Convert.ToInt32(tileSize));

            // The cache key uses keyscale*100 and the other request values, so every zoom in the
            // same bucket reuses one cached bitmap.
            String cachepath = BitmapCache.GetCache(Session).GetBitmapCacheEntryPath(reposName, searchToken, rotateOption, keyscale * 100, docId, pageNum, fpiSearchString, pageTime);
            WebAccessSession session = WebAccessSession.GetSessionObject(Session);
            byte[] res;

            using (BitmapProcessor bmpProc = new BitmapProcessor())
            {
              bmpProc.SetCropPadding(CROPPADDING);
              bmpProc.LoadBitmapRectFromPath(session, cachepath, pageNum, rect);

              if (ratio != 1.0f)
              {
                  ResizeForMismatchedDPI(imageSize, ratio, largerRatio, tileSize, bmpProc, isRotation90);
              }
              else
              {
                  // With equal DPI the tile is a plain TILEDIM square; the last argument is true
                  // when the requested zoom is under 100.
                  bmpProc.Resize(TILEDIM, TILEDIM, imageSize < 100);
              }

              res = bmpProc.GetData();
            }

            return res;
        }

        /// <summary>
        /// A full region becomes TILEDIM on one side and floor(TILEDIM*largerRatio) on the other:
        /// ratio 2 gives 200 wide by 400 high, ratio 0.5 gives 400 wide by 200 high. A smaller edge
        /// region is first scaled so its shorter side is TILEDIM, then stretched. Example: 100 high
        /// by 50 wide scales by 4 to 400 by 200, and ratio 2 makes it 800 high.
        /// </summary>
        private void ResizeForMismatchedDPI(int scale, float ratio, float largerRatio, double tileSize, BitmapProcessor bmpProc, bool isRotation90)
        {
            int imgHeight = bmpProc.imgHeight;
            int imgWidth = bmpProc.imgWidth;

            if (imgHeight >= tileSize && imgWidth >= tileSize)
            {
                imgHeight = isRotation90 ? bmpProc.imgWidth : bmpProc.imgHeight;
                imgWidth = isRotation90 ? bmpProc.imgHeight : bmpProc.imgWidth;

                int largerResizeSize = (int)Math.Floor(TILEDIM * largerRatio);

                int newHeight = ratio > 1.0f ? largerResizeSize : TILEDIM;
                int newWidth = ratio > 1.0f ? TILEDIM : largerResizeSize;

                bmpProc.Resize(newWidth, newHeight, scale < 100);
            }
            else
            {
                float coversionRatio = TILEDIM / (float)Math.Min(imgHeight, imgWidth);

                int totalTileHeight = (int)(imgHeight * coversionRatio);
                int totalTileWidth = (int)(imgWidth * coversionRatio);

                int resizeHeight = ratio > 1.0f ? (int)(totalTileHeight * largerRatio) : totalTileHeight;
                int resizeWidth = ratio > 1.0f ? totalTileWidth : (int)(totalTileWidth * largerRatio);

                bmpProc.Resize(resizeWidth, resizeHeight, scale < 100);
            }


        }

        /// <summary>
        /// Returns true only when the page image is rotated 90 or 270 degrees; a page without an
        /// image or any exception gives false.
        /// </summary>
        private static bool IsRotation90(string reposName, int docId, int pageNum)
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            session.ConnectionManager.GetRepositoryByName(reposName, false);
            ILFEntry docEntry = session.OpenEntries.OpenEntry(reposName, docId, OpenOption.Default, ShortcutOption.Semantic);

            if (docEntry.IsShortcut)
                docEntry = (ILFEntry)(((LFShortcut)docEntry).EntryReferenced);

            try
            {
                //is this something we need to display?
                LFDocumentPages pages = session.GetPages(reposName, docId);
                LFPage page = pages[pageNum];

                if (page.Image != null)
                {
                    Rotation_Amount rotation = page.Image.Rotation;

                    if (rotation == Rotation_Amount.LF_ROTATE90 || rotation == Rotation_Amount.LF_ROTATE270)
                        return true;
                }
            }
            catch (Exception)
            { }

            return false;
        }

        /// <summary>
        /// Returns X DPI divided by Y DPI, inverted for 90 or 270 degree rotation since the axes
        /// swap: 200 by 100 DPI gives 2, or 0.5 when rotated. A zero DPI or any exception leaves 1.
        /// </summary>
        private static float GetDpiRatioXY(string reposName, int docId, int pageNum)
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            session.ConnectionManager.GetRepositoryByName(reposName, false);
            ILFEntry docEntry = session.OpenEntries.OpenEntry(reposName, docId, OpenOption.Default, ShortcutOption.Semantic);

            if (docEntry.IsShortcut)
                docEntry = (ILFEntry)(((LFShortcut)docEntry).EntryReferenced);

            float ratio = 1.0f;
            try
            {
                //is this something we need to display?
                LFDocumentPages pages = session.GetPages(reposName, docId);
                LFPage page = pages[pageNum];

                if (page.Image.XDotsPerInch != 0 && page.Image.YDotsPerInch != 0)
                {
                    ratio = (float)page.Image.XDotsPerInch / (float)page.Image.YDotsPerInch;

                    Rotation_Amount rotation = page.Image.Rotation;

                    if (rotation == Rotation_Amount.LF_ROTATE90 || rotation == Rotation_Amount.LF_ROTATE270)
                        ratio = 1.0f / ratio;

                }

            }
            catch (Exception)
            { }

            return ratio;
        }

        #endregion

        #region RenderComplete
        /// <summary>
        /// Tasks added with AddOnPreRenderCompleteAsync finish before this runs, so m_data is
        /// already set. Response.End stops further page output, leaving only the image bytes.
        /// </summary>
        protected override void OnPreRenderComplete(EventArgs e)
        {
            base.OnPreRenderComplete(e);

            Response.ContentType = "image/png";
            Response.Expires = 0;
            Response.Buffer = false;
            if (m_data.Length > 0)
            {
                Response.BinaryWrite(m_data);
            }
            Response.End();
        }
        #endregion

        #region Overridden methods


        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            AddOnPreRenderCompleteAsync(new BeginEventHandler(BeginAsync), new EndEventHandler(EndAsync));
        }

        #endregion

        #region Private methods

        #region Scale Calc: CalculateKeyScale
        /// <summary>
        /// No matter what scale the calling method wants, it will only receive 
        /// 4 different preset scale values
        ///     2, 6, 25, 100
        ///     
        /// This way, images will not need to be rescaled as often,
        /// increasing the efficiency of the cache
        /// </summary>
        protected int CalculateKeyScale(int scale)
        {
            // The checks run from the largest threshold down and the last match wins: 24 maps to
            // 25, 5 to 6, 1 to 2, and 25 or more to 100.
            int keyScale = 100;
            if (scale < 25)
                keyScale = 25;



            if (scale < 6)
                keyScale = 6;

            if (scale < 2)
                keyScale = 2;

            return keyScale;
        }
        #endregion

        #endregion
        #region ParameterList

        private byte[] m_data;

        #endregion
    }

    /// <summary>
    /// An already completed IAsyncResult: CompletedSynchronously and IsCompleted are always true,
    /// AsyncState is null, and reading AsyncWaitHandle throws.
    /// </summary>
    class MyAsyncResult : IAsyncResult
    {
        public object AsyncState
        {
            get { return null; }
        }

        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get { throw new Exception(StringTable.GetString("THE_METHOD_OR_OPERATION_IS_NOT_IMPLEMENTED")); }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }
    }
}
