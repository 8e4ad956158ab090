/*
 * Hosts a file-upload form. On first load it points the upload control at the temp directory. When
 * the upload button is clicked, it moves the received file to a randomly named temp file and
 * registers it with the upload manager under this session. It then writes the token, a shortened
 * name, the extension and the file type into hidden fields for the client to read.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using System.IO;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;
using System.Security.Cryptography;
using System.Text;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class UploadFilePage : WebAccessPage
    {
        private string RepositoryName;
        public string UploadFileLbl;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            UploadFileLbl = Resources.StringTable.GetString("SELECT_FILE_TO_UPLOAD");
            submitLinkButton.Text = Resources.StringTable.GetString("UPLOAD");

            // A caller-supplied title replaces the default label after attribute encoding.
            if (this.Request["title"] != null)
            {
                UploadFileLbl = HttpUtility.HtmlAttributeEncode(this.Request["title"]);
            }

            RepositoryName = Request["db"];
            
            // On postback, "singleUpload=true" hides the upload panel.
            if (IsPostBack || IsCallback)
            {
                if (Request["singleUpload"] != null && Request["singleUpload"].Equals("true"))
                {
                    uploadControl.Style.Add(HtmlTextWriterStyle.Display, "none");
                }
            }
            else
            {
                MyUploadCtrl.StorageConfig["tempDirectory"] = Configuration.GetTempDirectoryPath();
            }

            // The click handler is attached again on every load, because event wiring does not
            // persist between requests. StatusField is reset to "INIT" here, and the handler,
            // which runs later in the page lifecycle, overwrites it on success.
            submitLinkButton.Click += this.Button_Clicked;
            StatusField.Value = "INIT";
        }

        private void Button_Clicked(Object sender, EventArgs e)
        {
            // Nothing happens, and the status stays "INIT", when no file arrived or its name is
            // empty.
            if (MyUploadCtrl.HasFile && !string.IsNullOrEmpty(MyUploadCtrl.FileName))
            {

                string filename = MyUploadCtrl.FileName;

                    
                UploadManager uploadManager = UploadManager.Instance;
                // The random temp name avoids clashes with other uploads, and the Overwrite option
                // replaces any file already at that path.
                string destFilename = Path.Combine(
                    Configuration.GetTempDirectoryPath(), Path.GetRandomFileName());

                MyUploadCtrl.MoveTo(destFilename, Brettle.Web.NeatUpload.MoveToOptions.Overwrite);

                WebAccessSession session = WebAccessSession.GetSessionObject();

                // The token ties the stored file to this session ID; keeping it in the session
                // object records this session's uploads.
                string uploadToken = uploadManager.put(destFilename, filename, Session.SessionID, false, MyUploadCtrl.ContentType);
                session.AddUploadedFile(uploadToken);

                
                StatusField.Value = "UPLOAD_SUCCESS";
                UploadTokenField.Value = uploadToken;

                // Names longer than 64 characters are cut to 61 plus "...", so a 100-character
                // name becomes 64 characters. The extension keeps its leading dot.
                string cleanedFilename = Path.GetFileNameWithoutExtension(filename);
                if(cleanedFilename.Length > 64)
                    cleanedFilename = cleanedFilename.Substring(0, 61) + "...";
                FilenameField.Value = cleanedFilename;

                ExtensionField.Value = Path.GetExtension(filename);


                LFDatabase repository = null;
                // The repository name is URL-decoded here before the lookup. The user's import
                // conversion list then decides the file type reported for the token.
                repository = session.ConnectionManager.GetRepositoryByName(
                    HttpUtility.UrlDecode(RepositoryName));
                Obnevio.WebAccess.Common.UserSettings.UserSettings us =  session.ConnectionManager.GetUserSettings(repository);
                        
                TypeField.Value = uploadManager.getFileType(uploadToken, us["[OPTIONS]ImportConversionList"]);


                
            } 

        }


    }

}
