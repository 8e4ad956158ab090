/*
 * Shows an import or export log in a dialog with no buttons. When the request carries a token, the
 * log file name is derived from the session id and that token and resolved under the temp
 * directory. The file is read into the page and then deleted, so each log is shown once. A missing
 * file, or a path that resolves outside the temp directory, shows a not-found message.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    public class LogDialog : DialogPage
    {
        protected string hDirection;
        protected HtmlForm form1;
        protected HtmlGenericControl LogData;

        protected string DialogTitle
        {
            get
            {
                // We'll know if it's an import log or not because client makes the 
                // specific call
                if (StringUtil.IsYesTrueOrOne(Request["isImport"]))
                    return StringTable.GetString("IMPORT_LOG");

                return StringTable.GetString("EXPORT_LOG");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.ShowButtons = false;
            base.OnLoad(e);

            // Without a token the log area keeps whatever the markup holds.
            if (!string.IsNullOrEmpty(Request["token"]))
            {
                string tempDirectory = Configuration.GetTempDirectoryPath();
                string logFileName = StringUtil.GetLogPathByToken(this.Session.SessionID, Request["token"]);
                string logFilePath = Path.Combine(tempDirectory, logFileName);

                // Containment is checked before the file is read, so a name resolving outside the
                // temp directory is treated as not found.
                if (IsInsideDirectory(tempDirectory, logFilePath) && File.Exists(logFilePath))
                {
                    LogData.InnerHtml = File.ReadAllText(logFilePath);
                    File.Delete(logFilePath);
                }
                else
                {
                    LogData.InnerHtml = StringTable.GetString("BRIEFCASE_LOG_NOT_FOUND");
                }
            }
        }

        private static bool IsInsideDirectory(string directory, string path)
        {
            // A trailing separator is added so a sibling does not pass as inside: with base
            // "C:\temp\", the path "C:\temp2\x.log" fails the prefix test. The comparison ignores
            // case. An empty directory falls back to the current one.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
                !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
    }
}
