/*
 * Shows the details of one X.509 certificate in a dialog that has only a close button. OnLoad
 * picks the source from the query string. One source is a briefcase file found by an upload token
 * and a signature index. The other is the repository connection named by "db", which yields either
 * its SSL certificate or a document signature's certificate. The result is wrapped in
 * WACertificateInfo and copied into Literal controls, with a placeholder for empty values. An
 * exception shows a fixed error text and is logged; a null result shows a shorter message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.Util;

using Obnevio.WebAccess.Common;
using LFSO91Lib;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


namespace Obnevio.WebAccess.Dialogs
{
    /// <summary>
    /// Class certificate info
    /// </summary>
    public class CertificateInfo : DialogPage
    {
        /// <summary>
        /// Non-breaking space entity written in place of empty or unavailable values.
        /// </summary>
        private const string HTML_SPACE = "&nbsp;";

        private string m_repository;
        public string Repository
        {
            get{return m_repository;}
            set{m_repository = value;}
        }

        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form2;

        // display for error
        protected System.Web.UI.HtmlControls.HtmlGenericControl InvalidMessageDiv;
        protected System.Web.UI.WebControls.Label lblErrMsg;

        // display for valid certificate
        protected System.Web.UI.HtmlControls.HtmlGenericControl CertificateData;

        protected System.Web.UI.WebControls.Literal IssuedToOrganization;
        protected System.Web.UI.WebControls.Literal SubjectInformation;
        protected System.Web.UI.WebControls.Literal IssuedByOrganization;
        protected System.Web.UI.WebControls.Literal IssuedOn;
        protected System.Web.UI.WebControls.Literal ExpiresOn;
        protected System.Web.UI.WebControls.Literal ProtocolName;
        protected System.Web.UI.WebControls.Literal KeySize;
        protected System.Web.UI.WebControls.Literal Fingerprint;

        #region Overrides of IsPage



        /// <summary>
        /// OnLoad
        /// </summary>
        /// <param name="e"></param>
        override protected void OnLoad(EventArgs e)
        {
            this.ShowOK = false;
            this.ShowCancel = true;
            this.ShowButtons = true;
            this.CancelName = StringTable.GetString("CLOSE");

            base.OnLoad(e);

            WACertificateInfo certInfo = null;
            try
            {
                // A non-empty token selects the briefcase path even when db, docID or sigID are
                // also present.
                if (!string.IsNullOrEmpty(Request.QueryString["token"]))
                {
                    certInfo = GetCertificateInfoFromBriefcase();
                }
                else
                {
                    this.Repository = Request.QueryString["db"];
                    ConnectionManager cm = ConnectionManager.GetConnectionManager(Page.Session);
                    Repository localrepo = cm.GetRepositoryByNameEx(this.Repository);
                    certInfo = GetCertificateInfo(localrepo);
                }
            }
            catch (Exception exc)
            {
                // The data panel is hidden, the message panel is shown, and OnLoad returns before
                // any field is filled.
                this.CertificateData.Style[HtmlTextWriterStyle.Display] = "none";
                this.InvalidMessageDiv.Style[HtmlTextWriterStyle.Display] = "";
                this.lblErrMsg.Text = string.Format(@"Error:  The certificate for this signature could not be loaded. The most common cause of this issue is because the public certificate for this signature not available in the certificate store.");
                this.lblErrMsg.Style[HtmlTextWriterStyle.FontSize] = "16pt";
                Logger.LogException(exc);
                return;
            }
            if (certInfo != null)
            {
                // Name and subject text taken from the certificate is HTML-attribute-encoded
                // before it goes into the Literal.
                IssuedToOrganization.Text = string.IsNullOrEmpty(certInfo.IssuedToName) ? HTML_SPACE : HttpUtility.HtmlAttributeEncode(certInfo.IssuedToName);
                SubjectInformation.Text = string.IsNullOrEmpty(certInfo.IssuedToSubject) ? HTML_SPACE : HttpUtility.HtmlAttributeEncode(certInfo.IssuedToSubject);
                IssuedByOrganization.Text = string.IsNullOrEmpty(certInfo.IssuedByName) ? HTML_SPACE : HttpUtility.HtmlAttributeEncode(certInfo.IssuedByName);
                // Dates, protocol and key size are shown only when IsLoaded is true; a key size of
                // 0 also yields the placeholder.
                IssuedOn.Text = certInfo.IsLoaded ? DateTimeUtil.GetShortDateLongTimeString(certInfo.IssuedOn, Session) : HTML_SPACE;
                ExpiresOn.Text = certInfo.IsLoaded ? DateTimeUtil.GetShortDateLongTimeString(certInfo.ExpiresOn, Session) : HTML_SPACE;
                ProtocolName.Text = (!certInfo.IsLoaded || (string.IsNullOrEmpty(certInfo.ProtocolName))) ? HTML_SPACE : certInfo.ProtocolName;
                KeySize.Text = (!certInfo.IsLoaded || certInfo.KeySize == 0) ? HTML_SPACE : certInfo.KeySize.ToString();
                Fingerprint.Text = string.IsNullOrEmpty(certInfo.Thumbprint) ? HTML_SPACE : certInfo.Thumbprint;
            }
            else
            {
                IssuedToOrganization.Text = StringTable.GetString("UNKNOWN_SIGNER");
                IssuedByOrganization.Text = StringTable.GetString("UNKNOWN_SIGNER");

                this.CertificateData.Style[HtmlTextWriterStyle.Display] = "none";
                this.InvalidMessageDiv.Style[HtmlTextWriterStyle.Display] = "";
                this.lblErrMsg.Text = "Unable to load certificate.";
            }
        }//-+-+-+OnLoad(EventArgs e)-+-+-+-+
        #endregion//-+-+-+-+Overrides of IsPage-+-+-+-+-+-+-+-+

        protected WACertificateInfo GetCertificateInfoFromBriefcase()
        {
            // These conversions sit outside the try below. A missing value converts to 0, so no
            // sigidx means the first signature. A non-numeric value throws to the catch in OnLoad.
            int tokenid = System.Convert.ToInt32(System.Web.HttpContext.Current.Request.QueryString["token"]);
            int sigidx = System.Convert.ToInt32(System.Web.HttpContext.Current.Request.QueryString["sigidx"]);

            /*** VERIFY BRIEFCASE **/
            LFX509Certificate cert = null;
            // Any exception while loading or reading the briefcase is swallowed here and ends as a
            // null return. OnLoad then shows "Unable to load certificate." rather than its error
            // text.
            try
            {
                LFBriefcaseSignature obLFBriefcaseSig = new LFBriefcaseSignature();
                UploadManager uploadmanager = Obnevio.WebAccess.Common.UploadManager.Instance;
                // The token names a file already stored in UploadManager; this method only reads
                // its path.
                string briefcaseFilePath = uploadmanager.getFilePath(tokenid.ToString());
                Logger.LogMessage(Obnevio.WebAccess.Common.Logger.LogLevel.Debug, "briefcaseFilePath:" + briefcaseFilePath);
                obLFBriefcaseSig.LoadBriefcase(briefcaseFilePath, true);

                LFBriefcaseSignatureElement[] brSigElements = (LFSO91Lib.LFBriefcaseSignatureElement[])obLFBriefcaseSig.SignatureElementInfo;

                // The index must be below the element count. With two elements, sigidx 1 picks the
                // second and sigidx 2 leaves cert null. A negative index passes this test but
                // throws on indexing, and the catch swallows it.
                if (brSigElements != null && brSigElements.Length > sigidx)
                {
                    LFBriefcaseSignatureElement brSigElement = brSigElements[sigidx];

                    ///**** GET SIGNER CERTIFICATE INFO ****/
                    if (brSigElement.CertificateChain != null && brSigElement.CertificateChain.Length > 0)
                    {
                        object[] obs = brSigElement.CertificateChain as object[];
                        // The first chain entry is taken as the signer; if it is not an
                        // LFX509Certificate, cert stays null.
                        cert = obs[0] as LFSO91Lib.LFX509Certificate;
                    }
                }
                obLFBriefcaseSig.Close();
            }
            catch (Exception)
            {
            }
            if (cert == null)
                return null;

            return new WACertificateInfo(cert);
        }//-+-+-+-+-+-+-+GetCertificateInfoFromBriefcase-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+

        protected WACertificateInfo GetCertificateInfo(Repository repo)
        {
            // The SSLCert flag is tested first, so it wins when docID and sigID are also given.
            bool isSSLCert = StringUtil.IsYesTrueOrOne(Request.QueryString["SSLCert"]);
            // Both docID and sigID must be non-empty; otherwise, without SSLCert, the method
            // returns null.
            bool isAnnotationSignature = (!string.IsNullOrEmpty(Request.QueryString["docID"])) && (!string.IsNullOrEmpty(Request.QueryString["sigID"]));

            LFDatabase db = repo.DB;
            LFConnection conn = repo.Conn;

            if (isSSLCert)
            {
                LFX509Certificate cert = conn.CertificateInfo as LFX509Certificate;
                return new WACertificateInfo(cert);
            }
            else if (isAnnotationSignature)
            {
                // int.Parse throws on non-numeric IDs, and that exception reaches the catch in
                // OnLoad.
                int docID = int.Parse(Request.QueryString["docID"]);
                int sigID = int.Parse(Request.QueryString["sigID"]);
                LFDocument doc = (LFDocument)db.GetEntryByID(docID);
                ILFDocumentSignatureCollection sigs = doc.GetSignatures(Document_Signature_Property.DOCSGNP_ALL);
                // The collection is indexed from 1 to Count. The first signature whose ID matches
                // is used, and no match gives null.
                for (int i = 1; i <= sigs.Count; i++)
                {
                    LFDocumentSignature sig = (LFDocumentSignature)sigs[i];
                    if (sig.SignatureID == sigID)
                    {
                        return new WACertificateInfo(sig, db);
                    }
                }
            }
            return null;
        }//-+-+-+GetCertificateInfo(Repository repo)-+-+-+-+
    }//-+-+-+-+public class CertificateInfo : DialogPage-+-+-+-+-+-+
}//-+-+-+-+-+namespace Obnevio.WebAccess.Dialogs-+-+-+-+-+-+-+-+
