using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.Controls;
using Obnevio.WebAccess.Resources;
using System.Web.Script.Serialization;

namespace Obnevio.WebAccess.Dialogs
{
    /// <summary>
    /// This is the code behind for the Entry Recycled Items dialog.
    /// </summary>
    public partial class EntryRecycledItems : DialogPage
    {
        //Contains the name of the repository containing the passed entries.
        public string m_repositoryName;

        //Contains the title of the dialog
        public string m_pageTitle;

        //Contains the starting location for the dialog
        public int[] m_startLocation;

        protected string hDirection;

        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Obnevio.WebAccess.Common.Controls.EntryListingControl myELC;

        /// <summary>
        /// OnLoad function called whenever a EntryRecycledItems is loaded.
        /// Needed to setup the dialog with the correct title, OK/Cancel functions, and the
        /// correct buttons.
        /// </summary>
        /// <param name="e">The event parameters, which are ignored</param>
        protected override void OnLoad(EventArgs e)
        {
            // The right-to-left flag from the string table decides which side content is aligned
            // to.
            hDirection = StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";
            this.OKFunc = "OKClick";
            // Cancel and close run the same client function as OK, so every way of leaving the
            // dialog takes one path.
            this.CancelFunc = "OKClick";
            this.CloseFunc = "OKClick";
            this.ShowButtons = true;
            this.ShowCancel = true;

            // The dialog functions and buttons are set before the base load so it can pick them
            // up.
            base.OnLoad(e);
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            DecodeQueryString(serializer);

            myELC.RepositoryName = m_repositoryName;
            // Only the first element of the start location array is used; an empty or absent array
            // leaves the listing control at its own default folder.
            if (m_startLocation != null && m_startLocation.Length > 0)
            {
                myELC.StartingFolderID = m_startLocation[0].ToString();
            }
            // Without a start location the dialog falls back to folder 1, matching the script sent
            // to the client.
            int startLocation = m_startLocation != null && m_startLocation.Length > 0 ? m_startLocation[0] : 1;

            string pageTitle = string.Empty;
            // Folder IDs 0 and 1 are both shown as the root folder, so no repository lookup is
            // made for them.
            if (startLocation == 0 || startLocation == 1)
            {
                pageTitle = Obnevio.WebAccess.Resources.StringTable.GetString("ROOT_FOLDER");
            }
            else
            {
                ConnectionManager connMgr = Obnevio.WebAccess.Common.ConnectionManager.GetConnectionManager(this.Page.Session);
                LFDatabase database = connMgr.GetRepositoryByName(this.m_repositoryName);
                ILFEntry entry = database.GetEntryByID(startLocation);
                pageTitle = entry.Name;
            }

            this.Page.Title = string.Format("{0} - {1}", m_pageTitle, pageTitle);

            ClientScriptManager clientScript = this.Page.ClientScript;
            string initScript = GetInitializeScript();
            // The key includes the client ID so the startup script is registered once per control
            // instance.
            clientScript.RegisterStartupScript(this.GetType(), this.ClientID + "Initialize", initScript, true);

        }

        /// <summary>
        /// Returns all javascript that must be inlined to initialize this dialog.
        /// </summary>
        public string GetInitializeScript()
        {
            StringBuilder retVal = new StringBuilder();

            // The repository name is encoded because it is placed inside a single-quoted
            // JavaScript string.
            retVal.AppendFormat("RepositoryName='{0}';", HttpUtility.JavaScriptStringEncode(this.m_repositoryName));

            // Only the first start location is sent, wrapped in a one-element array, with 1 used
            // when none was given.
            retVal.AppendFormat("StartLocation={0};", "[" + (m_startLocation != null && m_startLocation.Length > 0 ? m_startLocation[0] : 1) + "]");

            return retVal.ToString();
        }

        /// <summary>
        /// This function decodes the query string passed in and saves the data to the
        /// appropriate instance variables.
        /// </summary>
        private void DecodeQueryString(JavaScriptSerializer serializer)
        {
            object args = null;

            // Each query value is JSON, so a repository name arrives as a quoted string.
            args = serializer.DeserializeObject(Request.QueryString["RepositoryName"]);
            m_repositoryName = serializer.ConvertToType<string>(args);

            args = serializer.DeserializeObject(Request.QueryString["DlgTitle"]);
            // The dialog title parameter is a string table key, not display text.
            m_pageTitle = Obnevio.WebAccess.Resources.StringTable.GetString(serializer.ConvertToType<string>(args));

            // An empty StartLocation is skipped, leaving the start location null so the defaults
            // above apply.
            if (!String.IsNullOrEmpty(Request.QueryString["StartLocation"]))
            {
                m_startLocation = serializer.Deserialize<int[]>(Request.QueryString["StartLocation"]);
            }
         }
    }
}
