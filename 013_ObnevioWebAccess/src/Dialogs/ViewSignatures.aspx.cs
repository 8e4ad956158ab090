/*
 * Shows a document's digital signatures as an HTML table inside a dialog. OnLoad reads the
 * repository, document, optional counter-signature key and optional version from the query string,
 * and these choose which action buttons appear and which title is used. It then calls RenderGrid,
 * which depends on those values being set first. RenderGrid resolves the document, fetches its
 * signatures, drops those from other versions, and orders the rest newest first. Each row is built
 * by ViewSignaturesGrid, and the finished markup is written into a literal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Diagnostics;
using Obnevio.WebAccess.Common;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using System.Security.Cryptography.X509Certificates;


namespace Obnevio.WebAccess.Dialogs
{
	public partial class ViewSignatures : DialogPage
	{
        /// <summary>
        /// Zero means every version's signatures are listed; a positive value limits the grid to
        /// that document version and switches the dialog into version-signature mode.
        /// </summary>
        public int RequestedVersionID;
        
        /// <summary>
        /// Starts as the general title and is replaced by the shorter signatures title in version
        /// or counter-signature mode.
        /// </summary>
        private string m_dialogTitle = StringTable.GetString("VIEW_SIGNATURES");

        public string DialogTitle
        {
            get { return m_dialogTitle; }
            set { m_dialogTitle = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            ShowButtons = true;//this dialog always display the buttons
            ShowCancel = false;
            ShowOK = true;
            OKName = StringTable.GetString("CLOSE");
            Title = StringTable.GetString("VIEW_SIGNATURES");
            bttnValidate.Text = GetString("VALIDATE_SIGNATURE");
            bttnValidateLatest.Text = GetString("VALIDATE_LATEST_VERSION");
            bttnSign.Text = GetString("SIGN");
            bttnRemove.Text = GetString("REMOVE");
            bttnRemoveAct.Text = GetString("REMOVE");
            bttnCancel.Text = GetString("CANCEL");  

            Repository = Request.QueryString["db"];
            // int.Parse throws when docID is missing or not numeric, so the dialog cannot load
            // without it.
            DocID = int.Parse(Request.QueryString["docID"]);
            KeyID = 0;
            // Only a value that parses as an integer replaces the default. For example, k=abc
            // leaves KeyID at 0, while k=5 gives 5 and turns on counter-signature mode below.
            if (!string.IsNullOrEmpty(Request.QueryString["k"]))
            {
                int tempKeyID = 0;
                if (int.TryParse(Request.QueryString["k"], out tempKeyID))
                {
                    KeyID = tempKeyID;
                }
            }

            RequestedVersionID = 0;
            if (!string.IsNullOrEmpty(Request.QueryString["versionID"]))
            {
                // Version signature.

                int.TryParse(Request.QueryString["versionID"], out RequestedVersionID);

                // An empty display value clears any inline display style, so these buttons use
                // their default visibility in version mode.
                bttnSign.Style[HtmlTextWriterStyle.Display] = "";
                bttnValidateLatest.Style[HtmlTextWriterStyle.Display] = "";
                bttnRemove.Style[HtmlTextWriterStyle.Display] = "";

                string validateVersionFormatter = GetString("VALIDATE_VERSION_FORMATTER");
                // The formatter receives the parsed version number. For example, versionID=3 fills
                // it with 3, and a value that fails to parse fills it with 0.
                bttnValidate.Text = string.Format(validateVersionFormatter, RequestedVersionID);
                DialogTitle = StringTable.GetString("SIGNATURES");
            }

            if (KeyID > 0)
            {
                // Counter signature.

                bttnSign.Style[HtmlTextWriterStyle.Display] = "";
                bttnRemove.Style[HtmlTextWriterStyle.Display] = "";
                DialogTitle = StringTable.GetString("SIGNATURES");
            }

            Stopwatch timer = new Stopwatch();
            timer.Start();

            // Must run after the query-string fields are set, because RenderGrid reads Repository,
            // DocID and RequestedVersionID.
            RenderGrid();

            timer.Stop();
            Obnevio.WebAccess.Common.Logger.LogMessage(Common.Logger.LogLevel.ExtremeDetail, "ViewSignatures:Render Grid time {0}ms", timer.ElapsedMilliseconds);


            base.OnLoad(e);

            AllowScrollbar = true;
            // Runs after base.OnLoad and after AllowScrollbar is set.
            UpdateInitializeScript();
        }

        public string Repository
        {
            get;
            set;
        }

        public int DocID
        {
            get;
            set;
        }

        public int KeyID
        {
            get;
            set;
        }

        public string DocName
        {
            get;
            set;
        }

        public int SigCount
        {
            get;
            set;
        }

		protected void RenderGrid()
		{
			// The repository is looked up by name in the session's connection manager, so this
			// needs an existing connection for that repository.
			ConnectionManager connManager = ConnectionManager.GetConnectionManager(Page.Session);
			Repository repo = connManager.GetRepositoryByNameEx(Repository);
			LFDatabase database = repo.DB;
            LFConnection conn = repo.Conn;
            LFDocument doc = null;
			ILFEntry entry = database.GetEntryByID(DocID);

            // For a shortcut, the signatures and name come from the document it points to, not
            // from the shortcut entry.
            if (entry.IsShortcut)
            {
                doc = (LFDocument)(entry as LFShortcut).EntryReferenced;
                DocName = doc.Name;
            }
            else
            {
                doc = entry as LFDocument;
                DocName = doc.Name;
            }

            // get the information to see if the current user can make active digital signatures
            string trusteeSID = conn.Trustee.SID;
            // Both the trustee SID and the signing feature right are passed to each row, so the
            // renderer can judge them per signature.
            bool hasPrivilege = conn.get_HasFeatureRight(Feature_Right.FeatureRight_Sign);

			StringBuilder retVal = new StringBuilder();
            retVal.Append("<table style=\"margin-bottom: 0.5em;\" class=\"DigSigTableClass\">");
            retVal.Append("<tbody>");
            Stopwatch timer = new Stopwatch();
            timer.Start();
			// Only these signature properties are requested: signer certificate, reason, status
			// message, timestamp and user name.
			LFDocumentSignatureCollection signatures = doc.GetSignatures((Document_Signature_Property)(DocumentSignature.Signers_Certificate
				| DocumentSignature.Reason | DocumentSignature.Status_Message | DocumentSignature.Timestamp
				| DocumentSignature.UserName));

            timer.Stop();
            Logger.LogMessage(Common.Logger.LogLevel.ExtremeDetail, "GetSignatures {0}ms", timer.ElapsedMilliseconds);
            
            //checks for valid counter signs  
            Dictionary<int, List<int>> preserversAdjList  = new Dictionary<int, List<int>>();
			Dictionary<int, List<int>> preservedAdjList = new Dictionary<int, List<int>>();
            Dictionary<int, string> sigInfo2SIDName = new Dictionary<int, string>();

            timer.Reset();
            timer.Start();
            //preprocess signature for rendering grid
            List<LFDocumentSignature> allSigs = new List<LFDocumentSignature>();
			// The signature collection is indexed from 1 to Count inclusive.
			for (int i = 1; i <= signatures.Count; i++)
			{
				LFDocumentSignature signature = signatures[i];

                // With a version requested, for example version 2, any signature whose
                // DocumentVersion is not 2 is skipped.
                if (RequestedVersionID > 0 && RequestedVersionID != signature.DocumentVersion)
                {
                    continue;
                }

                allSigs.Add(signature);
			}

            WebAccessSession session = WebAccessSession.GetSessionObject(Page.Session);

            // Receives the full signature collection rather than the filtered list, and fills the
            // three dictionaries that the rows use to link counter signatures.
            SignatureUtil.GetDocCounterSigLists(session, doc, signatures, sigInfo2SIDName, preserversAdjList, preservedAdjList);

            // Rows are shown newest first by timestamp.
            allSigs = allSigs.OrderByDescending(sig2 => sig2.Timestamp).ToList();
            timer.Stop();
            Logger.LogMessage(Common.Logger.LogLevel.ExtremeDetail, "ViewSignatures:RenderGird:BuildAdjacenyList {0}ms", timer.ElapsedMilliseconds);
            
            //clear info from previous timing runs
            ViewSignaturesGrid.ClearTimers();
            timer.Reset();
            timer.Start();
            string ownerSID = doc.OwnerSID;
            // Tells whether the caller has the Access_Privilege right on the document, and goes to
            // each row with the owner SID.
            bool callerHasOwnerSid = doc.EffectiveRights.get_HasRight(Access_Right.Access_Privilege);
            bool hasVersionDeletion = false;
            for (int i = 0; i < allSigs.Count; i++)
			{
				// hasVersionDeletion is passed by reference, so any row may set it. That result
				// decides whether the Remove button is enabled.
				retVal.Append(ViewSignaturesGrid.RenderGridRow(allSigs[i], database, trusteeSID, doc, hasPrivilege, (RequestedVersionID > 0)
                     , ownerSID, callerHasOwnerSid, preserversAdjList, preservedAdjList, sigInfo2SIDName, ref hasVersionDeletion));
			}
            
            timer.Stop();
            Logger.LogMessage(Common.Logger.LogLevel.ExtremeDetail, "RenderGridRows {0}ms", timer.ElapsedMilliseconds);
            bttnRemove.Enabled = hasVersionDeletion;

            ViewSignaturesGrid.LogTimers();
            retVal.Append("</tbody>");
            retVal.Append("</table>");

			literalRenderedGrid.Text = retVal.ToString();

            if (RequestedVersionID > 0)
            {
                // SigCount is set only in version mode and otherwise keeps its default of 0.
                SigCount = allSigs.Count;
            }
		}
    }
}
