/*
 * Converts an uploaded image into a one-bit-per-pixel BMP stamp and stores it in the shared
 * UploadManager under the session. OnLoad sets up the dialog. It also builds a JavaScript callback
 * string that passes the upload token to a named waWindow function, or restores that string on
 * postback. BttnUpload_Click checks the extension, thresholds non-monochrome images by brightness,
 * stores the BMP and points the preview at the new token. Any failure is caught and shown in
 * MessageDiv in place of the preview.
 */
using System;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;

using System.IO;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Imaging;

namespace Obnevio.WebAccess.Dialogs.Annotations
{
	/// <summary>
	/// UploadStampForm.
	/// </summary>
	public class UploadStampForm : DialogPage
	{
		/// <summary>
		/// Image kinds derived from the file extension; IMG_NONE means the extension was not
		/// accepted. The switch in this page never assigns IMG_TIFF, so .tif files are rejected.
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
		/// JavaScript statement run after upload, or empty; onupload=addStamp gives "if
		/// (waWindow.addStamp) waWindow.addStamp(token);".
		/// </summary>
		protected string UploadHandler;
		protected string hDirection;

		protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected System.Web.UI.WebControls.TextBox StampNameTB;
        protected System.Web.UI.WebControls.RadioButton RadioPublic;
        protected System.Web.UI.WebControls.RadioButton RadioPersonal;

        protected System.Web.UI.WebControls.FileUpload TheFileUpload;
        protected System.Web.UI.WebControls.Button BttnHiddenUpload;
        protected System.Web.UI.HtmlControls.HtmlImage Spinner;
        protected System.Web.UI.HtmlControls.HtmlGenericControl MessageDiv;
        protected System.Web.UI.HtmlControls.HtmlGenericControl PreviewDiv;
        protected System.Web.UI.HtmlControls.HtmlImage PreviewImg;
        protected System.Web.UI.WebControls.TextBox Dummy1;

        /// <summary>
        /// Token of the last stored stamp, carried between postbacks so the next upload can remove
        /// the previous entry.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden CurrentImageToken;
        protected System.Web.UI.HtmlControls.HtmlInputHidden UploadHandlerInput;
        protected System.Web.UI.HtmlControls.HtmlInputHidden CurrentImageName;

		/// <summary>
		/// OnLoad.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			// "rtl" in the string table's _DIRECTION entry gives "right"; any other value gives
			// "left".
			hDirection = StringTable.GetString("_DIRECTION")=="rtl"?"right":"left"; 
            OKName = StringTable.GetString("CREATE_STAMP");
            OKFunc = "OKClick";
            HelpFile = Common.Configuration.GetHelpUrl("#Image%20annotations.htm");
            ShowButtons = true;
            ShowCancel = true;

			base.OnLoad (e);

            RadioPublic.Text = StringTable.GetString("PUBLIC");
            RadioPersonal.Text = StringTable.GetString("PERSONAL");

            TheFileUpload.ToolTip = StringTable.GetString("UPLOAD_FILE_TOOLTIP");
			Spinner.Alt = StringTable.GetString("LOADING");
			PreviewImg.Attributes["onload"]="adjustImageSize();";
            if (!this.Page.IsPostBack)
            {
            	PreviewImg.Visible = false;
                UploadHandler = System.Web.HttpContext.Current.Request.QueryString["onupload"];
                // The callback name is used only when non-empty and made solely of ASCII letters
                // and digits; otherwise no callback is emitted.
                if ((UploadHandler != null) && (UploadHandler.Length > 0) && (IsSafeFunctionName(UploadHandler)))
                    UploadHandler = @"if (waWindow." + UploadHandler + @") waWindow." + UploadHandler + "(token);";
                else
                    UploadHandler = "";
                UploadHandlerInput.Value = UploadHandler;
            }
            else
            {
                // The value comes back from the hidden field, so it is checked again. It must be
                // empty or exactly the generated form, with the backreference forcing the same
                // name in both places, or it is cleared.
                UploadHandler = UploadHandlerInput.Value;
                if (!Regex.IsMatch(UploadHandler, @"^(if \(waWindow\.([a-zA-Z0-9]+)\) waWindow\.\2\(token\);)?\z"))
                    UploadHandler = "";
            }
		}

        /// <summary>
        /// Returns true when the string has no character outside a-z, A-Z and 0-9; an empty string
        /// also returns true, which OnLoad excludes with its length check.
        /// </summary>
        protected bool IsSafeFunctionName(string testname)
        {
            Regex regex = new Regex(@"[^a-zA-Z0-9]");
            return !regex.IsMatch(testname);
        }

        protected void BttnUpload_Click(object sender, EventArgs e)
        {
            try
            {
                UploadManager manager = Obnevio.WebAccess.Common.UploadManager.Instance;
    
                // The previous entry is removed before the new file is checked, so it is dropped
                // even if this upload is then rejected.
                if (CurrentImageToken.Value.Length > 0)
                    manager.removeCurEntry(CurrentImageToken.Value);
    
                if (TheFileUpload.HasFile != true)
                    throw new Exception(StringTable.GetString("FILE_NOT_FOUND_ERROR"));
    
                string strFullPath = TheFileUpload.FileName;
                // The type is judged by the lower-cased extension alone, so "Stamp.PNG" counts as
                // ".png". The content is only tested when Bitmap decodes the stream.
                string strType = Path.GetExtension(strFullPath).ToLower();
    
                IMG_TYPE type = IMG_TYPE.IMG_NONE;
                switch (strType)
                {
                    case ".gif":
                        type = IMG_TYPE.IMG_GIF;
                        break;
                    case ".png":
                        type = IMG_TYPE.IMG_PNG;
                        break;
                    case ".jpg":
                    case ".jpeg":
                        type = IMG_TYPE.IMG_JPG;
                        break;
                    case ".bmp":
                        type = IMG_TYPE.IMG_BMP;
                        break;
                }
                if (type == IMG_TYPE.IMG_NONE)
                {
                    throw new Exception(StringTable.GetString("NOT_VALID_STAMP_IMAGE_ERROR"));
                }
    
                MessageDiv.InnerText = "";
                MessageDiv.Visible = false;
                PreviewImg.Visible = true;
    
                MemoryStream monoBitmapStream = new MemoryStream();
                // A stream that is not a readable image throws here, and the catch shows that
                // exception's message.
                Bitmap sysbitmap = new Bitmap(TheFileUpload.PostedFile.InputStream);
    
                // if the image is a valid stamp,it is possible that it is already in 1 bit format
                // when this bitmap object gets saved from the above conditional, it will be saved from 32 bits per pixel format
                // we do not want to do this, we want to keep the original image as an option for the user
                if (type == IMG_TYPE.IMG_BMP && sysbitmap.PixelFormat == PixelFormat.Format1bppIndexed)
                {
                    sysbitmap.Save(monoBitmapStream, ImageFormat.Bmp);
                    monoBitmapStream.Position = 0;
                }
                else
                {
                    int w, h;
			
                    Bitmap monoBitmap;
                    // Use LockBit with Format1bppIndexed flag to convert it to BMP to LXR
                    w = sysbitmap.Width;
                    h = sysbitmap.Height;
                    monoBitmap = new Bitmap(sysbitmap.Width, sysbitmap.Height, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
                    System.Drawing.Imaging.BitmapData data2 = monoBitmap.LockBits(new System.Drawing.Rectangle(0, 0, monoBitmap.Width, monoBitmap.Height),
                                                                                    System.Drawing.Imaging.ImageLockMode.ReadWrite,
                                                                                    System.Drawing.Imaging.PixelFormat.Format1bppIndexed);

                    // Packs each row eight pixels per byte, most significant bit first. A byte is
                    // written when the next group starts and once more after the row. For w = 10,
                    // pixels 0 to 7 fill byte 0, written at i = 8. Pixels 8 and 9 fill byte 1,
                    // written after the loop, and a bright pixel 9 sets 1 << (7 - 1) = 0x40.
                    for (int j = 0; j < h; j++)
                    {
                        int xByte = -1;
                        byte dstByte = 0;

                        for (int i = 0; i < w; i++)
                        {
                            if (i % 8 == 0)
                            {
                                if (xByte >= 0)
                                {
                                    // The offset uses Stride, the padded row length in bytes, so
                                    // each row starts at its own aligned position.
                                    System.Runtime.InteropServices.Marshal.WriteByte(data2.Scan0, j * data2.Stride + xByte, dstByte);
                                }
                                xByte++;
                                dstByte = 0;
                            }

                            Color sPixel = sysbitmap.GetPixel(i, j);
                            // Pixels with brightness above 0.8 get a set bit; all others stay
                            // zero.
                            if (sPixel.GetBrightness() > 0.8)
                            {
                                dstByte |= Convert.ToByte((1 << (7 - (i % 8))));
                            }
                        }
                        if (xByte >= 0)
                        {
                            System.Runtime.InteropServices.Marshal.WriteByte(data2.Scan0, j * data2.Stride + xByte, dstByte);
                        }

                    }


                    // Bits are unlocked before Save, and the stream is rewound so manager.put
                    // reads it from the start.
                    monoBitmap.UnlockBits(data2);
                    monoBitmap.Save(monoBitmapStream, System.Drawing.Imaging.ImageFormat.Bmp);
                    monoBitmapStream.Position = 0;
                }

                // The entry is tied to this session; the returned token feeds both the preview URL
                // and CurrentImageToken.
                String token = manager.put(monoBitmapStream, strFullPath, Session.SessionID);
                PreviewImg.Src = "../../Helper/BitmapAnnotation.aspx?token=" + token;
                PreviewImg.Visible = true;
                CurrentImageName.Value = System.IO.Path.GetFileNameWithoutExtension(strFullPath);
                CurrentImageToken.Value = token;
                // The stamp name is filled from the file name only when the user has not typed
                // one.
                if (StampNameTB.Text.Length == 0)
                    StampNameTB.Text = CurrentImageName.Value;
            }
            catch(Exception ex)
            {
                MessageDiv.InnerText = ex.Message;
                MessageDiv.Visible = true;
                PreviewImg.Visible = false;
            }
        }
	}
}
