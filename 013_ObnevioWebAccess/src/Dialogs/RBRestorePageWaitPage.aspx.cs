/*
 * Prepares a progress page shown while deleted pages are being restored. It reads repository,
 * entry id, row, page id and a handling option from the query string and HTML-encodes each.
 * Missing values are turned into empty strings, so the read-only properties hand non-null text to
 * the page. The OK button is hidden, and cancel and close both route to one client function.
 */
namespace Obnevio.WebAccess.Dialogs
{
    using System;
    using Obnevio.WebAccess.Resources;
    using System.Web.UI.WebControls;
    using Obnevio.WebAccess.Common.Util;
    using Obnevio.WebAccessHandlers;
    using Obnevio.WebAccess;
    using System.Web.UI.HtmlControls;

    public class RBRestorePageWaitPage : Obnevio.WebAccess.DialogPage
    {
        private string m_RepositoryName;
        private string m_entryId;
        private string m_row;
        private string m_pageId;
        private string m_howToHandle;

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

        public string howToHandle
        {
            get
            {
                return m_howToHandle;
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
            // The handling option is passed through as sent: it is only HTML-encoded and
            // defaulted, with no check of its value.
            m_howToHandle = System.Web.HttpUtility.HtmlEncode(Request.QueryString["howToHandle"]);

            // An absent or empty parameter is normalized to String.Empty here, so the page never
            // receives null for these fields.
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

            if (String.IsNullOrEmpty(m_howToHandle))
            {
                m_howToHandle = String.Empty;
            }

            // Every field is set before base.OnLoad runs.
            base.OnLoad(e);
        }
    }
}
