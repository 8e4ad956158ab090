/*
 * Prepares a progress page for restoring recycle bin entries to a folder path. Query values are
 * HTML-encoded, and missing ones become empty strings. A non-empty target path is normalized so
 * runs of backslashes collapse to one and the path ends with a single backslash. Every backslash
 * is then doubled before the page reads it. Cancel and close share one client function, and OK is
 * hidden.
 */
namespace Obnevio.WebAccess.Dialogs
{
    using System;
    using Obnevio.WebAccess.Resources;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Obnevio.WebAccess.Common.Util;
    using Obnevio.WebAccessHandlers;
    using System.Text.RegularExpressions;
    using Obnevio.WebAccess;
    
    public class RBRestoreEntriesByFullPathWaitPage : Obnevio.WebAccess.DialogPage
    {
        private string m_RepositoryName;
        private string m_entryId;
        private string m_row;
        private string m_pageId;
        private string m_targetPath;

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ProgressBar progressBar;

        public int FinishedState = 3;
        public int FailedState = 2;
        public string RepositoryName
        {
            get
            {
                return m_RepositoryName;
            }
            set
            {
                m_RepositoryName = value;
            }
        }

        public string entryId
        {
            get
            {
                return m_entryId;
            }
        }

        public string row
        {
            get
            {
                return m_row;
            }
        }

        public string pageId
        {
            get
            {
                return m_pageId;
            }
        }

        public string targetPath
        {
            get
            {
                return m_targetPath;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            ShowButtons = true;
            ShowOK = false;
            ShowCancel = true;

            CancelFunc = "preInitClick";
            CloseFunc = "preInitClick";

            m_RepositoryName = System.Web.HttpUtility.HtmlEncode(Request.QueryString["r"]);
            m_entryId = System.Web.HttpUtility.HtmlEncode(Request.QueryString["entryId"]);
            m_row = System.Web.HttpUtility.HtmlEncode(Request.QueryString["row"]);
            m_pageId = System.Web.HttpUtility.HtmlEncode(Request.QueryString["pageId"]);
            // HtmlEncode leaves backslashes untouched, so the normalization below still sees them
            // after encoding.
            m_targetPath = System.Web.HttpUtility.HtmlEncode(Request.QueryString["targetPath"]);

            if (String.IsNullOrEmpty(m_entryId))
            {
                m_entryId = String.Empty;
            }

            if (String.IsNullOrEmpty(m_row))
            {
                m_row = String.Empty;
            }

            if (String.IsNullOrEmpty(m_pageId))
            {
                m_pageId = String.Empty;
            }

            if (String.IsNullOrEmpty(m_targetPath))
            {
                m_targetPath = String.Empty;
            }
            else
            {
                // Appending a backslash before collapsing runs guarantees exactly one trailing
                // separator. For example Docs\\Archive becomes Docs\\Archive\ and then
                // Docs\Archive\, while Docs\Archive\ becomes Docs\Archive\\ and collapses back to
                // Docs\Archive\.
                m_targetPath = m_targetPath + "\\";
                m_targetPath = Regex.Replace(m_targetPath, @"[\\]+", @"\");
                string toReturn = "";
                // The loop reads the targetPath property, which returns the collapsed value just
                // stored in m_targetPath. Each backslash becomes two, so Docs\Archive\ turns into
                // Docs\\Archive\\ before being stored back.
                for (int i = 0; i < targetPath.Length; i++)
                {
                    if (targetPath[i] == '\\')
                        toReturn = toReturn + "\\\\";
                    else
                        toReturn = toReturn + targetPath[i];
                }
                m_targetPath = toReturn;
            }


            base.OnLoad(e);
        }
    }
}
