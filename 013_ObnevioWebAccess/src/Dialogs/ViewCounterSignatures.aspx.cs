/*
 * For one signature on one document, renders the list of signatures linked to it: with a WhoSigned
 * query value, the counter-signatures of that signature; otherwise, the signatures it targets.
 * OnLoad reads the repository, document and signature IDs from the query string and times
 * RenderGrid. It builds the title and header only afterwards, because RenderGrid replaces the
 * default unknown-signer name with the matched signature's certificate subject. RenderGrid
 * resolves the document, and GenerateGridHTML builds an HTML table string whose rows come from
 * ViewSignaturesGrid.RenderGridRow, newest first.
 */
using System;
using LFSO91Lib;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Utils = Obnevio.WebAccess.Common.Util;
using System.Diagnostics;

namespace Obnevio.WebAccess.Dialogs
{
    public class ViewCounterSignatures : DialogPage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Button bttnValidate;
        protected System.Web.UI.WebControls.Label headerLbl;
        protected System.Web.UI.WebControls.Literal literalRenderedGrid;

        protected override void OnLoad(EventArgs e)
        {
            ShowButtons = true;
            ShowCancel = false;
            ShowOK = true;
            OKName = Resources.StringTable.GetString("CLOSE");
            bttnValidate.Text = GetString("VALIDATE_SIGNATURE");

            Repository = Request.QueryString["db"];
            // Int32.Parse throws if docID or sigID is missing or not a number.
            DocID = Int32.Parse(Request.QueryString["docID"]);

            SigID = Int32.Parse(Request.QueryString["sigID"]);

            // This default stays in the title and header when no signature in the document has
            // SigID.
            SignerName = GetString("UNKNOWN_SIGNER");

            // Any non-empty WhoSigned value turns the mode on; its content is not examined.
            IsWhoSignedMode = !string.IsNullOrEmpty(Request.QueryString["WhoSigned"]);

            Stopwatch stop = new Stopwatch();
            stop.Start();
            RenderGrid();
            stop.Stop();
            // Logs the grid render time at ExtremeDetail level.
            Common.Logger.LogMessage(Common.Logger.LogLevel.ExtremeDetail, "ViewCounterSignatures:RenderGrid {0}ms", stop.ElapsedMilliseconds);
            Title = string.Format(Resources.StringTable.GetString(IsWhoSignedMode ? "SIGNATURES_SIGNEDBY_FORMATTER" : "SIGNATURES_COUNTERSIGNED_FORMATTER"), SignerName);
            headerLbl.Text = string.Format(Resources.StringTable.GetString(IsWhoSignedMode ? "SIGNATURES_SIGNEDBY_FORMATTER_2" : "SIGNATURES_COUNTERSIGNED_FORMATTER_2"), SignerName);
            
            base.OnLoad(e);
        }

        #region public variables
        public string Repository { get; set; }
        public int DocID { get; set; }
        public int SigID { get; set; }
        public bool IsWhoSignedMode { get; set; }
        public string SignerName { get; set; }
        #endregion public variables

        protected void RenderGrid()
        {
            Common.ConnectionManager cManager = Common.ConnectionManager.GetConnectionManager(this.Page.Session);
            Common.Repository repo = cManager.GetRepositoryByNameEx(Repository);
            LFDocument doc = GetDocumentReference(repo);

            GenerateGridHTML(repo, doc);
        }

        /// <summary>
        /// Follows a shortcut to the entry it references, so signatures are read from the target
        /// document rather than from the shortcut.
        /// </summary>
        private LFDocument GetDocumentReference(Common.Repository repo)
        {
            LFDocument docPathNode = null;

            // Get the document
            ILFEntry tempEntry = (ILFEntry)repo.DB.GetEntryByID(DocID);
            if (tempEntry.IsShortcut)
                docPathNode = (LFDocument)((tempEntry as ILFShortcut).EntryReferenced);
            else
                docPathNode = (tempEntry as LFDocument);
            return docPathNode;
        }

        private void GenerateGridHTML(Common.Repository repo, LFDocument doc)
        {
            StringBuilder gridHTML = new StringBuilder();

            LFConnection conn = repo.Conn;
            LFDatabase db = repo.DB;
            string currentSID = conn.Trustee.SID;

            // This feature right is handed to every RenderGridRow call as viewSigs.
            bool viewSigs = conn.get_HasFeatureRight(Feature_Right.LFDA_AttributesCountersAuditTrails);

            gridHTML.Append("<table style=\"margin-bottom: 0.5em;\" class=\"DigSigTableClass\">");
            gridHTML.Append("<tbody>");

            // Only the properties named in this mask are requested for the document's signatures.
            LFDocumentSignatureCollection docSigCollection = doc.GetSignatures((Document_Signature_Property.DSP_SigID |
                                                                                Document_Signature_Property.DSP_SigningCertificateSubject |
                                                                                Document_Signature_Property.DSP_Timestamp |
                                                                                Document_Signature_Property.DSP_UserName |
                                                                                Document_Signature_Property.DSP_ValidationStatusCode));

            //get the owner SID (of the document)
            string ownerSID = doc.OwnerSID;
            bool CCV = doc.EffectiveRights.get_HasRight(Access_Right.LFPRIV_OVERRIDERESTRICTEDEA);

            #region generate counter and target maps
            Dictionary<int, List<int>> counterSignatureIDsBySigID = new Dictionary<int, List<int>>();
            Dictionary<int, List<int>> targetSignatureIDsBySigID = new Dictionary<int, List<int>>();
            Dictionary<int, string> EventTypesBySigID = new Dictionary<int, string>();

            Utils.WebAccessSession currentWASession = Utils.WebAccessSession.GetSessionObject(this.Page.Session);
            // Fills the three dictionaries in place; every RenderGridRow call below shares them.
            Common.SignatureUtil.GetDocCounterSigLists(currentWASession, doc, docSigCollection, EventTypesBySigID,
                counterSignatureIDsBySigID, targetSignatureIDsBySigID);

            // Passed by ref so each RenderGridRow call can tell the next row whether to draw a top
            // border.
            bool renderNextRowTopBorder = false;

            // The signature collection is 1-based, hence indexes 1 through Count.
            for (int i = 1; i <= docSigCollection.Count; i++)
            {
                LFDocumentSignature docSig = docSigCollection[i];
                if (docSig.SignatureID == SigID)
                {
                    // WhoSigned mode lists the counter-signatures of the matched signature; the
                    // default mode lists its target signatures.
                    LFDocumentSignatureCollection counterSigs = IsWhoSignedMode ? docSig.GetCounterSignatures(Document_Signature_Property.DSP_All) :
                        docSig.GetTargetSignatures(Document_Signature_Property.DSP_All);

                    List<LFDocumentSignature> sortedDescSigs = new List<LFDocumentSignature>();
                    for (int j = 1; j <= counterSigs.Count; j++)
                    {
                        sortedDescSigs.Add(counterSigs[j]);
                    }
                    // Copied into a List so LINQ can sort it, newest timestamp first.
                    sortedDescSigs = sortedDescSigs.OrderByDescending(sig2 => sig2.Timestamp).ToList();

                    for (int j = 0; j < sortedDescSigs.Count; j++)
                    {
                        gridHTML.Append(Common.ViewSignaturesGrid.RenderGridRow(sortedDescSigs[j], db, currentSID, doc, viewSigs, false, ownerSID, CCV,
                            counterSignatureIDsBySigID, targetSignatureIDsBySigID, EventTypesBySigID, ref renderNextRowTopBorder));
                    }

                    // Encoded because the name is later formatted into the title and the header
                    // label text.
                    SignerName = HttpUtility.HtmlEncode(docSig.SigningCertificateSubject);

                    // Only the first signature with a matching ID is used.
                    break;
                }
            }
            #endregion

            gridHTML.Append("</tbody>");
            gridHTML.Append("</table>");

            // If no signature matched SigID, this is an empty table.
            literalRenderedGrid.Text = gridHTML.ToString();
        }
    }
}
