using System;
using System.Web;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess
{
    /// <summary>
    /// WebAccessPage is a subclass of Page that sets the ViewState MAC key for every page.
    /// </summary>
    public class WebAccessPage : System.Web.UI.Page 
    {
        private string m_docTypeOuterHTML;
        private string m_metaTagOuterHTML;
        public string DocTypeOuterHTML { get { return m_docTypeOuterHTML; } }
        public string MetaTagOuterHTML { get { return m_metaTagOuterHTML; } }

        /// <summary>
        /// If the view state key is enabled, then a per-user key will be supplied. Override this 
        /// property in your code and return false if you want to use the application-level key  
        /// instead for any reason.
        /// </summary>
        protected virtual bool UsePerUserViewStateKey 
        {
            get 
            {
                return true;
            }
        }

        protected override void OnInit(EventArgs e) 
        {
            base.OnInit(e);
            Obnevio.WebAccess.Common.BrowserInformation browserInfo = new Obnevio.WebAccess.Common.BrowserInformation(this.Request);
            m_metaTagOuterHTML = browserInfo.MetaTag;
            m_docTypeOuterHTML = browserInfo.DoctypeTag;

            if (UsePerUserViewStateKey && Common.Configuration.EnableViewStateKey) 
            {
                // Tying the view state MAC to this per-session key makes view state posted from
                // another session fail validation.
                this.ViewStateUserKey = WebAccessSession.GetSessionObject().ViewStateMacKey;
                // An empty session keeps no ID between requests, so the key would change on every
                // request until something is stored.
                if (Session.Count == 0) 
                {
                    //Need to force a session to exist in order to have a per-session ViewState 
                    //MAC key. 
                    Session["not empty"] = "not empty";
                }
            }

            // created session["maxURLLimit"] for all pages.
            if (Session != null && Session["MaxURLLimit"] == null)
            {
                // -1 (not IE) and IE 9 or later get 16000; older IE gets 2000.
                if (browserInfo.IEVersion == -1f 
                    || browserInfo.IEVersion >= 9f)
                {
                    Session["MaxURLLimit"] = 16000;
                }
                else 
                {
                    Session["MaxURLLimit"] = 2000;
                }
            }
        }

        protected override void OnError(EventArgs e)
        {
            // Callbacks only standardize the error and never transfer to the error page.
            if (this.Page.IsCallback)
            {
                ErrorHandler.Standardize(Server.GetLastError());
                return;                 
            }
            if (this.Context.IsCustomErrorEnabled)
            {
                Server.Transfer("~/Error.aspx");
            }
        }
    }
}
