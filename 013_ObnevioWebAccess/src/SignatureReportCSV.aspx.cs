/*
 * Streams a UTF-16 CSV report with one row per signature on each document in the session's list of
 * validated signed documents. The page load reads the report key, repository and separator choice
 * from the request and saves the separator as a user setting. It then writes the response headers
 * and byte order mark and builds the report text. The response ends before any page markup is
 * rendered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;

namespace Obnevio.WebAccess
{
  public class SignatureReportCSV : WebAccessPage
  {
    protected HtmlForm form1;

    /// <summary>
    /// Tab is the default separator, and the page load replaces it with a comma only on request.
    /// </summary>
    string m_sepChar = "\t";
    string m_defaultFileName = "";

    private int m_reportKey;
    private string m_repositoryName;

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // int.Parse throws when "k" is missing or not a number.
      this.m_reportKey = int.Parse(Request["k"]);
      this.m_repositoryName = Request["r"];
      m_defaultFileName = Obnevio.WebAccess.Resources.StringTable.GetString("SIG_REPORT_FILENAME") + ".csv";
      // Only "c", in any case, selects the comma, so "sep=C" gives "," while a missing or other
      // value keeps the tab.
      if (String.Equals("c", Request["sep"], StringComparison.InvariantCultureIgnoreCase))
      {
        m_sepChar = ",";
      }

      Obnevio.WebAccess.Common.ConnectionManager connMan = Obnevio.WebAccess.Common.ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
      LFDatabase repo = connMan.GetRepositoryByName(m_repositoryName);
      WebAccessSession wa = WebAccessSession.GetSessionObject();

      // Remember the options that the user selected
      var options = wa.ConnectionManager.GetUserSettings(repo);
      // The separator is saved as "c" for a comma and "t" otherwise, matching the values the
      // request's "sep" parameter accepts.
      options["[Settings]CreateReportOptionsStyle"] = "1";
      options["[Settings]CreateReportOptionsSepChar"] = (String.Equals(",", this.m_sepChar)) ? "c" : "t";
      options.Update();

      byte[] bom = { 0xFF, 0xFE };
      Response.Charset = "utf-16";
      Response.Buffer = true;
      Response.ContentEncoding = System.Text.Encoding.Unicode;
      Response.ContentType = "text/csv";
      Response.AddHeader("Content-Disposition",
      StringUtil.GetContentDispositionString(m_defaultFileName, Request.Browser));
      Response.BinaryWrite(bom); // for UTF_16, need to write the byte order mark.
      // The report comes from the session's validated list, not from the report key read above.
      var report = GenerateReportFromList(repo, wa.ValidationSignedDocumentsList);
      Response.Write(report);
      Response.Flush();
      // Ending here keeps the page's own markup out of the downloaded file.
      Response.End();
    }

    /// <summary>
    /// Generates the CSV report from the given list of items
    /// </summary>
    /// <param name="db">Database</param>
    /// <param name="items">Documents validated with signatures.</param>
    /// <returns></returns>
    protected string GenerateReportFromList(LFDatabase db, List<ValidateDocumentGridItem> items)
    {
      var csvHeaderRow = new List<string>();
      var headers = new[] {
        Resources.StringTable.GetString("NAME"),
        Resources.StringTable.GetString("PATH"),
        Resources.StringTable.GetString("VALIDATION_TIME"),
        Resources.StringTable.GetString("VALIDITY"),
        Resources.StringTable.GetString("VALIDATION_FAILURE"),
        Resources.StringTable.GetString("SIGNED_BY"),
        Resources.StringTable.GetString("SIGNED_DATE_TIME"),
        Resources.StringTable.GetString("REASON"),
        Resources.StringTable.GetString("CERTIFICATE_THUMBPRINT"),
        Resources.StringTable.GetString("SIGNATURES_COUNTERSIGNED")
      };
      string csvHeader = string.Join(m_sepChar, headers);
      csvHeaderRow.Add(csvHeader);
      // Rows follow the list's order, and each document's rows are grouped together.
      foreach (var item in items)
      {
        ILFEntry entry = (ILFEntry)db.GetEntryByID(item.ID);
        // A shortcut is replaced by the entry it points to, so the report describes the target
        // document.
        if (entry.EntryType == EntryType.eShortcut)
          entry = (ILFEntry)(entry as ILFShortcut).EntryReferenced;
        LFDocument doc = entry as LFDocument;
        // Entries that are not documents add no rows, and neither do documents without signatures.
        if (doc != null)
        {
          bool isVersionControlled = true;
          // A missing version control record counts as not version controlled, and the result is
          // passed to the signature status check.
          if (doc.VersionControlInfo == null
            || doc.VersionControlInfo.IsVersionControlled == false)
            isVersionControlled = false;

          //Get all signatures, sort by newest first
          var signatures = doc.GetSignatures(Document_Signature_Property.Sig_Prop_All);
          List<LFDocumentSignature> sigs = new List<LFDocumentSignature>();
          // The signature collection is indexed from 1 through Count, so it is copied into a list
          // before sorting.
          for (int j = 1; j <= signatures.Count; j++)
          {
            LFDocumentSignature sig = signatures[j];
            sigs.Add(sig);
          }

          //Get signatures in order of newest first
          sigs = sigs.OrderByDescending(sig2 => sig2.Timestamp).ToList();

          // Go through each of the signatures, create line in report for each.
          for (int s = 0; s < sigs.Count; s++)
          {
            List<string> row = new List<string>();
            LFDocumentSignature sig = sigs[s];
            var sigStatus = WACertificateInfo.GetSignatureStatus(sig, db, false, isVersionControlled);
            bool isSigValid = (sigStatus.Status == SignatureStatus.Status_Valid);

            string unknownSignerText = Resources.StringTable.GetString("UNKNOWN_SIGNER");
            // Determine signer
            // Need to add certificate issuer to signature if available locally
            WACertificateInfo cert = null;
            // If building the certificate info throws, cert stays null and the signer column falls
            // back to the unknown-signer text, as it also does for an empty issued-to name.
            try
            {
              cert = new WACertificateInfo(sig, db);
            } catch (Exception) { }
            string unknownSignerStr = unknownSignerText;
            if (cert != null)
            {
              unknownSignerStr = cert.IssuedToName;
              if (String.IsNullOrEmpty(unknownSignerStr))
                unknownSignerStr = unknownSignerText;
            }

            // Get all counter signatures
            var counterSigStr = WACertificateInfo.GetCounterSignaturesString(sig, db);

            row.Add(item.DocumentName);
            row.Add(item.DocumentPath);
            row.Add(DateTimeUtil.GetShortDateTimeString(item.ValidationTime));
            row.Add((isSigValid) ? Obnevio.WebAccess.Resources.StringTable.GetString("YES") : Obnevio.WebAccess.Resources.StringTable.GetString("NO"));
            // A valid signature leaves the failure column empty, and any other status writes its
            // validation message.
            row.Add((isSigValid) ? "" : sigStatus.ValidationMessage);
            row.Add(unknownSignerStr);
            row.Add(DateTimeUtil.GetShortDateLongTimeString(sig.Timestamp, Session));
            row.Add(sig.Comments);
            row.Add(sig.SigningCertificateThumbprint);
            row.Add(counterSigStr);
            // Fields are joined with the separator as they are, without quoting.
            string csvRow = string.Join(m_sepChar, row.ToArray());
            csvHeaderRow.Add(csvRow);
          }
        }
      }
      // The list begins with the header line, so an empty item list still yields the header row
      // alone, and lines are joined with "\n".
      return string.Join("\n", csvHeaderRow.ToArray());
    }
  }
}
