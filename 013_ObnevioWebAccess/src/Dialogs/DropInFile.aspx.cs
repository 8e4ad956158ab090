using System;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using Brettle.Web.NeatUpload;

using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class DropInFile : DialogPage
    {
        protected String token;
        protected String RepositoryName;
        protected bool uploadDone;

        protected override void OnLoad(EventArgs e)
        {
            //this sleep is necessary in order for the client to send the status "INIT" at the correct time.
            Thread.Sleep(500);

            RepositoryName = Request["db"];
            token = Request["t"];
            uploadDone = false;

            // Point the upload storage at the temp directory
            if (!IsPostBack && !IsCallback)
            {
                // The temp directory is set only on the first, non-callback request.
                MyUploadCtrl.StorageConfig["tempDirectory"] = Configuration.GetTempDirectoryPath();
            }
            // Button_Clicked already runs on every load, below. The flag stops the click handler
            // from storing the same upload twice in one request.
            submitLinkButton.Click += (sender, args) => { if (!uploadDone) Button_Clicked(); };

            // Every load resets the status to INIT. A successful upload overwrites it later in
            // this same load.
            StatusField.Value = "INIT";
            ShowButtons = false;
            ShowCancel = false;
            Button_Clicked();

            base.OnLoad(e);
        }

        private void Button_Clicked()
        {
            if (MyUploadCtrl.HasFile && !String.IsNullOrEmpty(MyUploadCtrl.FileName))
            {
                // Will look something like: "C:\FOLDER\A File.txt"
                string fileName = MyUploadCtrl.FileName; 

                // put (load) the file into the upload manager
                UploadManager uploadManager = UploadManager.Instance;

                // path where we will save the uploaded file.
                string newPath = Path.Combine(Configuration.GetTempDirectoryPath(), Path.GetRandomFileName());

                // add token to session of uploaded files
                WebAccessSession sess = WebAccessSession.GetSessionObject();

                // The returned temp token names the moved file. The session and the hidden field
                // keep the client's token from "t".
                string tempToken = uploadManager.putWithToken(token, fileName, Session.SessionID, MyUploadCtrl.ContentType);
                MyUploadCtrl.MoveTo(newPath, MoveToOptions.Overwrite);

                // now name it correctly
                uploadManager.changeName(newPath, tempToken, false);

                sess.AddUploadedFile(token);
                uploadDone = true;

                // upload was successful
                StatusField.Value = "UPLOAD_SUCCESS";
                // populate the attributes
                UploadTokenField.Value = token;


                // get the name of the file
                string name = Path.GetFileNameWithoutExtension(fileName);

                // truncate
                if (name.Length > 64)
                {
                    // Names over 64 characters are cut to 61 plus "...", so the result is exactly
                    // 64. A 100-character name becomes 64.
                    name = name.Substring(0, 61) + "...";
                }

                FilenameField.Value = name;

                // set the extension
                ExtensionField.Value = Path.GetExtension(fileName);

                // set the type message
                LFDatabase db = null;
                
                // The repository name arrives URL-encoded in "db" and is decoded before the
                // lookup.
                db = sess.ConnectionManager.GetRepositoryByName(HttpUtility.UrlDecode(RepositoryName));
               
                UserSettings userSettings = sess.ConnectionManager.GetUserSettings(db);
                // The displayed type depends on the user's ImportConversionList setting as well as
                // the token.
                TypeField.Value = uploadManager.getFileType(token, userSettings["[OPTIONS]ImportConversionList"]);
            }
        }
    }
}
