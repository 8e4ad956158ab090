/*
 * Handles a single image upload: the posted file's extension and size are checked, and an accepted
 * stream is handed to UploadManager.Instance. The returned token goes into a hidden field, and the
 * previous token is removed on the next upload. On first load, the "onupload" query value becomes
 * a JavaScript call statement. That statement is stored in a hidden input and rebuilt from it
 * after each postback. PATH_TO_WA_BASE gives either a relative or an absolute path to the web
 * access root, depending on how the page was opened.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess
{
    public class UploadBitmapPage : WebAccessPage
    {
        /// <summary>
        /// 524288 is 512 * 1024, so with the &lt;= check a 524287-byte file is accepted and a
        /// 524288-byte file is rejected.
        /// </summary>
        protected const int MAX_BYTES = 524287;

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected FileUpload TheFileUpload;
        protected Button BttnHiddenUpload;
        protected HtmlImage Spinner;
        protected HtmlGenericControl MessageDiv;
        protected TextBox Dummy1;
        protected HtmlInputHidden CurrentImageToken;
        protected HtmlInputHidden UploadHandlerInput;

        /// <summary>
        /// Filled only from the file extension; IMG_NONE (zero) means the extension was not
        /// recognised.
        /// </summary>
        protected enum IMG_TYPE
        {
            IMG_NONE = 0,
            IMG_TIFF,
            IMG_GIF,
            IMG_PNG,
            IMG_JPG,
            IMG_BMP
        }

        /// <summary>
        /// Holds the JavaScript statement for the page, or an empty string when no acceptable name
        /// was given.
        /// </summary>
        protected string UploadHandler = string.Empty;
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Hidden at the start of every request; the upload handler shows it on error, and
            // FileName reads this flag.
            MessageDiv.Visible = false;
            TheFileUpload.ToolTip = StringTable.GetString("SELECT_FILE_UPLOAD_TOOLTIP");
            Spinner.Alt = StringTable.GetString("LOADING");
            if (!this.Page.IsPostBack)
            {
                // A "ps" value is used as a string-table key and the looked-up text is
                // HTML-encoded; ViewState keeps the result across postbacks.
                PromptMessage = (String.IsNullOrEmpty(Request.QueryString["ps"]) == false) ? Server.HtmlEncode(StringTable.GetString(Request.QueryString["ps"])) : StringTable.GetString("SELECT_IMAGE_FILE_512KB_PROMPT");
                // Any non-empty "disabled" value turns the file input off.
                this.TheFileUpload.Enabled = string.IsNullOrEmpty(Request.QueryString["disabled"]);

                UploadHandler = HttpContext.Current.Request.QueryString["onupload"];
                // The name must be non-empty and contain only ASCII letters and digits; for
                // example, "onDone" yields "if (waWindow.onDone) waWindow.onDone(token,
                // fileName);".
                if (UploadHandler != null && UploadHandler.Length > 0 && this.IsSafeFunctionName(UploadHandler))
                {
                    UploadHandler = string.Format("if (waWindow.{0}) waWindow.{0}(token, fileName);", UploadHandler);
                }
                else
                {
                    UploadHandler = "";
                }
                // UploadHandler is a plain field and resets on every request, so the hidden input
                // carries the statement to later postbacks.
                UploadHandlerInput.Value = UploadHandler; // set the input with upload handler for persistence
            }
            else
            {
                // restore to persisted state after postback
                Match persisted = Regex.Match(UploadHandlerInput.Value ?? string.Empty, @"^if \(waWindow\.([a-zA-Z0-9]+)\) waWindow\.\1\(token, fileName\);$");
                // The regex accepts only the exact generated form, and \1 requires the same name
                // in both places. The statement is then rebuilt from the captured name instead of
                // reusing the posted text; anything else clears it.
                if (persisted.Success && this.IsSafeFunctionName(persisted.Groups[1].Value))
                {
                    UploadHandler = string.Format("if (waWindow.{0}) waWindow.{0}(token, fileName);", persisted.Groups[1].Value);
                }
                else
                {
                    UploadHandler = "";
                }
            }
        }
        public string PATH_TO_WA_BASE
        {
            get
            {
                // calculate the path to the web access root dynamically, without any 
                // configuration
                if (string.IsNullOrEmpty(Request.QueryString["is"])
                    || (Request.UrlReferrer != null && !string.Equals(Request.UrlReferrer.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase)))
                {
                    // we were loaded from WA (not docbrowse).
                    // The number of levels in is from the root
                    string pathFromRootToMe = this.Server.MapPath("./").Replace(this.Server.MapPath("~/"), "");
                    // The folder difference is split on backslashes; a page in "Dialogs\Upload"
                    // below the root gives 2 levels and "../..", while the root itself gives an
                    // empty string.
                    int levelsFromRoot = pathFromRootToMe.Split("\\".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Length;
                    List<string> upsToRoot = new List<string>(levelsFromRoot);
                    for (int i = 0; i < levelsFromRoot; i++)
                    {
                        upsToRoot.Add("..");
                    }
                    return string.Join("/", upsToRoot.ToArray());
                }
                else // we were loaded from docbrowse
                {
                    // Reached when "is" is set and the referrer's host matches this request's
                    // host.
                    Uri urlReferrer = this.Request.UrlReferrer;
                    // Get the path Docbrowse is running from. It should be webaccess/Dialogs/DocBrowse.aspx
                    string[] pathFromWebserverRoot = urlReferrer.AbsolutePath.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    List<string> pathToRoot = new List<string>();
                    for (int i = 0; i < pathFromWebserverRoot.Length; i++)
                    {
                        if (pathFromWebserverRoot[i].Contains(".aspx") || pathFromWebserverRoot[i].Contains(".htm") || string.Equals(pathFromWebserverRoot[i], "Dialogs", StringComparison.InvariantCultureIgnoreCase))
                        {
                            break;
                        }
                        pathToRoot.Add(pathFromWebserverRoot[i]);
                    }
                    return urlReferrer.Scheme + "://" + urlReferrer.Authority + "/" + string.Join("/", pathToRoot.ToArray());
                }
            }
        }

        /// <summary>
        /// Returns true when no character falls outside A–Z, a–z and 0–9, so an empty string also
        /// passes; callers check the length separately.
        /// </summary>
        protected bool IsSafeFunctionName(string testname)
        {
            Regex rx = new Regex("[^a-zA-Z0-9]");
            return !rx.IsMatch(testname);
        }

        protected void BttnUpload_Click(object sender, EventArgs e)
        {
            UploadManager mgr = UploadManager.Instance;
            // The earlier entry is removed before the new file is checked, so it is gone even if
            // the new upload is then rejected.
            if (CurrentImageToken.Value.Length > 0)
            {
                mgr.removeCurEntry(CurrentImageToken.Value);
            }
            if (TheFileUpload.HasFile)
            {
                string fileName = TheFileUpload.FileName;
                // Lowercasing lets ".JPG" match; a name with no extension gives "" and falls to
                // the default case.
                string extn = System.IO.Path.GetExtension(fileName).ToLower();
                IMG_TYPE iType = IMG_TYPE.IMG_NONE;
                switch (extn)
                {
                    default:
                        iType = IMG_TYPE.IMG_NONE;
                        break;
                    case ".tif":
                    case ".tiff":
                        iType = IMG_TYPE.IMG_TIFF;
                        break;
                    case ".gif":
                        iType = IMG_TYPE.IMG_GIF;
                        break;
                    case ".png":
                        iType = IMG_TYPE.IMG_PNG;
                        break;
                    case ".jpg":
                    case ".jpeg":
                        iType = IMG_TYPE.IMG_JPG;
                        break;
                    case ".bmp":
                        iType = IMG_TYPE.IMG_BMP;
                        break;
                }

                if (iType != IMG_TYPE.IMG_NONE)
                {
                    // TIFF is recognised only so that it gets its own message instead of the
                    // generic not-an-image one.
                    if (iType == IMG_TYPE.IMG_TIFF)
                    {
                        MessageDiv.InnerText = StringTable.GetString("TIFF_IMAGE_FILE_NOT_SUPPORTED");
                        MessageDiv.Visible = true;
                        return;
                    }

                    if (TheFileUpload.PostedFile.InputStream.Length <= MAX_BYTES)
                    {
                        // The token is kept in the hidden field so the next upload can release
                        // this entry.
                        string token = mgr.put(TheFileUpload.PostedFile.InputStream, fileName, Session.SessionID);
                        CurrentImageToken.Value = token;
                    }
                    else
                    {
                        MessageDiv.InnerText = StringTable.GetString("SELECTED_IMAGE_TOO_LARGE");
                        MessageDiv.Visible = true;
                    }
                }
                else
                {
                    MessageDiv.InnerText = StringTable.GetString("NOT_IMAGE_FILE_ERROR");
                    MessageDiv.Visible = true;
                }

            }
            else
            {
                MessageDiv.InnerText = StringTable.GetString("FILE_NOT_FOUND_ERROR");
                MessageDiv.Visible = true;
            }
        }

        protected string FileName
        {
            get
            {
                // Reports the file name only when no error message was shown on this request.
                if (MessageDiv.Visible == false)
                {
                    return this.TheFileUpload.FileName;
                }
                return "";
            }
        }

        public string PromptMessage
        {
            get
            {
                // Stored in ViewState so the first-load prompt survives postbacks.
                return (string)ViewState["PromptMessage"];
            }
            set
            {
                ViewState["PromptMessage"] = value;
            }
        }
    }
}
