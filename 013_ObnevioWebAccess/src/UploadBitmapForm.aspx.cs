/*
 * Accepts a GIF, PNG, JPEG or BMP upload of at most MAX_BYTES bytes and stores it unchanged in
 * UploadManager under the session. A preview is shown through the BitmapAnnotation helper page.
 * Other extensions, TIFF files and oversized files are refused with a localized message and
 * nothing is stored. OnLoad builds or re-checks the same token-only waWindow callback as the stamp
 * dialog.
 */
using System;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;
using System.IO;
using System.Text.RegularExpressions;

namespace Obnevio.WebAccess
{
	/// <summary>
	/// UploadBitmapForm.
	/// </summary>
    public class UploadBitmapForm : DialogPage
    {
		/// <summary>
		/// Extension categories; IMG_NONE means unrecognized.
		/// </summary>
		protected enum IMG_TYPE : int{
			IMG_NONE = 0,
			IMG_TIFF = 1,
			IMG_GIF = 2,
			IMG_PNG = 3,
			IMG_JPG = 4,
			IMG_BMP = 5
		}
		/// <summary>
		/// Largest accepted size. 524287 is one less than 512 × 1024, so a file of exactly 524288
		/// bytes is refused.
		/// </summary>
		protected const int MAX_BYTES = 524287 ;
		protected string UploadHandler;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.FileUpload TheFileUpload;
        protected System.Web.UI.WebControls.Button BttnHiddenUpload;
        protected System.Web.UI.HtmlControls.HtmlImage Spinner;
        protected System.Web.UI.HtmlControls.HtmlGenericControl PreviewDiv;
        protected System.Web.UI.HtmlControls.HtmlGenericControl MessageDiv;
        protected System.Web.UI.HtmlControls.HtmlImage PreviewImg;
        protected System.Web.UI.WebControls.TextBox Dummy1;

        protected System.Web.UI.HtmlControls.HtmlInputHidden CurrentImageToken;
        protected System.Web.UI.HtmlControls.HtmlInputHidden UploadHandlerInput;

		/// <summary>
		/// OnLoad.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
            // Hidden on every load so an earlier message disappears; the click handler runs after
            // OnLoad and shows it again when needed.
            MessageDiv .Visible = false;

            OKFunc = "OKClick";
            ShowButtons = true;
            ShowCancel = true;
            HelpFile = Common.Configuration.GetHelpUrl("#Image%20Annotations.htm");

			base.OnLoad (e);
			TheFileUpload.ToolTip = StringTable.GetString("SELECT_FILE_UPLOAD_TOOLTIP");
            Spinner.Alt = StringTable.GetString("LOADING");
			PreviewImg.Attributes["onload"]="adjustImageSize();";
            if (!this.Page.IsPostBack)
            {
				PreviewImg.Visible = false;
                UploadHandler = System.Web.HttpContext.Current.Request.QueryString["onupload"];
                if ( (UploadHandler != null) && (UploadHandler.Length > 0) && (IsSafeFunctionName(UploadHandler)))
                    UploadHandler = @"if (waWindow." + UploadHandler + @") waWindow." + UploadHandler + "(token);" ;
                else
                    UploadHandler = "";

                UploadHandlerInput.Value = UploadHandler ;
            }
            else
            {
                UploadHandler = UploadHandlerInput.Value;
                // The restored callback must be empty or exactly the generated form, with the same
                // name in both places; anything else is cleared.
                if (!Regex.IsMatch(UploadHandler, @"^(if \(waWindow\.([a-zA-Z0-9]+)\) waWindow\.\2\(token\);)?\z"))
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

            // The previous entry is removed before the new file is checked, so a rejected upload
            // still drops it.
            if (CurrentImageToken.Value.Length > 0)
            {
                manager.removeCurEntry(CurrentImageToken.Value);
            }

            if (TheFileUpload.HasFile == true)
            {
                string strFullPath = TheFileUpload.FileName;
                string strType = Path.GetExtension(strFullPath).ToLower();

				IMG_TYPE type = IMG_TYPE.IMG_NONE;
				switch(strType){
				// TIFF is recognized separately so it gets its own message instead of the generic
				// non-image error.
				case ".tiff" :
				case ".tif" :
					type = IMG_TYPE.IMG_TIFF;
					break;
				case ".gif" :
					type = IMG_TYPE.IMG_GIF;
					break;
				case ".png" :
					type = IMG_TYPE.IMG_PNG;
					break;
				case ".jpg" :
				case ".jpeg" :
					type = IMG_TYPE.IMG_JPG;
					break;
				case ".bmp" :
					type = IMG_TYPE.IMG_BMP;
					break;
				}
				// Checks run in this order: unknown extension, then TIFF, then size. Each one
				// shows its message, hides the preview and returns before manager.put.
				if(type == IMG_TYPE.IMG_NONE){
                    MessageDiv.InnerText = StringTable.GetString("NOT_IMAGE_FILE_ERROR");
                    MessageDiv.Visible = true;
					this.PreviewImg.Visible = false ;
					return;
				}
				if(type == IMG_TYPE.IMG_TIFF){
                    MessageDiv.InnerText = StringTable.GetString("TIFF_IMAGE_FILE_NOT_SUPPORTED");
                    MessageDiv.Visible = true;
					this.PreviewImg.Visible = false;
					return;
				}
				// The size is taken from the posted stream's length, not from the name or
				// extension.
				if(TheFileUpload.PostedFile.InputStream.Length> MAX_BYTES){
                    MessageDiv.InnerText = StringTable.GetString("SELECTED_IMAGE_TOO_LARGE");
                    MessageDiv.Visible = true;
					this.PreviewImg.Visible = false;
					return;
				}

				// The raw stream is stored without conversion; the token feeds the preview URL and
				// is kept in CurrentImageToken for the next upload.
				string token = manager.put(TheFileUpload.PostedFile.InputStream, strFullPath, this.Session.SessionID);
				PreviewImg.Src = "../../Helper/BitmapAnnotation.aspx?token=" + token;
				PreviewImg.Visible = true;
                CurrentImageToken.Value = token;
            }
            else
            {
                MessageDiv.InnerText = StringTable.GetString("FILE_NOT_FOUND_ERROR");
                MessageDiv.Visible = true;
				this.PreviewImg.Visible = false;
            }
        }
    }
}
