/*
 * Prepares the new-folder dialog, computing layout values for right-to-left languages and
 * proposing a folder name. OnLoad reads the repository, template name and parent folder id from
 * the query string and fetches the parent folder. It then fills the name box with the folder's
 * suggestion based on either the user's current text or the localized default.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Util;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    public class NewFolderDialog : DialogPage
	{		
        #region Private members
        private string m_parentPathId;
        private string m_RepositoryName;
        #endregion

        #region HtmlControls
        protected string hDirection;
        protected string toolTipWidth;
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputText txtNewFolderName;
        #endregion

        #region Public Properties
        public string parentPathId
        {
            set
            {
                m_parentPathId = value;
            }
            get
            {
                return this.m_parentPathId;
            }
        }
        public string RepositoryName
        {
            set
            {
                m_RepositoryName = value;
            }
            get
            {
                return this.m_RepositoryName;
            }
        }
        public string TemplateName
        {
            set;
            get;
        }

        #endregion

		protected override void OnLoad(EventArgs e)
        {
            // The tooltip is aligned to the right edge for right-to-left UI languages and to the
            // left otherwise.
            hDirection = Obnevio.WebAccess.Resources.StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";
            // Derived from the localized dialog width minus 22 pixels. For example, a width of
            // "400" gives "378px"; a non-numeric resource value makes int.Parse throw.
            toolTipWidth = (int.Parse(Obnevio.WebAccess.Resources.StringTable.GetString("_NEW_FOLDER_DIALOG_WIDTH")) - 22).ToString() + "px";

            OKName = Obnevio.WebAccess.Resources.StringTable.GetString("OK");;
            OKFunc = "OKClick";

            base.OnLoad(e);
            RepositoryName = Request.QueryString["r"];
            // Encoded because the template name is written back into the page.
            TemplateName = System.Web.HttpUtility.HtmlEncode(Request.QueryString["templateName"]);

            // Parsing before any repository call means a missing or non-numeric ParentPathID fails
            // immediately; the stored property is the reformatted number.
            int folID = int.Parse(Request.QueryString["ParentPathID"]);
            parentPathId = folID.ToString();
            
            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase repos = session.ConnectionManager.GetRepositoryByName(RepositoryName);
            LFFolder folder = (LFFolder)repos.GetEntryByID(folID);

            //Set up suggested name, try not to lose what user has input
            string defaultName = txtNewFolderName.Value;
            if (string.IsNullOrEmpty(defaultName))
            {
                defaultName = Obnevio.WebAccess.Resources.StringTable.GetString("NEW_FOLDER");
            }
            // The folder turns the base name into its suggestion, so even user-typed text may be
            // altered here.
            txtNewFolderName.Value = folder.GetNameSuggestion(defaultName);
        }
	}
}
