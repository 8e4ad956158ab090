/*
 * Prepares the signature details dialog from query values: the repository name, document ID and
 * signature ID, plus an optional signature ID list, initial signer name and mode. It configures a
 * close-only button bar before the base dialog loads and disables the previous and next buttons.
 * When the mode is "counterSignedBy", it switches the title to the countersignature text. The
 * values are held in public properties.
 */
using System;
using System.Web;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Obnevio.WebAccess.Dialogs
{
    public class SignatureInfo : DialogPage
    {
        /// <summary>
        /// A non-breaking space entity, kept as an HTML string.
        /// </summary>
        private const string HTML_SPACE = "&nbsp;";

        //Repository
        private string m_repository;
        public string Repository
        {
            get
            {
                return m_repository;
            }
            set { m_repository = value; }
        }

        //Current Signature ID
        private int m_currentSigID;
        public int currentSigID
        {
            get { return m_currentSigID; }
            set { m_currentSigID = value; }
        }

        private int m_DocID;
        public int DocID
        {
            get { return m_DocID; }
            set { m_DocID = value; }
        }

        private string m_SigList;
        /// <summary>
        /// Holds the raw "sigList" query text, or the document ID as text when that parameter is
        /// absent.
        /// </summary>
        public string sigList
        {
            get { return m_SigList.ToString(); }
            set { m_SigList = value; }
        }

        private string m_InitSignerName = "";
        public string InitSignerName
        {
            get { return m_InitSignerName; }
            set { m_InitSignerName = value; }
        }

        /// <summary>
        /// Defaults to "signature" and is replaced by the HTML-encoded "Mode" query value when one
        /// is given.
        /// </summary>
        private string m_mode = "signature";
        public string Mode
        {
            get
            {
                return m_mode;
            }
            set
            {
                m_mode = value;
            }
        }

        /// <summary>
        /// This initializer runs when the page object is built. OnLoad assigns the same string
        /// again before checking the mode.
        /// </summary>
        private string m_dialogTitle = StringTable.GetString("SIGNATURE_DETAILS");
        public string DialogTitle
        {
            get
            {
                return m_dialogTitle;
            }
            set
            {
                m_dialogTitle = value;
            }
        }

        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form2;

        // Signature Details
        protected System.Web.UI.WebControls.Image ValidateImage;
        protected System.Web.UI.WebControls.Label ValidateMsg;
        protected System.Web.UI.WebControls.Label ValidationTime;
        protected System.Web.UI.WebControls.Label CounterSignMessage;
        protected System.Web.UI.WebControls.Label SignedByUser;
        protected System.Web.UI.WebControls.Button PreviousSigInfo;
        protected System.Web.UI.WebControls.Button NextSigInfo;
        protected System.Web.UI.WebControls.Label SignedDateTime;
        protected System.Web.UI.WebControls.Label SigningImage;
        protected System.Web.UI.WebControls.Label Reason;
        protected System.Web.UI.WebControls.Label SignedVersion;
        protected System.Web.UI.WebControls.Label Countersigns;
        protected System.Web.UI.WebControls.Label CountersignedBy;
        protected System.Web.UI.WebControls.Label IssuedToOrganization;
        protected System.Web.UI.WebControls.Label IssuedByOrganization;
        protected System.Web.UI.WebControls.Label IssuedOn;
        protected System.Web.UI.WebControls.Label ExpiresOn;
        protected System.Web.UI.WebControls.Label ProtocolName;
        protected System.Web.UI.WebControls.Label KeySize;
        protected System.Web.UI.WebControls.Label Fingerprint;

        protected override void OnLoad(EventArgs e)
        {
            // Hides OK and shows a Cancel button labeled Close. These are set before base.OnLoad.
            ShowOK = false;
            ShowCancel = true;
            ShowButtons = true;
            CancelName = StringTable.GetString("CLOSE");

            base.OnLoad(e);

            PreviousSigInfo.Enabled = false;
            NextSigInfo.Enabled = false;

            Repository = Request.QueryString["db"];
            // int.Parse throws when "docID" is missing or is not a whole number, so the page needs
            // this value. The same holds for "sigID" below.
            DocID = int.Parse(Request.QueryString["docID"]);

            // Initial Signername if present, else it is empty
            if (Request.QueryString["initSignerName"] != null)
            {
                // The name is encoded before it is stored, so "A&B" is held as "A&amp;B".
                InitSignerName = HttpUtility.HtmlEncode(Request.QueryString["initSignerName"]);
            }

            // Signature id List if present, if not then initialize it with a docid, to avoid later conflict
            if (Request.QueryString["sigList"] != null)
            {
                sigList = Request.QueryString["sigList"];
            }
            else
            {
                sigList = DocID.ToString();
            }

            //Set the title of the dialog to be correct i.e. signature vs counterSignature.
            DialogTitle = StringTable.GetString("SIGNATURE_DETAILS");
            if (!string.IsNullOrEmpty(Request.QueryString["Mode"]))
            {
                Mode = HttpUtility.HtmlEncode(Request.QueryString["Mode"]);
                // HTML encoding does not change "counterSignedBy", so the comparison still matches
                // that exact, case-sensitive value.
                if (Mode == "counterSignedBy")
                {
                    DialogTitle = StringTable.GetString("COUNTERSIGNATURE_DETAILS");
                }
            }

            ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Page.Session);
            // Resolves the named repository through the session's connection manager.
            LFDatabase db = cm.GetRepositoryByNameEx(Repository).DB;

            // Read last, after the repository lookup.
            currentSigID = int.Parse(Request.QueryString["sigID"]);
        }
    }
}
