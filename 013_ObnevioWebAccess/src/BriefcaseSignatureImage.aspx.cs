/*
 * Serves one signature image from an uploaded briefcase as the whole response body. The page turns
 * off caching, writes the image bytes straight to the output stream and then ends the response.
 * The upload token in the query string leads to the briefcase file through the upload manager. The
 * signature index picks one element of that briefcase. When there is no usable image, a
 * placeholder bitmap is sent instead.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using BriefcaseSignature = LFSO91Lib.LFBriefcaseSignatureClass;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.Imaging;
using System.IO;

namespace Obnevio.WebAccess
{
    public class BriefcaseSignatureImage : WebAccessPage
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Turning off caching and expiring almost at once makes each request fetch the image
            // again instead of reusing a stored copy.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Response.Cache.SetExpires(DateTime.Now.AddMilliseconds(1));

            WriteSignatureImageData(Response.OutputStream);

            // Ending the response stops further page processing, so no page markup is added after
            // the raw image bytes.
            Response.End();
        }

        protected void WriteSignatureImageData(System.IO.Stream output)
        {
             byte[] imageData = null;

             // Convert.ToInt32 turns a missing parameter into 0. These two conversions run before
             // the try block, so a non-numeric value is not caught or logged here.
             int tokenID = Convert.ToInt32(HttpContext.Current.Request.QueryString["token"]);
             int sigIdx = Convert.ToInt32(HttpContext.Current.Request.QueryString["sigIdx"]);

             string briefcaseFilePath = "";

             // don't use ConnectedPage logic since this is not an entry pass, it's a token pass
             try
             {
                 LFSO91Lib.LFBriefcaseSignatureClass briefcaseSignature = new LFSO91Lib.LFBriefcaseSignatureClass();
                 Obnevio.WebAccess.Common.UploadManager mgr = Common.UploadManager.Instance;

                 string filePath = mgr.getFilePath(tokenID.ToString());
                 Logger.LogMessage(Logger.LogLevel.Debug, "briefcaseFilePath:" + filePath);

                 briefcaseSignature.LoadBriefcase(filePath, true);

                 LFSO91Lib.LFBriefcaseSignatureElement[] refElementArray = (LFSO91Lib.LFBriefcaseSignatureElement[])briefcaseSignature.SignatureElementInfo;
                 
                 // If the index is at or past the end of the array, imageData stays null and the
                 // placeholder is used. For example, with 2 signatures and sigIdx 2, the test 2 >
                 // 2 fails.
                 if (refElementArray != null && refElementArray.Length > sigIdx)
                 {
                     LFSO91Lib.LFBriefcaseSignatureElement refElement = refElementArray[sigIdx];
                     // The "as" cast gives null when Image is not a byte array, which also leads
                     // to the placeholder.
                     imageData = refElement.Image as byte[];
                 }

                 briefcaseSignature.Close();

                 if (imageData == null || imageData.Length == 0)
                 {                 
                     imageData = NoSignatureImageHandler.GetNoImageBitmapBytes(StringTable.GetString("NO_IMAGE"), true);
                 }
                                                         
                 BinaryWriter bw = new BinaryWriter(output);
                 // Write(byte[]) writes the raw bytes with no length prefix, so the body is
                 // exactly the image.
                 bw.Write(imageData);
             }
             catch (Exception ex)
             {
                 Logger.LogMessage(Logger.LogLevel.Debug, ex.StackTrace);
                 Logger.LogException(ex);
                 // After a failure, nothing is written and the response ends with an empty body.
                 return;
             }
                    
             finally  
             { // clean up the temp input file
                 if (!string.IsNullOrEmpty(briefcaseFilePath))
                 {
                     try
                     {
                         System.IO.File.Delete(briefcaseFilePath);
                     }
                     catch (Exception)
                     {
                     }
                 }
             }
         }
    }
}
