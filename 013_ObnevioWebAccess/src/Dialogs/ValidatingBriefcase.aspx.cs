/*
 * Shows a dialog that checks the digital signatures on an uploaded briefcase before it is
 * imported. OnLoad reads the repository name and upload token from the query string. RenderGrid
 * then opens the uploaded file, verifies its signatures and builds one HTML row per signature
 * through RenderGridRow into a literal control. RenderGrid stores the overall verification result
 * in a field, and that result decides the button labels, whether Cancel shows and which status
 * messages appear, so RenderGrid must run before those settings are made.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Resources;
using System.Text;
using System.IO;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class ValidatingBriefcase : DialogPage
    {
        /// <summary>
        /// Set only by RenderGrid from the overall verification result; until then it reads false,
        /// which would select the invalid-signature wording.
        /// </summary>
        private bool AllSignaturesValid = false;
        
        protected override void OnLoad(EventArgs e)
        {
            ButtonWidth = "15em";
            ShowOK = true;
            OKFunc = "OKSubmit";

            Title = StringTable.GetString("VALIDATE_BRIEFCASE_SIGNATURES");

            // Both values must be set before RenderGrid, which uses them to find the repository
            // and the uploaded file; a missing or non-numeric token makes int.Parse throw.
            this.Repository = Request.QueryString["db"];
            this.ImportToken = int.Parse(Request.QueryString["token"]);

            // Runs after the Title assignment because it appends the briefcase name to it, and
            // before the button and status settings because it fills AllSignaturesValid.
            RenderGrid();

            ShowButtons = true;
            // When every signature verified, the dialog offers only a continue button; otherwise
            // the user chooses between continuing anyway and cancelling.
            ShowCancel = !this.AllSignaturesValid;
            OKName     = this.AllSignaturesValid ? StringTable.GetString("CONTINUE_IMPORTING") : StringTable.GetString("YES_CONTINUE_IMPORTING");
            CancelName = this.AllSignaturesValid ? StringTable.GetString("CANCEL") : StringTable.GetString("NO_CANCEL_IMPORTING");

            if (this.AllSignaturesValid)
            {
                StatusMsg.Text  = StringTable.GetString("BRIEFCASE_SIGS_OK");
                StatusMsg2.Text = "";
            }
            else
            {
                StatusMsg.Text  = StringTable.GetString("BRIEFCASE_SIGS_INVALID");
                StatusMsg2.Text = StringTable.GetString("INVALID_BRIEFCASE_SIG_CONTINUE_MSG");
            }

            // Both visibility and display are set so the second status line neither shows nor
            // keeps its space when all signatures are valid.
            StatusLine2.Style[HtmlTextWriterStyle.Visibility] =  (this.AllSignaturesValid) ? "hidden" : "";
            StatusLine2.Style[HtmlTextWriterStyle.Display] =  (this.AllSignaturesValid) ? "none" : "";

            base.OnLoad(e);
        }

        public string Repository { get; set;  }
        public int ImportToken { get; set;  }
        
          
        /// <summary>
        /// Opens the uploaded briefcase at the upload manager's path for the token, verifies it and
        /// writes the joined row markup into literalRenderedGrid; with no signature elements the
        /// grid stays empty.
        /// </summary>
        protected void RenderGrid()
        {
            ConnectionManager connMgr  = ConnectionManager.GetConnectionManager(this.Page.Session);
            LFSO91Lib.LFDatabase db = connMgr.GetRepositoryByName(this.Repository);

            LFSO91Lib.LFBriefcaseSignature bsig = new LFSO91Lib.LFBriefcaseSignatureClass();
            Common.UploadManager uploadManager = Common.UploadManager.Instance;
            string tempFilePath = uploadManager.getFilePath((this.ImportToken).ToString());

            bsig.LoadBriefcase(tempFilePath, true);

            // The title gains the file name, as reshaped by getDisplayName, in square brackets.
            Title = Title + " [" + getDisplayName(tempFilePath) + "]";

            AllSignaturesValid = bsig.VerifySignatures(2);
            StringBuilder result = new StringBuilder();

            // Rows are built from this array before Close is called on the briefcase; the index i
            // becomes the signature index used in the image and certificate links.
            LFSO91Lib.LFBriefcaseSignatureElement[] sigEls = (LFSO91Lib.LFBriefcaseSignatureElement[])bsig.SignatureElementInfo;
            if (sigEls != null && sigEls.Length > 0)
            {
                for (int i = 0; i < sigEls.Length; i++)
                {
                    LFSO91Lib.LFBriefcaseSignatureElement sigEl = sigEls[i];
                    result.Append(RenderGridRow(sigEl, i, db));
                }

            }
            
            bsig.Close();        
            this.literalRenderedGrid.Text = result.ToString();
        }

        /// <summary>
        /// Builds the markup for one signature: the signature image with a valid or invalid icon
        /// over its lower left corner, then signer, time, reason and, for a signature that is not
        /// valid, the cause. It also adds up the row's pixel height in verticalSpace, starting at
        /// 74 and growing with the length of the text.
        /// </summary>
        protected string RenderGridRow(LFSO91Lib.LFBriefcaseSignatureElement sigEl, int sigIdx, LFSO91Lib.LFDatabase db)
        {
            int id            = 0; 
            int verticalSpace = 74;
            bool isValidSig   = (sigEl.VerificationStatus == LFSO91Lib.Signature_Verification_Status.LFSO_SIG_VERIFICATION_STATUS_VALID);

            WACertificateInfo certInfo = null;
            // If a certificate description can't be built from the element, the exception is
            // dropped and certInfo stays null, so the signer shows as unknown and the old view
            // link gets the Hidden class.
            try
            {
                certInfo = new WACertificateInfo(sigEl);
            }
            catch (Exception){}
            
            int sigImageHeight = 58;
            int sigImageWidth  =116;
            string sigImgUrl = GetSignatureImageURL(sigEl.Image, this.ImportToken, sigIdx);
            string sigImageTag = string.Format("<img style=\"height:{1}px;width:{2}px\" src=\"{0}\" onload=\"onSigImageLoaded({3})\" id=\"image_{3}\"/>", sigImgUrl, sigImageHeight, sigImageWidth, id);
            string certIconUrl = (isValidSig) ? "../Assets/images/DigSig/SigOK_s.gif" : "../Assets/images/DigSig/SigNotOK_s.gif";
            int imageLeftOffsetAdj = 6;
            int imageBottomOffsetAj= 6;
            string certIconTag = string.Format("<img id=\"validationIconImg_{0}\" style=\"height:24px;width:24px;bottom:{2}px;left:-{3}px;position:absolute;\" src=\"{1}\" />", id, certIconUrl, imageBottomOffsetAj, imageLeftOffsetAdj);
            string leftDiv = string.Format("<div style=\"position:relative\">{0}{1}</div>", sigImageTag, certIconTag);

            string attrStyle = "<input class=\"TextInfoLine {2}\" readonly=\"readonly\" value=\"{0} : {1}\"></input>";
           
            string attrStyleTextArea = "<textarea class=\"TextInfoLine {2}\" readonly=\"readonly\" style=\"margin:0px;padding:1px 0px 3px 1px;height:{3};resize: none;\">{0} : {1}</textarea>";
            string signedByValue = StringTable.GetString("UNKNOWN_SIGNER");
            if (certInfo != null && !string.IsNullOrEmpty(certInfo.IssuedToName))
            {
                // Signer names and comments are HTML-encoded because they go straight into markup.
                signedByValue = HttpUtility.HtmlEncode(certInfo.IssuedToName);
            }

            string commentValue = string.IsNullOrEmpty(sigEl.Comments) ? "" : HttpUtility.HtmlEncode(sigEl.Comments);
            string viewCertLink = string.Format("<a class=\"{2} ViewCertificateClass\" id=\"viewLink_{0}\" data-token=\"{3}\" data-sigidx=\"{4}\" href=\"#\">{1}</a>", id, signedByValue, "", this.ImportToken, sigIdx);
            string textSignedBy = string.Format("<div class=\"TextInfoLine\">{0} : {1} </div>", GetString("SIGNED_BY"), viewCertLink);

            string textSignedDateTime = string.Format(attrStyle, GetString("SIGNED_DATE_TIME"), DateTimeUtil.GetShortDateLongTimeString(sigEl.Timestamp, Session), "");

            // Adds 16 pixels for each full 60 characters of the signed-by line; e.g. 130
            // characters gives 130 / 60 = 2, so 32 more pixels.
            int chars = string.Format("{0} : {1}", GetString("SIGNED_BY"), signedByValue).Length;
            verticalSpace += (chars / 60 ) * 16;


            // The reason textarea shows between one and four 16-pixel lines. E.g. 150 characters
            // need 150 / 60 + 1 = 3 lines, which render as a 48px area and add 32 pixels to the
            // row; 300 characters need 6 lines but render 4, so the area gets the ShowScroller
            // class.
            int chars2 = string.Format("{0} : {1}", GetString("REASON"), commentValue).Length;
            int linesNeeded = chars2 / 60 + 1;
            int linesRendered = System.Math.Max(1, System.Math.Min(4, linesNeeded));

            
            if (linesRendered > 1)
            {
                verticalSpace += (linesRendered - 1) * 16;
            }
            string textReason= string.Format(attrStyleTextArea, GetString("REASON"), commentValue, (linesNeeded > linesRendered) ? "ShowScroller" : "HideScroller", (linesRendered * 16).ToString() + "px");

            string invalidReason="";
            // Picks a message for an invalid or untrusted status; any other status that is not
            // valid keeps the unknown-verification text. The extra line adds 14 pixels.
            if (!isValidSig)
            {
                string reasonText = StringTable.GetString("SIGNATURE_VERIFICATION_UNKNOWN");

                if (sigEl.VerificationStatus == LFSO91Lib.Signature_Verification_Status.LFSO_SIG_VERIFICATION_STATUS_INVALID)
                {
                    reasonText = StringTable.GetString("SIGNATURE_VERIFICATION_INVALID_SIGNATURE_MSG");
                }
                else if (sigEl.VerificationStatus == LFSO91Lib.Signature_Verification_Status.LFSO_SIG_VERIFICATION_STATUS_UNTRUSTED)
                {
                    reasonText = StringTable.GetString("SIGNATURE_VERIFICATION_UNTRUSTED_SIGNATURE");
                }

                invalidReason = string.Format(attrStyle, GetString("INVALID_REASON"), reasonText, "");  
                verticalSpace += 14;
            }

            string divInfo = string.Format("<div class=\"TextInfo\" style=\"width:345px\">{0}{1}{2}{3}</div>", 
                textSignedBy,
                textSignedDateTime ,
                textReason,
                invalidReason
                );

            // These links, and the div that holds them, all carry the Hidden class.
            string linkViewCert = string.Format("<a class=\"{2} LinkInfoLine ViewCertificateClass Hidden\" id=\"viewLink_{0}_old\" href=\"#\">{1}</a>", id, GetString("VIEW_CERTIFICATE"), certInfo == null ? "Hidden" : "");
            string linkValidateCert = string.Format("<a class=\"LinkInfoLine ValidateCertificateClass Hidden\" id=\"validateLink_{0}\" href=\"#\">{1}</a>", id, GetString("VALIDATE_CERTIFICATE"));
            string linkRemove = string.Format("<a class=\"LinkInfoLine RemoveCertificateClass Hidden\" id=\"removeLink_{0}\" href=\"#\">{1}</a>", id, GetString("REMOVE"));
            string divLinks = string.Format("<div class=\"LinkInfo Hidden\">{0}{1}{2}</div>", linkViewCert, linkValidateCert, linkRemove);

            string htmlResult = string.Format("{0}{1}{2}{3}", 
                leftDiv,
                divInfo,
                divLinks,
                ""
                );
           
            // The computed verticalSpace becomes the row's fixed height in pixels.
            string htmlResult2 = string.Format("<div class=\"SignatureItemRow ShowingValidationIcon\" id=\"gridRow_{0}\" style=\"padding-left:3px; border:1px solid gray;height:{2}px\">{1}</div>\n",
                id,
                htmlResult,
                verticalSpace.ToString()
                );


            return htmlResult2;
        }


        /// <summary>
        /// Drops the first two underscore-separated parts of the file name, with the extension
        /// removed, and joins the rest with underscores; e.g. "12_ab_my_case.tmp" gives "my_case".
        /// A name with two or fewer parts comes back unchanged.
        /// </summary>
        protected string getDisplayName(string filePath)
        {
            string displayName = Path.GetFileNameWithoutExtension(filePath);
            var parts = displayName.Split('_');
            if (parts.Length > 2)
            {
                displayName = "";
                for (int i = 2; i < parts.Length; i++)
                {
                    if (i > 2)
                    {
                        displayName += "_";
                    }
                    displayName += parts[i];
                }
            }
            return displayName;
        }

        /// <summary>
        /// A signature without image bytes points at a placeholder image page; otherwise the image
        /// page receives the upload token and signature index so it can find the same signature.
        /// </summary>
        private string GetSignatureImageURL(byte[] imData, int token, int sigIdx)
        {
            string imgAddress = "#";
            if (imData == null || imData.Length == 0)
            {
                imgAddress = "../SigNoImage.aspx?preview=1";
            }
            else
            { 
            imgAddress = string.Format("../BriefcaseSignatureImage.aspx?token={0}&sigIdx={1}", token, sigIdx);
            }

            return imgAddress;
        }
    }
}
