/*
 * Uploads one file into a repository folder from a form that posts back to itself. On the first
 * GET, OnLoad records the return address, parent folder ID and repository name in ViewState, then
 * fills the volume list. The Import button's postback then reads those values back. A briefcase
 * (.LFB) upload is handed to ImportService and polled until it finishes. Any other file becomes a
 * new document through DocumentService and is filled by DocumentImporter. The temporary copy on
 * disk is deleted whatever the outcome, and only a run without errors redirects back to the stored
 * address.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Runtime.InteropServices;
using Brettle.Web.NeatUpload;

using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccessHandlers;

namespace Obnevio.WebAccess.Light
{
   /// <summary>
   /// The page's state lives in ViewState and not in fields, because OnLoad fills it only on the
   /// first request and Import_Click reads it on a later postback.
   /// </summary>
   public class ImportAction : WebAccessPage
   {
      protected System.Web.UI.HtmlControls.HtmlForm form1;
      protected WebAccess.Light.Header MainHeader;
      protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;

      protected System.Web.UI.HtmlControls.HtmlGenericControl SectionImport;
      protected System.Web.UI.HtmlControls.HtmlGenericControl ImportTitle;

      /// <summary>
      /// NeatUpload control that receives the upload; Import_Click moves its stored file to a
      /// randomly named path in the temp directory.
      /// </summary>
      protected InputFile NewFile;
      /// <summary>
      /// Its values are volume IDs as strings, plus "-1" for the first entry; Import_Click parses
      /// the selected value with int.Parse.
      /// </summary>
      protected System.Web.UI.WebControls.DropDownList DropDownVolume;
      protected System.Web.UI.WebControls.Button Import;
      protected System.Web.UI.HtmlControls.HtmlAnchor ReturnLink;

      /// <summary>
      /// OnLoad
      /// </summary>
      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);
         // Setup runs only on the first GET, so the ViewState values written here survive into the
         // Import postback.
         if (!IsPostBack)
         {
            // Set the return address to our current address
            Uri requestUri = Request.Url;
            // The return address is the last path segment plus the query string, for example
            // "/light/ImportAction.aspx?id=5&db=Main" gives "ImportAction.aspx?id=5&db=Main". The
            // redirect after a good import therefore reloads this page as a fresh GET.
            this.ReturnAddress = requestUri.Segments[requestUri.Segments.Length - 1] + requestUri.Query;
            this.ReturnLink.HRef = this.ReturnAddress;

            // A missing "id" is stored as "1" by the ParentID setter.
            this.ParentID = Request["id"];
            // A missing "db" is ignored by the setter, so the getter later falls back to the
            // logged-in or default repository.
            this.RepositoryName = Request["db"];
            this.NewFile.StorageConfig["tempDirectory"] = Configuration.GetTempDirectoryPath();
            this.Import.Text = StringTable.GetString("IMPORT");

            // If CheckConnected reports no connection, the rest of the setup is skipped.
            if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, this.RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
            {
               return;
            }

            this.ErrorMessage.Visible = false;

            // Any failure while reading the repository or the settings hides the import form and
            // shows the standardized message instead.
            try
            {
               WebAccessSession ws = WebAccessSession.GetSessionObject();
               LFSO91Lib.LFDatabase lfdb = ws.ConnectionManager.GetRepositoryByName(this.RepositoryName);
               UserSettings curSettings = ws.ConnectionManager.GetUserSettings(lfdb);
               this.PopulateVolumeDropdown( lfdb, curSettings);
            }
            catch (Exception error)
            {
               // An error occured while loading import action, display to user
               this.ErrorMessage.InnerText = ErrorHandler.Standardize(error).Message;
               this.ErrorMessage.Visible = true;
               this.SectionImport.Visible = false;
            }
         }
      }

        // Populate DropDownVolume with the volumes that the user has write access to on the given repository.
        private void PopulateVolumeDropdown(LFSO91Lib.LFDatabase lfdb,
                                            UserSettings curSettings)
        {
            // Volumes are filtered twice: once by GetWritableVolumes and again by the user's
            // effective rights in the loop below.
            LFSO91Lib.ILFCollection entries = lfdb.GetWritableVolumes();

            // The first entry has value "-1" and is labelled from the
            // USE_PARENT_FOLDER_DEFAULT_VOLUME string; "-1" is passed on unchanged as the volume
            // ID.
            this.DropDownVolume.Items.Add(new ListItem(StringTable.GetString("USE_PARENT_FOLDER_DEFAULT_VOLUME"), "-1"));
            foreach (LFSO91Lib.LFVolume volume in entries)
            {
                LFSO91Lib.LFEffectiveRights rights = volume.EffectiveRights;
                // A volume is listed only if the user has both the create right and the read right
                // on it.
                if (rights.get_HasRight(LFSO91Lib.Access_Right.ACCESS_CREATE) && rights.get_HasRight(LFSO91Lib.Access_Right.ACCESS_READ))
                {
                    this.DropDownVolume.Items.Add(new ListItem(volume.Name, volume.ID.ToString()));
                }
            }

            // The "[SETTINGS]ImportVolume" value selects the matching volume ID. If it is absent
            // or no item has that value, nothing is selected here and the list shows its first
            // item.
            string setting = curSettings["[SETTINGS]ImportVolume"];
            if (setting != null)
            {
                ListItem savedVolume = this.DropDownVolume.Items.FindByValue(setting);
                if (savedVolume != null)
                {
                    savedVolume.Selected = true;
                }
            }
        }


      /// <summary>
      /// Handles the import
      /// </summary>
      protected void Import_Click(Object sender, EventArgs e)
      {
         WebAccessSession ws = WebAccessSession.GetSessionObject();
         bool failed = false;

         // Save the file to disk
         string filename = Path.Combine(Configuration.GetTempDirectoryPath(), Path.GetRandomFileName());
         // The filename is built before the try block so that the finally block can always delete
         // it, even when the import throws early.
         try
         {
            // Import file
            try
            {
               LFSO91Lib.LFDatabase lfdb = ws.ConnectionManager.GetRepositoryByName(this.RepositoryName);
               // With no uploaded file nothing is imported, failed stays false, and the page still
               // redirects.
               if ((this.NewFile.HasFile) && (!string.IsNullOrEmpty(this.NewFile.FileName)))
               {
                  string actualname = this.NewFile.FileName;
                  string extension = Path.GetExtension(this.NewFile.FileName);

                  // Path.GetRandomFileName yields a name such as "k3x9q2ab.m1z". Its random
                  // extension is swapped for the upload's, so "scan.PNG" leads to "k3x9q2ab.PNG",
                  // and the importers later see the real file type.
                  int pos = filename.LastIndexOf(".");
                  if (pos != -1)
                  {
                     filename = filename.Substring(0, pos) + extension;
                  }
                  this.NewFile.MoveTo(filename, MoveToOptions.Overwrite);

                  UserSettings curSettings = ws.ConnectionManager.GetUserSettings(lfdb);
                  bool conversion = false;

                  // A comma-separated list of extensions, without dots, that are imported as page
                  // images or text rather than as an electronic file. The built-in list applies
                  // only when the setting is absent.
                  string setting = curSettings["[OPTIONS]ImportConversionList"];
                  if (setting == null)
                  {
                     setting = "tif,tiff,bmp,pcx,jpg,jpeg,txt,gif,png";
                  }

                  string[] types = setting.Split(',');
                  foreach (string type in types)
                  {
                     // The comparison ignores case: "jpg" becomes ".JPG", which matches an upload
                     // ending in ".jpg".
                     if (("." + type).ToUpper() == extension.ToUpper())
                     {
                        conversion = true;
                        break;
                     }
                  }

                  // This is either a volume ID or -1 from the first dropdown entry.
                  int volumeToUse = int.Parse(this.DropDownVolume.SelectedValue);
                  // Briefcase files take the asynchronous ImportService path. Every other
                  // extension creates a single document.
                  if (extension.ToUpper() == ".LFB")
                  {
                     UploadManager up = UploadManager.Instance;
                     // The temp file is registered with UploadManager so that ImportService can
                     // find it by the returned upload ID.
                     string uploadUID = up.put(filename, actualname, Session.SessionID, false, this.NewFile.ContentType);

                     ImportService handler = new ImportService();
                     LFSO91Lib.LFFolder parentFolder = (LFSO91Lib.LFFolder)lfdb.GetEntryByID(int.Parse(this.ParentID));
                     string uid = handler.ImportBriefcase(this.RepositoryName, uploadUID, parentFolder.FullPath, volumeToUse, true, -1).ToString();
                     Common.ImportProgress progress = new Common.ImportProgress();
                     bool templates_populated = false;

                     // Polls every 50 ms until the import state is FAILED or SUCCEEDED. The
                     // request thread stays blocked for the whole briefcase import.
                     do
                     {
                        progress = handler.CheckCompletionStatus(uid);
                        System.Threading.Thread.Sleep(50);
                        BriefcaseTemplateConfigureInfoList templatesConfigurationInfo = handler.TemplateMatchRequested(uid);
                        // A template-match request is answered once, with ignoreAll set to true,
                        // so the import resumes without mapping templates. Later requests in the
                        // same run are not answered again.
                        if (templatesConfigurationInfo != null && !templates_populated)
                        {
                           templatesConfigurationInfo.ignoreAll = true;
                           handler.ResumeImportBriefcase(uid, templatesConfigurationInfo);
                           templates_populated = true;
                        }
                     }
                     while (progress.importState != Import_State.FAILED && progress.importState != Import_State.SUCCEEDED);

                     // A failure is thrown with the service's message, or with the
                     // FAILED_TO_IMPORT_BRIEFCASE string when that message is empty. The generic
                     // catch below shows it to the user.
                     if (Import_State.FAILED == progress.importState)
                     {
                        throw new Exception(string.IsNullOrEmpty(progress.errMessage) ? StringTable.GetString("FAILED_TO_IMPORT_BRIEFCASE") : progress.errMessage);
                     }

                     UploadManager.removeEntry(uploadUID);
                  }
                  else
                  {
                     // Creates the document under the parent folder first and imports its content
                     // afterwards.
                     DocumentService doc = new DocumentService();

                     Dictionary<string, object> docProps = doc.CreateNewDefDocumentByNameByVolID(this.RepositoryName,
                                                                                                 int.Parse(this.ParentID),
                                                                                                 actualname,
                                                                                                 volumeToUse);
                     // If the name is taken, the service returns NewDocumentCreated false and a
                     // suggested name; one retry is made with that name.
                     if (!(bool)docProps["NewDocumentCreated"])
                     {
                        // let's try again with the suggested name
                        docProps = doc.CreateNewDefDocumentByNameByVolID(this.RepositoryName,
                                                                         int.Parse(this.ParentID),
                                                                         docProps["NewDocumentNameSuggestion"].ToString(),
                                                                         volumeToUse);
                     }

                     if ((bool)docProps["NewDocumentCreated"])
                     {
                        DocumentProcessor91.DocumentImporter importer = new DocumentProcessor91.DocumentImporterClass();

                        LFSO91Lib.LFDocument lfdoc = (LFSO91Lib.LFDocument)lfdb.GetEntryByID((int)docProps["NewDocumentID"]);
                        importer.Document = lfdoc;
                        // Listed extensions go through ImportTextFromFile for ".TXT" and
                        // ImportImagesFromFile for the rest. Unlisted extensions are attached with
                        // ImportElectronicFile.
                        if (conversion)
                        {
                           if (extension.ToUpper() == ".TXT")
                           {
                              // Use ImportTextFromFile because we are dealing with a text file.
                              importer.ImportTextFromFile(filename);
                           }
                           else
                           {
                              // Use ImportImagesFromFile because we are uploading an image
                              // file into a Obnevio electronic document.
                              importer.ImportImagesFromFile(filename);
                           }
                        }
                        else
                        {
                           // Use ImportElectronicFile because we are uploading a non-image
                           // file into a Obnevio electronic document.
                           importer.ImportElectronicFile(filename);
                        }

                        // Free our COM object
                        lfdoc.Dispose();
                     }

                     // This covers the case where the retry with the suggested name also failed to
                     // create the document.
                     if (!(bool)docProps["NewDocumentCreated"])
                     {
                        throw new Exception(StringTable.GetString("FAILED_TO_IMPORT_FILE"));
                     }
                  }
               }
            }
            catch (COMException error)
            {
               // display the exception.
               failed = true;

               // COM errors from the repository libraries go through ErrorHandler.Standardize for
               // a readable message. Other exceptions show their own message.
               string message = ErrorHandler.Standardize(error).Message;

               this.ErrorMessage.InnerText = message;
               this.ErrorMessage.Visible = true;
            }
            catch (Exception error)
            {
               // display the exception.
               failed = true;

               this.ErrorMessage.InnerText = error.Message;
               this.ErrorMessage.Visible = true;
            }
         }
         finally
         {
            // Errors from deleting the temp file are swallowed, so that cleanup cannot replace the
            // import's outcome or stop the redirect.
            try
            {
               File.Delete(filename);
            }
            catch (Exception) { }
         }

         // On failure there is no redirect, so the page re-renders with ErrorMessage visible.
         if (!failed)
         {
            // Clear the cache so the user's actions show up
            ws.ClearListing();

            // Go back to where we initially were
            this.Response.Redirect(this.ReturnAddress);
         }
      }

      /// <summary>
      /// The name of the repository
      /// </summary>
      public string RepositoryName
      {
         get
         {
            // The first read resolves the name and caches it in ViewState. It uses the logged-in
            // repository if the session is still logged into it, and the default repository
            // otherwise.
            if (this.ViewState["RepositoryName"] != null)
            {
               return (string)this.ViewState["RepositoryName"];
            }

            ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);

            // look for the loggedin repo first
            string loggedInRepo = cm.GetLoggedInRepositoryName();
            string repositoryName = null;

            // if user is not logged into any repo, revert to default one

            if (string.IsNullOrEmpty(loggedInRepo) || !ConnectionManager.IsLoggedIn(loggedInRepo, Session))
            {
               repositoryName = cm.GetDefaultRepositoryName();

            }
            else
            {
               repositoryName = loggedInRepo;
            }

            // set the selected repository
            this.ViewState["RepositoryName"] = repositoryName;

            return repositoryName;
         }
         set
         {
            // Null is ignored so that a request without "db" falls back to the getter's
            // resolution.
            if (null != value)
            {
               this.ViewState["RepositoryName"] = value;
            }
         }
      }

      /// <summary>
      /// The return address of the page where we start from. 
      /// 
      /// When we are complete we can return to this page
      /// </summary>
      public string ReturnAddress
      {
         get
         {
            return (string)this.ViewState["ReturnAddress"];
         }
         set
         {
            // Write-once: the first value stored in ViewState is kept and later assignments are
            // ignored.
            if (this.ViewState["ReturnAddress"] == null)
            {
               this.ViewState["ReturnAddress"] = value;
            }
         }
      }

      /// <summary>
      /// The id of the parent for the import
      /// </summary>
      public string ParentID
      {
         get
         {
            return (string)this.ViewState["ParentID"];
         }
         set
         {
            // A missing parent ID becomes "1", which Import_Click parses as the target folder.
            this.ViewState["ParentID"] = (value == null ? "1" : value);
         }
      }
   }
}
