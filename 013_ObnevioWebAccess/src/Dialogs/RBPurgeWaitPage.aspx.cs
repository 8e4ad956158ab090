/*
 * Prepares a progress page shown while a recycle bin purge runs. It reads repository, entry id,
 * row, page id and a purge-all flag from the query string and HTML-encodes each. Missing values
 * become empty strings, or "false" for the flag, so the read-only properties never hand null to
 * the page markup. The OK button is hidden, and cancel and close both call the same client
 * function.
 */
namespace Obnevio.WebAccess.Dialogs
{
    using System;
    using System.Web;
    using Obnevio.WebAccess.Resources;
    using System.Web.UI.WebControls;
    using Obnevio.WebAccess.Common.Util;
    using Obnevio.WebAccessHandlers;
    using Obnevio.WebAccess;
    using System.Web.UI.HtmlControls;

    public class RBPurgeWaitPage : Obnevio.WebAccess.DialogPage
    {
        private string m_RepositoryName;
        /// <summary>
        /// The initial value matches the fallback used in OnLoad, so purgeAll reads "false" even
        /// before OnLoad runs.
        /// </summary>
        private string m_purgeAll = "false";
        private string m_entryId;
        private string m_row;
        private string m_pageId;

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

        public string purgeAll
        {
            get
            {
                return m_purgeAll;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            ShowButtons = true;
            ShowOK = false;
            ShowCancel = true;

            // Cancel and the window close both route to the same client function.
            CancelFunc = "preInitClick";
            CloseFunc = "preInitClick";

            m_RepositoryName = HttpUtility.HtmlEncode(Request.QueryString["r"]);

            m_entryId = HttpUtility.HtmlEncode(Request.QueryString["entryId"]);
            m_row = HttpUtility.HtmlEncode(Request.QueryString["row"]);
            m_pageId = HttpUtility.HtmlEncode(Request.QueryString["pageId"]);
            // Each value is HTML-encoded before it is stored, so characters such as < or & reach
            // the page in escaped form.
            m_purgeAll = HttpUtility.HtmlEncode(Request.QueryString["purgeAll"]);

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

            // Unlike the other parameters, a missing or empty purge-all flag defaults to the
            // string "false" rather than to an empty string.
            if(String.IsNullOrEmpty(m_purgeAll))
            {
                m_purgeAll = "false";
            }


            // All fields and button settings are assigned before base.OnLoad is called.
            base.OnLoad(e);
        }
    }
}
