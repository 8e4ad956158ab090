/*
 * Builds the page that offers the signing component's installer for download. The query string's
 * "Command" and "isUpgrade" values pick the OK button's label and width. A version text file
 * beside the site decides which installer link and which size to show. An upgrade request adds a
 * red warning message and an upgrade title. GetExtString supplies the version text to both OnLoad
 * and ActiveXControlSize, and it reads the file again on each call.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs.DigSig
{
   public class Install : DialogPage
   {
      /// <summary>
      /// True only when the query value "isUpgrade" is exactly "1". It is set first in OnLoad and
      /// read by the label choices that follow.
      /// </summary>
      public bool IsUpgrade;
      protected System.Web.UI.HtmlControls.HtmlForm form1;
      protected System.Web.UI.WebControls.Label lblDownloadLabel;
      protected System.Web.UI.HtmlControls.HtmlAnchor DownloadMSI;
      protected System.Web.UI.WebControls.Label UpgradeMessage;

      protected override void OnLoad(EventArgs e)
      {
         IsUpgrade = string.Equals("1", Request.QueryString["isUpgrade"]);
         // Exporting a briefcase gets its own label whether or not this is an upgrade. Signing a
         // document or configuring a certificate changes the label only for upgrades. Every other
         // case shows a plain Close button. The longer labels get a 20em button.
         if (string.Equals("SignBriefcase", Request.QueryString["Command"]))
         {
            ButtonWidth = "20em";
            if (!IsUpgrade)
            {
               OKName = StringTable.GetString("CONTINUE_EXPORT_WITHOUT_SIGNING");
            }
            else
            {
               OKName = StringTable.GetString("SIGN_BRIEFCASE_WITHOUT_UPGRADING");
            }
         }
         else if (string.Equals("1", Request.QueryString["isUpgrade"]) &&
             string.Equals("SignDocument", Request.QueryString["Command"]))
         {
            ButtonWidth = "20em";
            OKName = StringTable.GetString("CONTINUE_SIGNING_WITHOUT_UPGRADING");
         }
         else if (string.Equals("1", Request.QueryString["isUpgrade"]) &&
             string.Equals("ConfigureSigningCertificate", Request.QueryString["Command"]))
         {
             ButtonWidth = "20em";
             OKName = StringTable.GetString("CONTINUE_WITHOUT_UPGRADING");
         }
         else
         {
            OKName = StringTable.GetString("CLOSE");
         }

         DownloadMSI.InnerText = StringTable.GetString("ACTIVEX_CONTROL_MSI_DOWNLOAD_MSG");

         // An empty result means no version file was found or it could not be read, so the
         // unversioned install location is linked.
         var extString = GetExtString();

         if (string.IsNullOrEmpty(extString))
         {
             DownloadMSI.HRef = "../../" + StringTable.GetString("_DIG_SIG_ACTIVEX_MSI_INSTALL_LOCATION");
         }
         else if (string.Equals(StringTable.GetString("_TWO_LETTER_ISO_LANGUAGE_STRING"), "EN", StringComparison.InvariantCultureIgnoreCase))
         {
             // For English, the version text is inserted into the formatter location string.
             DownloadMSI.HRef = "../../" + string.Format(StringTable.GetString("_DIG_SIG_ACTIVEX_MSI_INSTALL_LOCATION_FORMATTER"), extString);
         }
         else
         {
             // If the localized version of the CertAccess.msi exists, we'll use that.  Otherwise, we'll use the English one
             if (System.IO.File.Exists(Server.MapPath("../../" + String.Format("CertAccess_{0}_{1}.msi", StringTable.GetString("_TWO_LETTER_ISO_LANGUAGE_STRING").ToLowerInvariant(), extString))))
             {
                 // The name is built from the lowercased two-letter language code and then the
                 // version text. For example, "DE" with version text "2" becomes
                 // CertAccess_de_2.msi, resolved with Server.MapPath two folders above this page.
                 DownloadMSI.HRef = "../../" + String.Format("CertAccess_{0}_{1}.msi", StringTable.GetString("_TWO_LETTER_ISO_LANGUAGE_STRING").ToLowerInvariant(), extString);
             }
             else
             {
                 DownloadMSI.HRef = "../../" + string.Format(StringTable.GetString("_DIG_SIG_ACTIVEX_MSI_INSTALL_LOCATION_FORMATTER"), extString);
             }
         }

         

         // ShowCancel is cleared before base.OnLoad, like the OK settings above. The label and
         // message work below runs after the base load.
         ShowCancel = false;
         base.OnLoad(e);


         // Change the download label text, based on whether the user is upgrading or installing
         var lblDownloadText = IsUpgrade ? StringTable.GetString("CLICK_TO_UPGRADE_FORMATTER") : StringTable.GetString("CLICK_TO_INSTALL_FORMATTER");
         // The formatter receives the size text from ActiveXControlSize, such as "1.5 KB".
         lblDownloadLabel.Text = string.Format(lblDownloadText, ActiveXControlSize);
         if (string.Equals("1", Request.QueryString["isUpgrade"]))
         {
            UpgradeMessage.Style[HtmlTextWriterStyle.Color] = "Red";
            UpgradeMessage.Style[HtmlTextWriterStyle.FontSize] = "10pt";
            UpgradeMessage.Style[HtmlTextWriterStyle.MarginTop] = "10px";

            // The message is set as HTML with its lines joined by "<br />". Only one warning line
            // is added, so no break appears.
            var lines = new System.Collections.Generic.List<string>();
            lines.Add(string.Format(StringTable.GetString("DIGSIG_UPGRADE_WARNING_LINE_3")));

            UpgradeMessage.Text = string.Format(string.Join("<br />", lines.ToArray()));
            this.Title = StringTable.GetString("DIGSIG_PUBLISH_TITLE_UPGRADE");
         }
         else
         {
            // Requests that are not upgrades hide the message with display:none instead of
            // removing the label.
            UpgradeMessage.Style[HtmlTextWriterStyle.Display] = "none"; 
         }
      }

      /// <summary>
      /// Get the file size for the MSI file we'll be downloading.
      /// </summary>
      protected string ActiveXControlSize
      {
         get
         {
            var extString = GetExtString();
            System.IO.FileInfo file = null;
            string filePath = "";
            // Picks the versioned or unversioned location the same way as the download link, but
            // from the non-MSI location strings.
            if (string.IsNullOrEmpty(extString))
            {
                filePath = Server.MapPath("../../" + StringTable.GetString("_DIG_SIG_ACTIVEX_INSTALL_LOCATION"));
            }
            else
            {
                filePath = Server.MapPath("../../" + string.Format(StringTable.GetString("_DIG_SIG_ACTIVEX_INSTALL_LOCATION_FORMATTER"), extString));
            }

            if (System.IO.File.Exists(filePath))
            {
                file = new System.IO.FileInfo(filePath);
            }

            // A missing file counts as 0 bytes and yields "0 b".
            double fileSize = file != null ? file.Length : 0;
            string extension = "b";
            // Each step divides by 1024 and moves up one unit, up to TB. For example, 1,536 bytes
            // becomes 1.5 KB, and 5,242,880 bytes becomes 5120 KB and then 5 MB.
            if (fileSize >= 1024)
            {
               fileSize /= 1024.0;
               extension = "KB";
            }
            if (fileSize >= 1024)
            {
               fileSize /= 1024.0;
               extension = "MB";
            }
            if (fileSize >= 1024)
            {
               fileSize /= 1024.0;
               extension = "GB";
            }
            if (fileSize >= 1024)
            {
               fileSize /= 1024.0;
               extension = "TB";
            }
            // Math.Round rounds halves to even by default. The number is turned into text with the
            // current culture, so the decimal separator follows the thread's culture.
            return Math.Round(fileSize, 1) + " " + extension;
         }
      }

      /// <summary>
      /// Returns the trimmed contents of the version file two folders above this page, or "" when
      /// that file is absent. Any exception while checking or reading the file is swallowed and
      /// also yields "".
      /// </summary>
      private string GetExtString()
      {
          string extString = "";
          try
          {
              if (System.IO.File.Exists(Server.MapPath("../../CertAccess_Version.txt")))
              {
                  extString = System.IO.File.ReadAllText(Server.MapPath("../../CertAccess_Version.txt"));
                  extString = extString.Trim();
              }
          }
          catch (Exception) { /* ignore any exception if We cannot find the extension CertAccess file */}

          return extString;
      }

      /// <summary>
      /// Get the file size for the MSI file we'll be downloading.
      /// </summary>
      protected string ActiveXControlLPSize
      {
         get
         {
            // The path comes straight from the language-pack location string, with no version text
            // added. The unit scaling below is the same as in ActiveXControlSize.
            System.IO.FileInfo file = new System.IO.FileInfo(Server.MapPath("../../" + StringTable.GetString("_DIG_SIG_ACTIVEX_LP_INSTALL_LOCATION")));
            double fileSize = file.Length;
            string extension = "b";
            if (fileSize >= 1024)
            {
               fileSize /= 1024.0;
               extension = "KB";
            }
            if (fileSize >= 1024)
            {
               fileSize /= 1024.0;
               extension = "MB";
            }
            if (fileSize >= 1024)
            {
               fileSize /= 1024.0;
               extension = "GB";
            }
            if (fileSize >= 1024)
            {
               fileSize /= 1024.0;
               extension = "TB";
            }
            return Math.Round(fileSize, 1) + " " + extension;
         }
      }
   }
}
