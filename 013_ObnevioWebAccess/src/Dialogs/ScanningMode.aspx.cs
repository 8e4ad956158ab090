/*
 * Sets up the scanning mode dialog, where the user picks basic or standard mode. Every load shares
 * the session's connection under a key joined with a machine tag. It also records a culture name
 * for the client, reducing Chinese variants to a parent culture, and reads a two-letter language
 * code from resources. The first load also configures the do-not-show-again box, the optional
 * language-pack link, and the upgrade links, whose text includes a version read from a build
 * number file and the installer size. ScanningVersion is kept in view state so it survives
 * postbacks.
 */
using System;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using System.Globalization;

namespace Obnevio.WebAccess.Dialogs
{
    public class ScanningMode : Obnevio.WebAccess.DialogPage
    {
        protected HtmlForm form1;
        protected RadioButton BasicModeBtn;
        protected RadioButton StandardModeBtn;
        protected CheckBox cbDoNotDisplayAgain;
        protected HtmlGenericControl UpgradeDownload;
        protected HtmlAnchor UpgradeDownloadButton;
        protected HtmlGenericControl UpgradeDownloadMetroMode;
        protected HtmlAnchor UpgradeDownloadMetroModeButton;
        protected HtmlGenericControl LanguagePackDownload;
        protected HtmlAnchor DownloadLPButton;
        protected HiddenField CultureInfo;
        protected HiddenField SharingKey;
        protected Literal uxData;
        protected Literal ErrorLabel;

        /// <summary>
        /// Any exception while mapping or reading the language pack file, such as a missing file,
        /// makes the getter return "0" with no unit.
        /// </summary>
        protected string ScanningLPSize
        {
            get
            {
                try
                {
                    FileInfo fInfo = new FileInfo(Server.MapPath("../" + Resources.StringTable.GetString("_SCANNING_LP_INSTALL_LOCATION")));
                    double size = fInfo.Length;

                    return ConvertBytesToString(size);
                }
                catch (Exception)
                {
                    return "0";
                }
            }
        }

        private int ConvertVersionStringToInt(string version)
        {
            string[] versions = version.Trim().Split(new Char[] { '.' });
            int versionLength = versions.Length;

            int newVersion = int.Parse(versions[0]);
            newVersion *= 10;

            if (versionLength >= 2)
            {
                newVersion += int.Parse(versions[1]);
            }

            newVersion *= 100;

            if (versionLength >= 3)
            {
                newVersion += int.Parse(versions[2]);
            }

            newVersion *= 10000;

            if (versionLength >= 4)
            {
                newVersion += int.Parse(versions[3]);
            }

            return newVersion;

        }

        /// <summary>
        /// Divides by 1024 while the value is at least 1024, up to the TB unit. For example
        /// 1,572,864 bytes becomes 1536 KB and then 1.5 MB, returned as "1.5 MB".
        /// </summary>
        private string ConvertBytesToString(double bytes)
        {
            string measure = "b";

            if (bytes >= 1024)
            {
                bytes /= 1024;
                measure = "KB";
            }

            if (bytes >= 1024)
            {
                bytes /= (1024);
                measure = "MB";
            }

            if (bytes >= 1024)
            {
                bytes /= (1024);
                measure = "GB";
            }

            if (bytes >= 1024)
            {
                bytes /= (1024);
                measure = "TB";
            }

            return (Math.Round(bytes, 1)).ToString() + " " + measure;
        }

        protected string ScanningVersion
        {
            get
            {
                // This is null until the first load reads the build number file; if that file is
                // absent, the null formats as empty text in the upgrade link labels.
                return (string)ViewState["ScanningVersion"];
            }
            set
            {
                ViewState["ScanningVersion"] = value;
            }
        }


        /// <summary>
        /// This stays null when the resource string is blank after trimming.
        /// </summary>
        protected string LanguageCode;

        protected override void OnLoad(EventArgs e)
        {
            BasicModeBtn.Text = Resources.StringTable.GetString("BASIC");
            StandardModeBtn.Text = Resources.StringTable.GetString("STANDARD");
            uxData.Text = StringTable.GetString("DEBUG_TEXT");

            OKName = Resources.StringTable.GetString("OK");
            OKFunc = "OKClick";
            ShowButtons = true;
            ShowCancel = true;
            

            HelpFile = Obnevio.WebAccess.Common.Configuration.GetHelpUrl("#Scanning/Basic%20vs.%20Standard Mode.htm");

            string key = ConnectionManager.GetConnectionManager(System.Web.HttpContext.Current.Session).MakeAvailableForSharing();
            String machineTag = ConnectionManager.GetMachineTag(Request, Response);
            // The sharing key and machine tag are joined with a vertical bar, so key k and tag m
            // give "k|m".
            this.SharingKey.Value = String.Format("{0}|{1}", key, machineTag);

            string cultureStr = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;

            // Chinese has extra steps since there are numerous translations of Chinese
            // and the languages must be reduced with a bit of care.
            if (cultureStr.StartsWith("zh", StringComparison.CurrentCultureIgnoreCase))
            {
                try
                {
                    // By using CreateSpecificculture we will reduce a 
                    // language code like zh-tw to a language that the 
                    // .NET framework has installed translations for.
                    // If it can't be resolved to an installed translation
                    // there will be an annonymous reduction to the covering language.
                    System.Globalization.CultureInfo specificCulture = System.Globalization.CultureInfo.CreateSpecificCulture(cultureStr);
                    if (specificCulture.Parent != null)
                    {
                        // The parent culture's name, not the specific culture's name, is what the
                        // client receives.
                        cultureStr = specificCulture.Parent.Name;
                    }
                    else
                    {
                        cultureStr = "zh-Hans";
                    }
                }
                catch (Exception)
                {
                    // Any failure to create a specific culture falls back to "zh-Hans".
                    cultureStr = "zh-Hans";
                }
            }

            this.CultureInfo.Value = cultureStr;

            // grab the information even off the Resources.StringTable in case they are lanaguages like zh that are not CultureInfo recognized
            if (StringTable.GetString("_TWO_LETTER_ISO_LANGUAGE_STRING").Trim().Length > 0)
                LanguageCode = StringTable.GetString("_TWO_LETTER_ISO_LANGUAGE_STRING");

            // ScanningVersion is restored from view state on postbacks, so the build number file
            // is read only on the first request.
            if (!IsPostBack)
            {
                cbDoNotDisplayAgain.Visible = true;
                cbDoNotDisplayAgain.Text = Resources.StringTable.GetString("DO_NOT_SHOW_DIALOG_AGAIN");
                // The language-pack link is hidden when the resource path is blank or the mapped
                // file does not exist. Otherwise one prompt string serves as both tooltip and
                // visible text, and the link opens in a new window.
                if (StringTable.GetString("_SCANNING_LP_INSTALL_LOCATION").Trim().Length == 0)
                {
                    LanguagePackDownload.Visible = false;
                }
                else
                {
                    if (!System.IO.File.Exists(Server.MapPath("../" + StringTable.GetString("_SCANNING_LP_INSTALL_LOCATION"))))
                    {
                        LanguagePackDownload.Visible = false;
                    }
                    else
                    {
                        string downloadPromptWithLanguage = string.Format(Resources.StringTable.GetString("DOWNLOAD_SCANNING_LP_FOR_X_LANGUAGE"), StringTable.GetString("_CURRENT_LANGUAGE_NAME"), this.ScanningLPSize);
                        this.DownloadLPButton.Attributes["title"] = downloadPromptWithLanguage;
                        this.DownloadLPButton.HRef = "../" + StringTable.GetString("_SCANNING_LP_INSTALL_LOCATION");
                        this.DownloadLPButton.Target = "_blank";
                        this.DownloadLPButton.InnerText = downloadPromptWithLanguage;
                    }
                }

                // The installer links use the unmapped relative path, while the existence and size
                // checks use the server-mapped path.
                string versionFileLocation = "../Scanning\\WebScanBuildNum.txt";
                string scPath = "../" + StringTable.GetString("_SCANNING_INSTALL_LOCATION");
                string mapPath = Server.MapPath(scPath);
                string mapVersionPath = Server.MapPath(versionFileLocation);
                this.UpgradeDownloadButton.HRef = scPath;
                this.UpgradeDownloadMetroModeButton.HRef = scPath;

                FileInfo t = new FileInfo(mapPath);

                if (File.Exists(mapVersionPath))
                {
                    // The text is trimmed so trailing line breaks in the file do not reach the
                    // link text.
                    ScanningVersion = File.ReadAllText(mapVersionPath).Trim();
                }

                // Both upgrade links get the same version and installer size, formatted with
                // separate resource strings.
                this.UpgradeDownloadButton.InnerText = string.Format(Resources.StringTable.GetString("SCANNING_UPGRADE_FOUND_FORMATTER"), ScanningVersion, ConvertBytesToString(t.Length));
                this.UpgradeDownloadMetroModeButton.InnerText = string.Format(Resources.StringTable.GetString("SCANNING_UPGRADE_FOUND_METRO_MODE_FORMATTER"), ScanningVersion, ConvertBytesToString(t.Length));
            }

            base.OnLoad(e);
        }



        public string GetSettingsKey()
        {
            return "ConfirmScanMode";
        }
    }
}
