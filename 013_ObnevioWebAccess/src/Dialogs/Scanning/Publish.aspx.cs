/*
 * Shows a close-only dialog whose download label includes the size of the scanning installer. The
 * installer path comes from a string resource, mapped two folders up from this page. Its byte
 * length is divided by 1024 up to four times and rounded to one decimal with a unit suffix.
 * ScanningLPSize applies the same steps to the language pack path.
 */
using System;
using System.IO;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Resources;


namespace Obnevio.WebAccess.Dialogs.Scanning
{
    public class Publish : DialogPage
    {
        protected HtmlForm form1;
        protected Label lblDownloadLabel;

        protected string ScanningSize
        {
            get
            {
                // If the mapped file does not exist, reading Length throws, and the exception is
                // not handled in this getter.
                FileInfo fInfo = new FileInfo(Server.MapPath("../../" + Resources.StringTable.GetString("_SCANNING_INSTALL_LOCATION")));
                double size = fInfo.Length;
                string SizeString = "b";

                // Each step divides by 1024 only while the value is still at least 1024. For
                // example 5,242,880 bytes becomes 5120 KB, then 5 MB, and stops there as "5 MB",
                // while 500 bytes stays "500 b".
                if (size >= 1024)
                {
                    size /= 1024;
                    SizeString = "KB";
                }
                if (size >= 1024)
                {
                    size /= (1024);
                    SizeString = "MB";
                }
                if (size >= 1024)
                {
                    size /= (1024);
                    SizeString = "GB";
                }
                if (size >= 1024)
                {
                    size /= (1024);
                    SizeString = "TB";
                }


                // ToString formats with the current culture, so the decimal separator in a value
                // such as 1.5 follows the request's culture.
                return (Math.Round(size, 1)).ToString() + " " + SizeString;
            }
        }

        protected string ScanningLPSize
        {
            get
            {
                FileInfo fInfo = new FileInfo(Server.MapPath("../../" + Resources.StringTable.GetString("_SCANNING_LP_INSTALL_LOCATION")));
                double size = fInfo.Length;
                string SizeString = "b";

                if (size >= 1024)
                {
                    size /= 1024;
                    SizeString = "KB";
                }
                if (size >= 1024)
                {
                    size /= (1024);
                    SizeString = "MB";
                }
                if (size >= 1024)
                {
                    size /= (1024);
                    SizeString = "GB";
                }
                if (size >= 1024)
                {
                    size /= (1024);
                    SizeString = "TB";
                }


                return (Math.Round(size, 1)).ToString() + " " + SizeString;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            OKName = Resources.StringTable.GetString("CLOSE");
            ShowCancel = false;
            base.OnLoad(e);
            // Only the installer size is placed in the label; the language pack size is computed
            // by the separate getter when it is read.
            lblDownloadLabel.Text = String.Format(Resources.StringTable.GetString("CLICK_TO_DOWNLOAD_FORMATTER"), ScanningSize );
        }
    }
}
