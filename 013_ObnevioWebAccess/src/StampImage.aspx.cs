using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.Imaging;


namespace Obnevio.WebAccess {
    /// <summary>
    /// This class will generate an image (per URL parameters) for a stamp and/or black-dot overlaid FFIA
    /// </summary>
    public class StampImage : ExpiringPage {
        private const double EXCEL_THUMBNAIL_SIZE = 30d;

        protected string m_dbname;
        protected string m_stampid;
        protected string m_otsToken;
        protected bool m_isCommon;
        protected bool m_isPersonal;
        protected int m_color;
        protected int m_rotation;
        protected int m_docid;
        protected int m_page;
        protected int m_annid;
        protected bool m_inListView;
        protected bool m_inAllListView;

        /// <summary>
        /// This creates an image of a stamp and, if relevant, an FFIA
        /// </summary>
        /// <param name="e">Unused pass-through parameter</param>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            Response.ContentType = "image/bmp"; //any subclasses will need to override this in their OnLoad() call.
            Response.Expires = 0;
            ProcessQueryString();
            WriteStampData(Response.OutputStream);
        }

        /// <summary>
        /// Gets the parameters of our request
        /// </summary>
        protected void ProcessQueryString() {
            m_dbname = HttpContext.Current.Request.QueryString["r"];
            m_stampid = HttpContext.Current.Request.QueryString["i"];
            m_isCommon = HttpContext.Current.Request.QueryString["c"] == "1";
            // The "i" parameter is required; a missing value throws here before any image is
            // written. Personal stamp IDs carry a leading "P".
            m_isPersonal = m_stampid.ToUpper().StartsWith("P");
            // The "color" parameter is required; int.Parse throws if it is missing or not a
            // number.
            m_color = int.Parse(HttpContext.Current.Request.QueryString["color"]);
            if (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["ro"])) {
                m_rotation = int.Parse(HttpContext.Current.Request.QueryString["ro"]);
            }
            if (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["d"])) {
                m_docid = int.Parse(HttpContext.Current.Request.QueryString["d"]);
            }
            if (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["p"])) {
                m_page = int.Parse(HttpContext.Current.Request.QueryString["p"]);
            }
            if (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["annId"])) {
                // TryParse leaves m_annid at 0 on bad input, which turns off the annotation
                // fallback in WriteStampData.
                int.TryParse(HttpContext.Current.Request.QueryString["annId"], out m_annid);
            }
            m_otsToken = HttpContext.Current.Request.QueryString["ots"];
            if (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["lv"])) {
                m_inListView = true;
            }
            if (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["all"])) {
                m_inAllListView = true;
            }
        }

        /// <summary>
        /// This writes the stamp data with the given color, rotation
        /// </summary>
        /// <param name="output">Stream to write image to</param>
        protected void WriteStampData(Stream output) {
            //Get the separate r, g, b values, as integers, from the color
            int color = m_color;
            // Splits the low three bytes. Example: 0x0000FF (255) gives b=255, g=0, r=0. Values
            // above 0xFFFFFF leave r above 255, and negative values give negative parts;
            // Color.FromArgb below rejects both.
            int b = color % 256;
            color = (color - b) / 256;
            int g = color % 256;
            color = (color - g) / 256;
            int r = color;
            object data;
            ConnectionManager cm = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
            LFDatabase db = cm.GetRepositoryByName(m_dbname);
            try {
                if (m_isPersonal) {
                    // Drop the "P" prefix so only the numeric ID is parsed.
                    LFCommonStamp s = db.GetPersonalStampByID(int.Parse(m_stampid.Substring(1)));
                    data = s.Data;
                } else if (m_isCommon) {
                    LFCommonStamp s = db.GetPublicStampByID(int.Parse(m_stampid));
                    data = s.Data;
                } else if (string.IsNullOrEmpty(m_otsToken)) { // The else is inefficient, since we load the whole document and pages to get a stamp
                    WebAccessSession wsession = WebAccessSession.GetSessionObject();
                    LFDocumentPages pages = wsession.GetPages(m_dbname, m_docid);
                    LFPage p = pages[m_page];
                    LFStampAnnotation sa = (LFStampAnnotation)p.GetAnnotationByID(int.Parse(m_stampid));
                    data = sa.Data;
                } else {
                    // read the stamp data from the file that's store in Temp folder
                    string otsToken = Path.GetFileName(m_otsToken);
                    // Path.GetFileName has already removed any directory part of the token, so
                    // "..\x" becomes "x" and the read stays inside the temp directory.
                    string fileName = Path.Combine(Configuration.GetTempDirectoryPath(), otsToken);
                    data = File.ReadAllBytes(fileName);
                }
            } catch (Exception) {
                // Any failure above falls back to the page annotation named by annId. With annId 0
                // the data stays empty and nothing is drawn.
                WebAccessSession wsession = WebAccessSession.GetSessionObject();
                LFDocumentPages pages = wsession.GetPages(m_dbname, m_docid);
                LFPage p = pages[m_page];
                data = new byte[0];
                if (m_annid > 0) {
                    LFStampAnnotation sa = (LFStampAnnotation)p.GetAnnotationByID(m_annid);
                    data = sa.Data;
                }
            }
            // An empty body is returned when there is no stamp data.
            if (data == null || !(data is byte[]) || ((byte[])data).Length == 0) {
                Logger.LogMessage(Logger.LogLevel.Debug, "StampImage.aspx data is empty/null {0}/{1}/{2}", m_docid, m_page, m_stampid);
                return;
            }
            
            //Create a BMP header in a stream for a 2-color bitmap
            MemoryStream bmpDataStream = new MemoryStream();
            BinaryWriter mywriter = new BinaryWriter(bmpDataStream);       //write binary data to stream
            mywriter.Write(Convert.ToByte('B'));                        //bmp header
            mywriter.Write(Convert.ToByte('M'));

            mywriter.Write(Convert.ToInt32(0));                        //size of image file in bytes (unknown)
            mywriter.Write(Convert.ToInt16(0));                         //reserved
            mywriter.Write(Convert.ToInt16(0));                         //reserved
            // 62 = 14-byte file header + 40-byte info header + 2 palette entries of 4 bytes. The
            // stamp data must therefore begin with the info header and a two-colour palette.
            mywriter.Write(Convert.ToInt32(62));                       //offset to start of bitmap image

            mywriter.Write((byte[])data);                               //data (monochrome bitmap image)

            //Create a .NET image from the 2-color bitmap
            Bitmap bmp = null;
            try {
                bmp = new Bitmap(bmpDataStream);
            } catch (Exception) {
                // If the data will not parse behind the synthetic header, it is treated as a
                // complete image file.
                bmp = new Bitmap(new MemoryStream((byte[])data));
            }

            //Rotate stamp(s) to compensate for forced document rotation
            m_rotation %= 360;
            // Brings the rotation into 0..359. Example: -90 % 360 is -90, which becomes 270.
            if (m_rotation < 0) {
                m_rotation += 360;
            }
            // Any angle that is not a quarter turn is handled in two steps. The remainder is drawn
            // at an arbitrary angle first, then the rest is done as lossless quarter turns.
            // Example: 135 rotates 45 here and 90 below.
            if (m_rotation % 90 != 0) {
                bmp = rotateImage(bmp, m_rotation % 90);
            }
            m_rotation = (Convert.ToInt32(Math.Floor(m_rotation / 90d)) * 90);
            switch (m_rotation) {
                case 90:
                    bmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;
                case 180:
                    // 180 degrees is done as two quarter turns.
                    bmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    bmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;
                case 270:
                    bmp.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    break;
                default:
                    break;
            }

            //Load it into a .NET image
            MemoryStream tempOutputStream = new MemoryStream();
            // The image is round-tripped through GIF so that it reloads as an 8-bit indexed image.
            // The palette loop and the one-byte-per-pixel copy below depend on that format.
            bmp.Save(tempOutputStream, ImageFormat.Gif);
            bmp.Dispose();
            System.Drawing.Image gifImage = null;
            try {
                gifImage = System.Drawing.Image.FromStream(tempOutputStream);
            }
            catch (Exception ex) {
                gifImage = null;
                Logger.LogException(ex);
            }

            if (gifImage == null) {
                Logger.LogMessage(Logger.LogLevel.Debug, "StampImage.aspx gifImage is empty/null {0}/{1}/{2}", m_docid, m_page, m_stampid);
                return;
            }
            if (gifImage.Width == 0 || gifImage.Height == 0) {
                Logger.LogMessage(Logger.LogLevel.Debug, "StampImage.aspx gifImage has zero height or width {0}/{1}/{2}", m_docid, m_page, m_stampid);
                gifImage.Dispose();
                return;
            }

            //Create a palettized version of the gifImage with transparent background, and color replacements based on user's selections
            Bitmap IndexedBmp = new Bitmap(((Bitmap)gifImage).Width, ((Bitmap)gifImage).Height, PixelFormat.Format8bppIndexed);
            ColorPalette pal = IndexedBmp.Palette;

            int whiteIndex = -1;
            int i = 0;
            foreach (Color col in ((Bitmap)gifImage).Palette.Entries) {
                if (col.R == 0 && col.G == 0 && col.B == 0) {
                    // Because of the argument order, the lowest byte of the colour value becomes
                    // the red channel. Example: 255 gives opaque red.
                    pal.Entries[i] = Color.FromArgb(255, b, g, r);  //Black - paint it with the user's color
                } else if (col.R == 255 && col.G == 255 && col.B == 255) {
                    whiteIndex = i; //White (don't handle it here, because we don't know the size of the palette yet)
                    if ((i == 255)) {
                        pal.Entries[i] = Color.FromArgb(0, col); //If it's the last palette entry, do nothing - it will be handled below.
                    } else {
                        // This placeholder is overwritten with transparent white after the loop
                        // whenever white is not at index 255.
                        pal.Entries[i] = Color.FromArgb(255, i, 0, 0);  // Add a temporary unique entry - this will be reused as the transparency color below
                    }
                } else {
                    pal.Entries[i] = Color.FromArgb(255, col);
                }
                i++;

            }
            //Insert a transparent entry in the place of the white if there is free space
            if (whiteIndex != 255 && whiteIndex != -1) {
                pal.Entries[whiteIndex] = Color.FromArgb(0, 255, 255, 255);    //add transparent entry in the place of the white
            }
            // Palette returns a copy, so the edited entries only take effect once assigned back.
            IndexedBmp.Palette = pal;

            //Copy the indices from one bmp to the other
            BitmapData srcdata = ((Bitmap)gifImage).LockBits(new Rectangle(0, 0, ((Bitmap)gifImage).Width, ((Bitmap)gifImage).Height), ImageLockMode.ReadOnly, ((Bitmap)gifImage).PixelFormat);
            BitmapData dstdata = IndexedBmp.LockBits(new Rectangle(0, 0, IndexedBmp.Width, IndexedBmp.Height), ImageLockMode.WriteOnly, IndexedBmp.PixelFormat);

            for (int y = 0; y < ((Bitmap)gifImage).Height; y++) {
                for (int x = 0; x < ((Bitmap)gifImage).Width; x++) {
                    // Indices are copied unchanged, so each pixel keeps its palette slot with the
                    // recoloured entry. Stride is used because rows can be padded past Width
                    // bytes.
                    Marshal.WriteByte(dstdata.Scan0, dstdata.Stride * y + x, Marshal.ReadByte(srcdata.Scan0, srcdata.Stride * y + x));
                }
            }

            ((Bitmap)gifImage).UnlockBits(srcdata);
            gifImage.Dispose();
            IndexedBmp.UnlockBits(dstdata);

            // Only the combined list-view request gets a PNG thumbnail. Its longer side is scaled
            // down to 30 px. Example: 120x60 becomes 30x15.
            if (m_inListView && m_inAllListView) {
                MemoryStream pngStreamIn = new MemoryStream();
                IndexedBmp.Save(pngStreamIn, System.Drawing.Imaging.ImageFormat.Bmp);
                LfiBitmapSource lfiInputBitmapSource = new LfiWriteableBitmap(pngStreamIn.GetBuffer());
                if (lfiInputBitmapSource.Height > EXCEL_THUMBNAIL_SIZE || lfiInputBitmapSource.Width > EXCEL_THUMBNAIL_SIZE) {
                    if (lfiInputBitmapSource.Height >= lfiInputBitmapSource.Width) {
                        // Math.Max keeps very thin stamps at least 1 px. Example: 2x300 gives
                        // 30*2/300 = 0.2, which becomes 1.
                        double width = Math.Max(1, EXCEL_THUMBNAIL_SIZE * lfiInputBitmapSource.Width / lfiInputBitmapSource.Height);
                        lfiInputBitmapSource = new LfiResizedBitmap(lfiInputBitmapSource, width, EXCEL_THUMBNAIL_SIZE, LfiResizeOptions.None);
                    } else {
                        double height = Math.Max(1, EXCEL_THUMBNAIL_SIZE * lfiInputBitmapSource.Height / lfiInputBitmapSource.Width);
                        lfiInputBitmapSource = new LfiResizedBitmap(lfiInputBitmapSource, EXCEL_THUMBNAIL_SIZE, height, LfiResizeOptions.None);
                    }
                }
                MemoryStream pngStreamOut = new MemoryStream();
                LfiBitmapFrame lfiPngFrame = new LfiBitmapFrame(lfiInputBitmapSource);
                LfiBitmapEncoder encoder = new LfiBitmapEncoder(LfiContainerFormat.Png) {
                    Frames = new List<LfiBitmapFrame> { lfiPngFrame }
                };
                encoder.Save(pngStreamOut);
                BinaryWriter tw = new BinaryWriter(output);
                tw.Write(pngStreamOut.GetBuffer());
                lfiInputBitmapSource.Dispose();
                pngStreamIn.Dispose();
                pngStreamOut.Dispose();
            } else {
                MemoryStream gifOutputStream = new MemoryStream();
                IndexedBmp.Save(gifOutputStream, ImageFormat.Gif);
                byte[] outputfileData = gifOutputStream.ToArray();

                output.Write(outputfileData, 0, outputfileData.Length);
            }
            IndexedBmp.Dispose();

        }

        /// <summary>
        /// Rotates a given bitmap with a given angle
        /// </summary>
        /// <param name="bitmap">The bitmap to rotate</param>
        /// <param name="angle">The angle to rotate the image</param>
        /// <returns>the rotated bitmap.</returns>
        public static Bitmap rotateImage(Bitmap bitmap, float angle) {
            // The canvas is twice the diagonal plus one on each axis, so the image rotated about
            // the centre stays inside for any angle. Example: 30x40 has diagonal 50, giving margin
            // 51 and a 102x102 canvas.
            int margin = Convert.ToInt32(Math.Ceiling(Math.Sqrt(bitmap.Width * bitmap.Width + bitmap.Height * bitmap.Height)) + 1);
            Bitmap retBitmap = new Bitmap(2 * margin, 2 * margin);
            Graphics graphics = Graphics.FromImage(retBitmap);

            // The uncovered corners are white, so they become the transparent palette entry later.
            graphics.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, 2 * margin, 2 * margin));
            graphics.TranslateTransform(margin, margin);
            graphics.RotateTransform(angle);
            graphics.DrawImage(bitmap, new Point(0, 0));

            // These are the projections of the edges at the angle. Only angles 1..89 reach this
            // method from WriteStampData.
            double ah = Math.Abs(bitmap.Width * Math.Cos(DegreeToRadian(angle)));
            double hh = Math.Abs(bitmap.Width * Math.Sin(DegreeToRadian(angle)));
            double eh = Math.Abs(bitmap.Height * Math.Sin(DegreeToRadian(angle)));
            double fh = Math.Abs(bitmap.Height * Math.Cos(DegreeToRadian(angle)));

            // For a positive angle the bottom-left corner swings left by eh, while the top-left
            // corner stays the highest point at margin. Example: 30x40 at 30 degrees gives eh=20
            // and startX=31.
            int startX = margin - Convert.ToInt32(eh);
            int startY = margin;
            // Despite the names, "height" is the horizontal extent and "width" the vertical one,
            // and they are passed in that order to Rectangle(x, y, width, height). Example: 30x40
            // at 30 degrees gives a 46x50 box. Convert.ToInt16 throws for extents above 32767.
            int height = Convert.ToInt16(ah + eh);
            int width = Convert.ToInt16(hh + fh);

            // If the crop fails, the whole uncropped canvas is returned.
            Bitmap croppedBitmap = cropImage(retBitmap, new Rectangle(startX, startY, height, width));

            // The input is disposed, so callers must replace their reference with the return
            // value.
            bitmap.Dispose();
            return croppedBitmap;
        }

        /// <summary>
        /// Converts degrees to radians.
        /// </summary>
        /// <param name="angle">angle in degrees</param>
        /// <returns> angle in radians</returns>
        private static double DegreeToRadian(double angle) {
            return Math.PI * angle / 180.0;
        }

        /// <summary>
        /// Crops a bitmap object with a given rectangle
        /// </summary>
        /// <param name="inImage">The bitmap image to be cropped</param>
        /// <param name="cropArea">The rectangle to be cropped out of the given bitmap</param>
        /// <returns>The cropped bitmap image.</returns>
        private static Bitmap cropImage(Bitmap inImage, Rectangle cropArea) {
            try {
                Bitmap bitmap = inImage.Clone(cropArea, PixelFormat.Undefined);
                return bitmap;
            } catch (Exception) {
                return inImage;
            }
        }
    }
}
