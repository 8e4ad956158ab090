using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Web;

using Obnevio.WebAccess;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using DocumentProcessor91;
using Obnevio.Imaging;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess
{
    /// <summary>
    /// This is a class of thumbnail class
    /// </summary>
    public class Thumbnail : WebAccessPage
    {
        private const int THUMB_CHARS = 150;
        private const int THUMB_WIDTH = 100;
        private const int THUMB_HEIGHT = 120;
        ///By default height for image thumbnail is 120.
        private const int IMGTHUMB_SIZE = 120;
        
        /// <summary>
        /// The OnLoad method is used to make a picture of thumbnail from file
        /// </summary> 
        /// <param name="e">EventArgs</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The cache is private, so only the user's browser keeps the thumbnail, for two hours.
            Response.Cache.SetCacheability(HttpCacheability.Private);
            Response.Cache.SetExpires(DateTime.Now.AddHours(2));
            WriteThumbnailData(Response.OutputStream);
            // Ends the response here so nothing after the image is added to the PNG.
            Response.End();
        }

        /// <summary>
        /// This method is used to make a unique ID
        /// </summary>
        /// <param name="repository">string</param>
        /// <param name="id">int</param>
        protected string makeUID(string repository, int id)
        {
            // Example: repository "Main" with id 42 gives "Main:42".
            return repository + ":" + id;
        }
        /// <summary>
        /// This method is used to make a thumbnail file and store that to specific file stream.
        /// </summary>
        /// <param name="output">Stream</param>
        protected void WriteThumbnailData(System.IO.Stream output)
        {

            //get the appropriate connection
            string repName = System.Web.HttpContext.Current.Request.QueryString["repoName"];
            // A missing "documentId" converts to 0, but text that is not a number throws here, before the
            // error-image handler is in place.
            int docID = Convert.ToInt32(System.Web.HttpContext.Current.Request.QueryString["documentId"]);
            string pageNum = System.Web.HttpContext.Current.Request.QueryString["pageNum"];
            string v = Request["versionNum"];
            // With no "versionNum" value, version 0 is requested.
            int versionNumber = string.IsNullOrEmpty(v) ? 0 : int.Parse(v);
            ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
            LFSO91Lib.LFDatabase db = UtilClass.CloneDatabase(cm.GetRepositoryByName(repName, false));
            // Returns with an empty body, and the page still ends the response in OnLoad.
            if (db == null)
            {
                return; //say sorry
            }

            if (!ConnectionManager.IsLoggedIn(db))
            {
                try
                {
                    string profile = System.Web.HttpContext.Current.Request.QueryString["profile"];
                    cm.AutoLogon(repName, profile, Request, Response);
                }
                catch
                {
                    // A failed auto-logon returns 401 only when the Send401 marker is set in
                    // Context.Items. Otherwise it returns an empty 200 response.
                    if (Context.Items["Send401"] != null)
                    {
                        Response.StatusCode = 401;
                        Response.StatusDescription = "Unauthorized";
                        return;
                    }
                    else
                    {
                        return;
                    }
                }
            }

            try
            {
                string uid = makeUID(repName, docID);

                WebAccessSession session = WebAccessSession.GetSessionObject();

                LFSO91Lib.LFDocumentPages pages = session.GetPages(repName, docID, versionNumber);
                if (pages == null)
                {
                    return;
                }

                // The pages collection is passed by ref because RetrievePage can reload it and
                // give back a fresh one.
                LFSO91Lib.LFPage pageToProcess = RetrievePage(pageNum, ref pages, session);
                LFSO91Lib.ILFImage lfimg = pageToProcess.Image;

                //This block draws text on screen instead of a thumbnail if there is no image.
                if (lfimg.IsEmpty)
                {
                    // Clears any buffered output so the PNG is the only content sent.
                    Response.Clear();
                    Response.ContentType = "image/png";
                    bool hasContent = false;
                    string strOutput = StringTable.GetString("THERE_IS_NO_TEXT_OR_IMAGE_FOR_PAGE") + " " + pageNum;
                    SolidBrush redBrush = new SolidBrush(Color.Maroon);
                    // When the page has text, that text replaces the "no text or image" message
                    // and is drawn in black. Otherwise the message is drawn in maroon.
                    if (pageToProcess.TextSize > 0)
                    {
                        hasContent = true;
                        LFSO91Lib.ILFText pText = pageToProcess.Text;
                        strOutput = pText.Text;
                        // Cuts the text to THUMB_CHARS characters and adds an ellipsis so it fits
                        // the 100x120 tile.
                        if (strOutput.Length > THUMB_CHARS)
                        {
                            //show only THUMBS_CHARS characters
                            strOutput = strOutput.Substring(0, THUMB_CHARS) + "...";
                        }
                    }
                    System.Drawing.Bitmap imgTemp = new System.Drawing.Bitmap(THUMB_WIDTH, THUMB_HEIGHT);
                    Graphics g = System.Drawing.Graphics.FromImage(imgTemp);
                    Font fntText = new Font("Arial", 7, FontStyle.Regular);
                    SolidBrush txtBrush = new SolidBrush(Color.Black);
                    g.Clear(Color.White);
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
                    // Leaves a 5-pixel margin on every side, so the drawing area is 90x110.
                    g.DrawString(strOutput, fntText, hasContent ? txtBrush : redBrush, new RectangleF(5, 5, THUMB_WIDTH - 10, THUMB_HEIGHT - 10));
                    System.IO.MemoryStream memStream = new System.IO.MemoryStream();
                    using (memStream)
                    {
                        using (imgTemp)
                        {
                            imgTemp.Save(memStream, ImageFormat.Png);
                            memStream.WriteTo(Response.OutputStream);
                        }
                    }

                    txtBrush.Dispose();
                    redBrush.Dispose();
                    fntText.Dispose();
                    g.Dispose();

                    return;
                }
                
                Response.ContentType = "image/png";

                DocumentExporter exporter = new DocumentExporterClass();
                // Only the requested page is marked, so the exporter outputs just that page.
                pages.UnmarkAllPages();
                pages.MarkPage(pageToProcess);
                exporter.AddSourcePages(pages);
                exporter.Format = Document_Format.Document_Format_PNG;
                // The embedded preview is only tried when the pixels are square. Otherwise its
                // aspect ratio would be wrong and the page must be scaled here.
                bool createThumb = lfimg.XDotsPerInch != lfimg.YDotsPerInch;

                try
                {
                    if (!createThumb)
                    {
                        // Try to grab embedded thumbnail since we're not changing pixel ratio
                        exporter.Thumbnail = true;
                        byte[] imgData = (byte[])exporter.Export();

                        System.IO.BinaryWriter w = new System.IO.BinaryWriter(output);
                        w.Write(imgData);
                    }
                }
                catch (Exception) //no embedded thumbnails are available, so we'll generate ourselves
                {
                    // Reached when the embedded export throws. Any bytes already written by the
                    // embedded path stay in the output, and the generated image would follow them.
                    createThumb = true;
                }

                if (createThumb)
                {
                    exporter.Thumbnail = false;
                    //store height, width, and resolutions of the image
                    bool rotate180 = (lfimg.Rotation == LFSO91Lib.Rotation_Amount.Rotation_90 ||
                                      lfimg.Rotation == LFSO91Lib.Rotation_Amount.Rotation_270);
                    // A 90 or 270 degree rotation swaps width and height, and also swaps the X and
                    // Y resolutions, so the thumbnail follows the page as it is shown.
                    int imgHeight = (rotate180) ? lfimg.Width : lfimg.Height;
                    int imgWidth = (rotate180) ? lfimg.Height : lfimg.Width;
                    int imgXRes = (rotate180) ? lfimg.YDotsPerInch : lfimg.XDotsPerInch;
                    int imgYRes = (rotate180) ? lfimg.XDotsPerInch : lfimg.YDotsPerInch;
                    float xRatio = 1;
                    float yRatio = 1;
                    //this block of code is to calculate the width and height of the image after the resolution changes
                    if (imgHeight != 0 && imgWidth != 0 && imgXRes != 0 && imgYRes != 0) {
                        //if horizontal resolution < vertical resolution, we want to stretch its width
                        if (imgXRes < imgYRes)
                        {
                            // Widens the pixel width to the finer vertical resolution so the page
                            // keeps its real proportions. Example: 1700 px at 100x200 dpi becomes
                            // 3400. The multiply runs before the divide, so int overflow is
                            // possible for very large pages.
                            imgWidth = imgWidth * imgYRes / imgXRes;
                            xRatio = (float)imgXRes / imgYRes;
                            yRatio = (float)imgYRes / imgXRes;
                        }
                        else //otherwise, we want to stretch the height
                        {
                            // Also covers equal resolutions, where the height is left unchanged
                            // because the factor is 1. Example: 2200 px at 200x100 dpi becomes
                            // 4400.
                            imgHeight = imgHeight * imgXRes / imgYRes;
                            xRatio = (float)imgXRes / imgYRes;
                            yRatio = (float)imgXRes / imgYRes;
                        }
                        double percent = 0;
                        //this block of code tells us that if the width of the new image is larger than the height, we will calculate
                        //percent as IMGTMB_SIZE/width, and vice versa
                        if (imgHeight > imgWidth)
                        {
                            // Scales the longer side down to IMGTHUMB_SIZE. Example: a height of
                            // 4400 gives 120/4400, about 0.0273.
                            percent = ((double)IMGTHUMB_SIZE / (double)imgHeight);
                        }
                        else
                        {
                            percent = ((double)IMGTHUMB_SIZE / (double)imgWidth);
                        }
                        //Sets the scale of the thumbnail so that its larger dimension is IMGTHUMB_SIZE.
                        exporter.Scale = Convert.ToInt32(percent * 100 * 100);
                    }
                    else  //when we can't not calculate the resolution, we will get width and height from exporter
                    {
                        // This first Scale value is overwritten a few lines later. If the exporter
                        // reports a zero, percent stays 0 and the scale becomes 0.
                        exporter.Scale = 600;
                        double percent = 0;
                        int imageXResolution = exporter.get_ImageXResolution(pageToProcess);
                        int imageYResolution = exporter.get_ImageYResolution(pageToProcess);
                        imgWidth = exporter.get_ImageWidth(pageToProcess);
                        imgHeight = exporter.get_ImageHeight(pageToProcess);
                        if (imageXResolution != 0 && imageYResolution != 0 && imgWidth != 0 && imgHeight != 0) {
                            if (imageXResolution < imageYResolution)
                            {
                                imgWidth = imgWidth * imageYResolution / imageXResolution;
                                xRatio = (float)imageXResolution / (float)imageYResolution;
                                yRatio = (float)imageYResolution / (float)imageXResolution;
                            }
                            else
                            {
                                imgHeight = imgHeight * imageXResolution / imageYResolution;
                                xRatio = (float)imageXResolution / (float)imageYResolution;
                                yRatio = (float)imageXResolution / (float)imageYResolution;
                            }

                            if (imgHeight > imgWidth)
                            {
                                percent = ((double)IMGTHUMB_SIZE / (double)imgHeight);
                            }
                            else
                            {
                                percent = ((double)IMGTHUMB_SIZE / (double)imgWidth);
                            }
                        }
                        
                        // When a resolution or size is zero, xRatio and yRatio stay 1.
                        exporter.Scale = Convert.ToInt32(percent * 100 * 100);
                    }

                    // The scale never exceeds 100 percent.
                    exporter.Scale = (int)Math.Min(10000, Math.Ceiling(exporter.Scale * yRatio));
                    byte[] imageData = (byte[])exporter.Export();


                        // If the resize fails, the unresized export is written out instead.
                        try {
                            //this piece of code is used to rectify thumbnails' inappropriate height-width ratio when its horizontal resolution is larger than the vertical.
                            using (LfiBitmapSource source = new LfiWriteableBitmap(imageData))
                            {
                                // Narrows the decoded bitmap by dividing one side by yRatio and
                                // keeping the other. When xRatio > 1 the width is divided;
                                // otherwise the height is. Flooring means the result never exceeds
                                // the exported size.
                                int width = xRatio > 1 ? (int)Math.Floor((double)(source.PixelWidth / yRatio)) : source.PixelWidth;
                                int height = xRatio > 1 ? source.PixelHeight : (int)Math.Floor((double)(source.PixelHeight / yRatio));

                                using (var scaled = new LfiResizedBitmap(source, width, height, LfiResizeOptions.HighQuality))
                                {
                                    var frame = new LfiBitmapFrame(scaled);

                                    var encoder = new LfiBitmapEncoder(LfiContainerFormat.Png)
                                    {
                                        Frames = new System.Collections.Generic.List<LfiBitmapFrame> { frame },
                                    };

                                    // Encodes the resized frame into the imageData array, which is
                                    // then written below.
                                    encoder.Save(imageData);
                                }
                            }
                        }
                        catch (Exception) 
                        {
                            // If there's any problem, don't worry.
                            // Default outputing image data will still happen.
                        }

                        System.IO.BinaryWriter w = new System.IO.BinaryWriter(output);
                        w.Write(imageData);
                }
            }
            catch (Exception exc)
            {
                // Clears any partial image already buffered so the error tile is sent on its own.
                Response.Clear();
                Response.ContentType = "image/png";

                // The standardized exception's message is drawn onto the tile, so it is visible to
                // the user.
                Exception e = ErrorHandler.Standardize(exc);

                System.Drawing.Bitmap imgTemp = new System.Drawing.Bitmap(THUMB_WIDTH, THUMB_HEIGHT);
                Graphics g = System.Drawing.Graphics.FromImage(imgTemp);
                Font fntText = new Font("Arial", 8, FontStyle.Regular);
                SolidBrush txtBrush = new SolidBrush(Color.Maroon);
                g.Clear(Color.White);
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
                g.DrawString(string.Format("Page {0} Error: {1}", pageNum, e.Message), fntText, txtBrush, new RectangleF(5, 5, THUMB_WIDTH - 10, THUMB_HEIGHT - 10));
                System.IO.MemoryStream memStream = new System.IO.MemoryStream();
                using (memStream)
                {
                    using (imgTemp)
                    {
                        imgTemp.Save(memStream, ImageFormat.Png);
                        memStream.WriteTo(Response.OutputStream);
                    }
                }
                txtBrush.Dispose();
                txtBrush.Dispose();
                fntText.Dispose();
                g.Dispose();
            }
        }




        /// <summary>
        /// This is a private method, which is used to retrieve a document page.
        /// </summary>
        /// <param name="pageNum">string </param>
        /// <param name="lfpages">LFSO91Lib.LFDocumentPages </param>
        /// <param name="WASession">Obnevio.WebAccess.WebAccessSession </param>
        private static LFSO91Lib.LFPage RetrievePage(string pageNum, ref LFSO91Lib.LFDocumentPages lfpages, WebAccessSession WASession)
        {
            // Allows one reload of the pages after the first failed lookup, so two attempts in
            // all. The exception from the last attempt is logged and rethrown.
            int tries = 1;

            while (tries >= 0)
            {
                try
                {
                    // The page number comes from the "p" query value. If it is missing or not
                    // numeric, the conversion throws, which uses up a retry.
                    return lfpages[Convert.ToInt32(pageNum)];
                }
                catch (Exception exc)
                {
                    WASession.ClearActivePages();
                    // This reload does not pass the version number, so the pages that come back
                    // may belong to a different version than the ones first requested.
                    lfpages = WASession.GetPages(lfpages.Database.Name, ((LFSO91Lib.ILFDocument)lfpages.Document).ID);
                    tries--;
                    if (tries < 0)
                    {
                        Logger.LogException(exc);
                        
                        throw;
                    }
                }
            }

            //unreachable code. This is just for compile pass
            return null;
        }
    }
}

namespace Obnevio.WebAccess.Light
{
    public class Thumbnail : Obnevio.WebAccess.Thumbnail
    {
        private const string SESSION_KEY = "WebAccessSession";

        protected override void OnLoad(EventArgs e)
        {
            // The light page fails fast if the session object has not been set up yet.
            if (Session[SESSION_KEY] == null)
            {
                throw new Exception("This session is not initialized.");
            }
            base.OnLoad(e);
        }
    }
}
