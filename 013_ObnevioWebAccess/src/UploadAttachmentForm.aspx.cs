/*
 * Stores an uploaded file of any type in UploadManager under the session. It records the file's
 * token, name and MIME type in hidden fields. OnLoad builds, or on postback re-checks, a
 * JavaScript callback that passes token, filename and mime to a named waWindow function.
 * BttnUpload_Click replaces the previous upload and reports the file's name and size.
 */
using System;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;
using System.IO;
using System.Text.RegularExpressions;

namespace Obnevio.WebAccess
{
	/// <summary>
	/// UploadAttachmentForm.
	/// </summary>
    public class UploadAttachmentForm : DialogPage
    {
		protected string UploadHandler;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.FileUpload TheFileUpload;
        protected System.Web.UI.WebControls.Button BttnHiddenUpload;
        protected System.Web.UI.HtmlControls.HtmlGenericControl PreviewDiv;
        protected System.Web.UI.HtmlControls.HtmlGenericControl MessageDiv ;
        protected System.Web.UI.WebControls.TextBox Dummy1;

        protected System.Web.UI.HtmlControls.HtmlInputHidden CurrentFileToken;
        protected System.Web.UI.HtmlControls.HtmlInputHidden CurrentFileName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden CurrentFileMime;
        protected System.Web.UI.HtmlControls.HtmlInputHidden UploadHandlerInput;

		/// <summary>
		/// OnLoad.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
            OKFunc = "OKClick" ;
            ShowButtons = true ;
            ShowCancel = true ;
            HelpFile = Common.Configuration.GetHelpUrl("#Image%20Annotations.htm");

			base.OnLoad (e);

            TheFileUpload.ToolTip = StringTable.GetString("UPLOAD_FILE_TOOLTIP");

            if (!this.Page.IsPostBack)
            {
                UploadHandler = System.Web.HttpContext.Current.Request.QueryString["onupload"];
                // The name must be non-empty and use only ASCII letters and digits;
                // onupload=addFile gives "if (waWindow.addFile) waWindow.addFile(token, filename,
                // mime);".
                if ( (UploadHandler != null) && (UploadHandler.Length > 0) && (IsSafeFunctionName(UploadHandler)))
                    UploadHandler = @"if (waWindow." + UploadHandler + @") waWindow." + UploadHandler + "(token, filename, mime);" ;
                else
                    UploadHandler = "";

                UploadHandlerInput.Value = UploadHandler;
            }
            else
            {
                UploadHandler = UploadHandlerInput.Value;
                // The restored value must match the generated form exactly, with \1 requiring the
                // same name twice. Anything else, including an empty value, ends as an empty
                // string.
                if (!Regex.IsMatch(UploadHandler, @"\Aif \(waWindow\.([a-zA-Z0-9]+)\) waWindow\.\1\(token, filename, mime\);\z"))
                    UploadHandler = "";
            }
		}
        protected bool IsSafeFunctionName(string testname)
        {
            Regex regex = new Regex(@"[^a-zA-Z0-9]");

            return !regex.IsMatch(testname);
        }

        protected void BttnUpload_Click(object sender, EventArgs e)
        {
            UploadManager manager = Obnevio.WebAccess.Common.UploadManager.Instance;

            if (CurrentFileToken.Value.Length > 0)
            {
                // Each upload first removes the entry behind the previous token.
                manager.removeCurEntry(CurrentFileToken.Value);
            }

            if (TheFileUpload.HasFile == true)
            {
                string strFullPath = TheFileUpload.FileName;
                string strMime = TheFileUpload.PostedFile.ContentType;
                int nSize = TheFileUpload.PostedFile.ContentLength;
                string strType = Path.GetExtension(strFullPath).ToLower();

                // Path.GetFileName keeps only the last path segment for display and the hidden
                // field; the full value is still passed to manager.put.
                string strFile = Path.GetFileName(strFullPath);
                CurrentFileName.Value = strFile;
                CurrentFileMime.Value = strMime;
                
                string token = manager.put(TheFileUpload.PostedFile.InputStream, strFullPath, this.Session.SessionID);
                CurrentFileToken.Value = token;

                // Size in whole KB, truncated: 1536 bytes gives 1.5 and shows "1 KB", and files
                // under 1024 bytes show "0 KB".
                MessageDiv.InnerText = strFile + " - " + (int)(nSize / 1024.0) + " KB";
                MessageDiv.Visible = true;

            }
            else
            {
                MessageDiv.InnerText = StringTable.GetString("FILE_NOT_FOUND_ERROR");
                MessageDiv.Visible = true;
            }
        }
    }
}
