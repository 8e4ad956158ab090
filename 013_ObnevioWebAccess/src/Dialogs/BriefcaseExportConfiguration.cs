/*
 * Builds the export dialog for a briefcase. It sets the dialog's OK, close and help wiring, sizes
 * the name and password boxes, and pre-fills a briefcase name that is safe to use as a file name.
 * Query values drive the page: "i" lists entry IDs, "r" names the repository, and "showSigning"
 * and "defSigningVal" can hide the signing section or pre-check its box.
 */
using System;
using System.Web;
using System.Web.UI;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Dialogs;
using System.IO;

namespace Obnevio.WebAccess.Dialogs
{
    public class BriefcaseExportConfiguration : DialogPage
    {
        protected string hDirection;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl BriefcaseNameSection;
        protected System.Web.UI.WebControls.TextBox BriefcaseName;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox EncryptCheck;
        protected System.Web.UI.WebControls.TextBox PasswordTB1;
        protected System.Web.UI.WebControls.TextBox PasswordTB2;
        protected System.Web.UI.HtmlControls.HtmlGenericControl SigningSection;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox SignBriefcaseCheck;

        /// <summary>
        /// The OK label, the client function names, the cancel flag and the help link are assigned
        /// before base.OnLoad, so they are already set when the base dialog's load runs.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            OKName = StringTable.GetString("OK");
            OKFunc = "OKFunc";
            CloseFunc = "CloseFunc";
            ShowCancel = true;
            HelpFile = Common.Configuration.GetHelpUrl("#Exporting%20Briefcases.htm");
            base.OnLoad(e);

            // Any "_DIRECTION" string other than exactly "rtl" yields "left".
            hDirection = StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";

            BriefcaseName.Style[HtmlTextWriterStyle.Width] = "245px";

            PasswordTB1.Style[HtmlTextWriterStyle.Width] = "180px";
            PasswordTB2.Style[HtmlTextWriterStyle.Width] = "180px";


            PopulateNameField();

            // Only the exact value "0" hides the signing section, so a missing parameter leaves it
            // shown. In the same way, only the exact value "1" pre-checks the sign box below.
            if (string.Equals(Request["showSigning"], "0"))
            {
                SigningSection.Style[HtmlTextWriterStyle.Display] = "none";
            }

            if (string.Equals(Request["defSigningVal"], "1"))
            {
                SignBriefcaseCheck.Checked = true;
            }
        }

        /// <summary>
        /// With no "i" parameter the name section is hidden. A single ID names the briefcase after
        /// that entry, which is fetched by number from the session's repository. Two or more IDs,
        /// such as "12,15", use the localized SELECTED_ENTRIES text instead.
        /// </summary>
        private void PopulateNameField()
        {
            string ids = Request["i"];
            if (ids != null)
            {
                string briefcaseName = "";
                string repositoryString = Request["r"];
                string[] splitIDs = ids.Split(",".ToCharArray());
                if (splitIDs.Length == 1)
                {
                    ConnectionManager cm = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
                    LFDatabase repository = cm.GetRepositoryByName(repositoryString);
                    ILFEntry entry = (ILFEntry)((ILFDatabase)repository).GetEntryByID(Int32.Parse(splitIDs[0]));
                    briefcaseName = entry.Name;
                }
                else if (splitIDs.Length > 1)
                {
                    briefcaseName = StringTable.GetString("SELECTED_ENTRIES");
                }
                // Each character that Path rejects in a file name becomes '_', so an entry named
                // "a/b" pre-fills as "a_b".
                char[] invalidChars = Path.GetInvalidFileNameChars();
                for (int charLoop = 0; charLoop < invalidChars.Length; charLoop++)
                {
                    briefcaseName = briefcaseName.Replace(invalidChars[charLoop], '_');
                }

                BriefcaseName.Text = briefcaseName;
            }
            else
            {
                BriefcaseNameSection.Visible = false;
            }
        }
    }


}
