/*
 * Returns the image of a bitmap annotation, taken either from bytes cached under an upload token
 * or from an annotation on a page of a repository document. ProcessQueryString fills the fields
 * and WriteBitmapData then picks the source by whether a token is present. A non-zero rotation,
 * and in the repository case also a list-view thumbnail request, sends the image through the
 * imaging library's rotate and resize wrappers and re-encodes it as PNG. Otherwise the stored
 * bytes are sent as they are. Thumbnails are fitted inside 30 by 30 pixels with the aspect ratio
 * kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using Obnevio.Imaging;
using System.Drawing;
using Obnevio.WebAccess.Common;
using LFSO91Lib;

namespace Obnevio.WebAccess
{
    public partial class BitmapAnnotation : Obnevio.WebAccess.ExpiringPage
    {
        protected static System.Drawing.Color m_transparentColor = System.Drawing.Color.FromArgb(255, 255, 0, 0);
        protected string m_token;
        protected string m_dbname;
        protected int m_docid;
        protected int m_page;
        protected int m_annotid;
        protected int m_rotation;
        protected bool m_inListView;
        protected bool m_inAllListView;
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Starting type; WriteBitmapData overwrites it with the cached entry's MIME type, or
            // with image/png whenever it re-encodes.
            this.ContentType = "image/bmp";

            ProcessQueryString();
            Response.Expires = 0;
            WriteBitmapData(Response.OutputStream);
        }

        protected void ProcessQueryString()
        {
            if (!String.IsNullOrEmpty(Request.QueryString["token"]))
            {
                m_token = HttpContext.Current.Request.QueryString["token"];
                if (!String.IsNullOrEmpty(HttpContext.Current.Request.QueryString["ro"]))
                    m_rotation = Int32.Parse(HttpContext.Current.Request.QueryString["ro"]);
                if (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["lv"]))
                {
                    // The thumbnail paths need both lv and all set to a non-empty value; lv alone
                    // changes nothing in WriteBitmapData.
                    m_inListView = true;
                }
                if (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["all"]))
                {
                    m_inAllListView = true;
                }
            }
            else
            {
                // Without a token the repository name, document, page and annotation ids are
                // required; d, p and i go through Int32.Parse and throw when missing or
                // non-numeric.
                m_dbname = HttpContext.Current.Request.QueryString["r"];
                m_docid = Int32.Parse(HttpContext.Current.Request.QueryString["d"]);
                if (!String.IsNullOrEmpty(HttpContext.Current.Request.QueryString["ro"]))
                    m_rotation = Int32.Parse(HttpContext.Current.Request.QueryString["ro"]);
                m_page = Int32.Parse(HttpContext.Current.Request.QueryString["p"]);
                m_annotid = Int32.Parse(HttpContext.Current.Request.QueryString["i"]);

                if(!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["lv"]))
                {
                    m_inListView = true;
                }
                if(!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["all"]))
                {
                    m_inAllListView = true;
                }
            }
        }

        protected void WriteBitmapData(Stream output)
        {
            if (!String.IsNullOrEmpty(m_token))
            {
                UploadManager mgr = UploadManager.Instance;
                byte[] data = mgr.getBytes(m_token);
                // The cached MIME type only stays in effect when the bytes go out unchanged; the
                // rotated path below replaces it with image/png.
                this.ContentType=mgr.getMimeType(m_token);
                // Only a non-zero rotation leads to decoding here, so with ro absent or 0 the
                // cached bytes are returned unchanged even when a list-view thumbnail is asked
                // for.
                if (m_rotation != 0)
                {
                    LfiBitmapSource bitmapResult = new LfiWriteableBitmap(data);
                    bitmapResult = new LfiRotatedBitmap(bitmapResult, m_rotation, LfiRotationOptions.DefaultQualityRotation);
                    if (m_inListView && m_inAllListView)
                    {
                        //specific for listview
                        if (bitmapResult.Height > 30 || bitmapResult.Width > 30)
                        {
                            // The longer side becomes 30 and the other shrinks by the same ratio;
                            // e.g. an image 40 wide and 60 high gives newWidth 30*40/60 = 20, so
                            // 20 by 30.
                            if (bitmapResult.Height >= bitmapResult.Width)
                            {
                                // Math.Max keeps the short side at least 1 pixel for very thin
                                // images, e.g. 5 wide and 300 high, where 30*5/300 is below 1.
                                double newWidth =Math.Max(1, 30 * bitmapResult.Width / bitmapResult.Height);
                                bitmapResult = new LfiResizedBitmap(bitmapResult, newWidth, 30, LfiResizeOptions.DefaultQualityResize);
                            }
                            else
                            {
                                double newHeight = Math.Max(1, 30 * bitmapResult.Height / bitmapResult.Width);
                                bitmapResult = new LfiResizedBitmap(bitmapResult, 30, newHeight, LfiResizeOptions.DefaultQualityResize);
                            }
                        }
                    }
                    LfiBitmapFrame bitmapFrame = new LfiBitmapFrame(bitmapResult);
                    // The output here is PNG whatever format the cached bytes had, which is why
                    // the content type is reset on the next line.
                    LfiBitmapEncoder encoder = new LfiBitmapEncoder(LfiContainerFormat.Png);
                    this.ContentType = "image/png";
                    encoder.Frames = new List<LfiBitmapFrame> { bitmapFrame };
                    using (MemoryStream memStream = new MemoryStream())
                    {
                        encoder.Save(memStream);
                        // Save leaves the position at the end and CopyTo reads from the current
                        // position, so without this rewind nothing would be copied.
                        memStream.Seek(0, SeekOrigin.Begin);
                        memStream.CopyTo(output);
                    }
                    // The outermost wrapper is disposed only after the encoded bytes have reached
                    // the response.
                    bitmapResult.Dispose();
                }
                else
                {
                    System.IO.BinaryWriter resultBinaryStream = new System.IO.BinaryWriter(output);
                    resultBinaryStream.Write(data);
                }
            }
            else
            {
                Common.Util.WebAccessSession wasession = Common.Util.WebAccessSession.GetSessionObject();
                ConnectionManager cm = ConnectionManager.GetConnectionManager(System.Web.HttpContext.Current.Session);
                // Pages come from the session object's GetPages for this repository and document,
                // and the annotation is looked up by its id on the requested page.
                LFDocumentPages pages = wasession.GetPages(m_dbname, m_docid);
                LFPage obnevioDocumentImageAnnotationsLFPage = pages[m_page];
                LFBitmapAnnotation bitmapAnnotation = (LFBitmapAnnotation)obnevioDocumentImageAnnotationsLFPage.GetAnnotationByID(m_annotid);
                byte[] bitmapResult = (byte[])bitmapAnnotation.Bitmap;
                // The same encoded bytes feed this System.Drawing decode, which is read only for
                // its width and height in the unrotated thumbnail check, and the imaging library
                // wrappers.
                Bitmap bitMap = new Bitmap(new MemoryStream(bitmapResult));

                // C# % keeps the sign, so 450 becomes 90, -90 stays -90, and 360 becomes 0 and
                // falls through to the unrotated branch.
                m_rotation = m_rotation % 360;      
                if (m_rotation != 0)
                {
                    LfiBitmapSource bitmapResultContent = new LfiWriteableBitmap(bitmapResult);
                    // Only multiples of 90 are rotated; another angle such as 45 still reaches
                    // this branch and the image is re-encoded as PNG without being turned.
                    if (m_rotation % 90 == 0)
                    {
                        bitmapResultContent = new LfiRotatedBitmap(bitmapResultContent, m_rotation, LfiRotationOptions.DefaultQualityRotation);
                    }
                    // Sizing runs after rotation, so the rotated sides decide which one is longer;
                    // e.g. a 40 by 60 image at 90 becomes 60 wide and 40 high, giving 30 by 20.
                    if (m_inListView && m_inAllListView)
                    {
                        //specific for listview
                        if (bitmapResultContent.Height > 30 || bitmapResultContent.Width > 30)
                        {
                            if (bitmapResultContent.Height >= bitmapResultContent.Width)
                            {
                                double newWidth = Math.Max(1, 30 * bitmapResultContent.Width / bitmapResultContent.Height);
                                bitmapResultContent = new LfiResizedBitmap(bitmapResultContent, newWidth, 30, LfiResizeOptions.DefaultQualityResize);
                            }
                            else
                            {
                                double newHeight = Math.Max(1, 30 * bitmapResultContent.Height / bitmapResultContent.Width);
                                bitmapResultContent = new LfiResizedBitmap(bitmapResultContent, 30, newHeight, LfiResizeOptions.DefaultQualityResize);
                            }
                        }
                    }
                    LfiBitmapFrame bitmapFrame = new LfiBitmapFrame(bitmapResultContent);
                    LfiBitmapEncoder encoder = new LfiBitmapEncoder(LfiContainerFormat.Png);
                    this.ContentType = "image/png";
                    encoder.Frames = new List<LfiBitmapFrame> { bitmapFrame };
                    MemoryStream memoryStream = new MemoryStream();
                    encoder.Save(memoryStream);
                    // The source is disposed once Save has finished, and ToArray copies the whole
                    // buffer whatever the stream position, so no rewind is needed here.
                    bitmapResultContent.Dispose();
                    System.IO.BinaryWriter resultBinaryStreamContent = new System.IO.BinaryWriter(output);
                    resultBinaryStreamContent.Write(memoryStream.ToArray());
                    memoryStream.Dispose();             
            
                }
                else
                {
                    // Return 30 by 30 thumbnails from avdocpginfo and change the resolution to display using the VD dpi instead of the standard 96 dpi
                    if (m_inListView && m_inAllListView)
                    {
                        //specific for listview
                        if (bitMap.Height > 30 || bitMap.Width > 30)
                        {
                            // The imaging library decodes the bytes only when a thumbnail is
                            // actually needed, i.e. when either side is over 30.
                            LfiBitmapSource bitmapResultSmall = new LfiWriteableBitmap(bitmapResult);
                            if (bitmapResultSmall.Height >= bitmapResultSmall.Width)
                            {
                                double newWidth = 30 * bitmapResultSmall.Width / bitmapResultSmall.Height;
                                bitmapResultSmall = new LfiResizedBitmap(bitmapResultSmall, newWidth, 30, LfiResizeOptions.DefaultQualityResize);
                            }
                            else
                            {
                                // E.g. an image 100 wide and 50 high takes this branch and becomes
                                // 30 wide and 30*50/100 = 15 high.
                                double newHeight = 30 * bitmapResultSmall.Height / bitmapResultSmall.Width;
                                bitmapResultSmall = new LfiResizedBitmap(bitmapResultSmall, 30, newHeight, LfiResizeOptions.DefaultQualityResize);
                            }
                            LfiBitmapFrame bitmapFrame = new LfiBitmapFrame(bitmapResultSmall);
                            LfiBitmapEncoder encoder = new LfiBitmapEncoder(LfiContainerFormat.Png);
                            this.ContentType = "image/png";
                            encoder.Frames = new List<LfiBitmapFrame> { bitmapFrame };
                            MemoryStream memoryStream = new MemoryStream();
                            encoder.Save(memoryStream);
                            bitmapResultSmall.Dispose();
                            System.IO.BinaryWriter resultBinaryStreamSmall = new System.IO.BinaryWriter(output);
                            resultBinaryStreamSmall.Write(memoryStream.ToArray());
                            memoryStream.Dispose();

                            // Returning here keeps the original bytes from being written after the
                            // thumbnail.
                            return;
                        }
                    }
                    // Reached when no thumbnail is wanted or the image already fits in 30 by 30;
                    // the stored bytes go out unchanged under the image/bmp type set in OnLoad.
                    System.IO.BinaryWriter resultBinaryStreamLarge = new System.IO.BinaryWriter(output);
                    resultBinaryStreamLarge.Write(bitmapResult);
                }
            }
        }
    }
}
