using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccessHandlers;
using WebAccess.Tests.Common;
using Xunit;

namespace WebAccess.Tests.App {
    /// <summary>Signing, counter-signing and validating documents through the signing handler.</summary>
    public class SigningServiceTests {
        // a self-signed certificate "CN=Test Signer" (DER, base64) and its thumbprint
        const string Cert = "MIICCjCCAXOgAwIBAgIUfY1ejeaR7YT+a2Frx2/3Ou+KD5IwDQYJKoZIhvcNAQELBQAwFjEUMBIGA1UEAwwLVGVzdCBTaWduZXIwIBcNMjYxMjEzMTU1MzM0WhgPMjEyNjExMTkxNTUzMzRaMBYxFDASBgNVBAMMC1Rlc3QgU2lnbmVyMIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQC+Xg/BKNmI3IqDhzgeKIMxJk5XNle9Y3rNGoxjrtTQ2Y+0XJrT0zEohF66pMS0K+9lGKOcidas5Ixs+m/vUMON26r9pwSy6504EacBRZpCWP0a7s4fHFvMjRa6emwPXWjn3T/TSwIPEJOzz7W13JUPBA5g9z6KwoKfvClkH9rAGQIDAQABo1MwUTAdBgNVHQ4EFgQUDmizy1kthugVqXCGOoAKCW7xKBgwHwYDVR0jBBgwFoAUDmizy1kthugVqXCGOoAKCW7xKBgwDwYDVR0TAQH/BAUwAwEB/zANBgkqhkiG9w0BAQsFAAOBgQBkDhOdz16gVrkLc/4JtDOgevJsBop1bTtgcKO3MfAqT/fGcVADolPH+G4VGojAAGsmfw1ey+lkEZtZ5cB1MpqCg9ycxwYdU6a4cJTjvQNviESdf8c6PeSfXkeTmkpN7EVGzJElt6bQ8JBoVABG8ngMYF1I+G5Hy7ysGTbqMcvUZQ==";
        const string Thumb = "DA0DA16DD7DE3C5242DB265B833EDE5C5580EA19";

        public SigningServiceTests() { Assert.NotNull(Site.Dir); }

        static LFDocument NewDocument(LFDatabase db, LFFolder folder) {
            LFDocument doc = new LFDocumentClass();
            doc.Create("Signed " + Guid.NewGuid().ToString("N"), folder, null, true);
            return doc;
        }

        [Fact]
        public void ALaterSignerCounterSignsTheOthersAndAChangeInvalidatesBoth() {
            LFDatabase db = Site.LogIn("admin", "admin").GetRepositoryByName("Repository");
            LFDocument doc = NewDocument(db, (LFFolder)db.GetEntryByPath("\\Documents"));
            Assert.True(new SigningService().SignDocManifestByIdVersionEx("Repository", doc.ID, 0, Cert, "AA==", "approved", null, null, false, Thumb, "1.2.840.113549.1.1.11"));

            Site.LogIn("jdoe", "jdoe");
            Dictionary<string, object> signed = new SigningService().SignDocManifestByIdVersionWithAllSigs("Repository", doc.ID, 0, Cert, "AA==", "seen", null, null, false, Thumb);
            Assert.Equal(true, signed["Result"]);
            Assert.Equal(false, signed["Error"]);

            int[] ids = ((LFDocument)db.GetEntryByID(doc.ID)).GetSignatures(0).Cast<LFDocumentSignature>().Select(s => s.SignatureID).ToArray();
            Assert.Equal(2, ids.Length);
            Dictionary<string, string> first = new SigningService().GetSignatureInfo("Repository", doc.ID, ids[0]);
            Assert.Contains("sigId=\"" + ids[1] + "\"", first["Countersigns"]);
            Assert.Equal("", first["CountersignedBy"]);
            Assert.Equal("Test Signer", first["IssuedToOrganization"]);
            Assert.Contains("sigId=\"" + ids[0] + "\"", new SigningService().GetSignatureInfo("Repository", doc.ID, ids[1])["CountersignedBy"]);

            Dictionary<string, object> valid = new SigningService().VerifySignaturesById("Repository", doc.ID);
            Assert.All(ids, id => Assert.Equal((int)Signature_Verification_Status.VALID_SIGNATURE, ((SignatureValidityClass)valid[id.ToString()]).Status));
            Assert.Equal("Test Signer", ((SignatureValidityClass)valid[ids[0].ToString()]).CounterSignaturesPreview);

            doc.Name = doc.Name + " changed";
            doc.Update();
            Dictionary<string, object> invalid = new SigningService().VerifySignaturesById("Repository", doc.ID);
            Assert.All(ids, id => Assert.NotEqual((int)Signature_Verification_Status.VALID_SIGNATURE, ((SignatureValidityClass)invalid[id.ToString()]).Status));
        }

        [Fact]
        public void AFolderIsValidatedIntoSignedAndUnsignedListsReadOnlyWithTheirKey() {
            LFDatabase db = Site.LogIn("admin", "admin").GetRepositoryByName("Repository");
            LFFolder folder = new LFFolderClass();
            folder.Create("Validate " + Guid.NewGuid().ToString("N"), (LFFolder)db.GetEntryByPath("\\Documents"), true);
            LFDocument signedDoc = NewDocument(db, folder), unsignedDoc = NewDocument(db, folder);
            SigningService signing = new SigningService();
            Assert.True(signing.SignDocManifestByIdVersionEx("Repository", signedDoc.ID, 0, Cert, "AA==", null, null, null, false, Thumb, null));

            int key = signing.ValidateByEntryList("Repository", new[] { folder.ID });
            DigSigValidationProgress progress;
            while (!(progress = signing.GetStatus_ValidateByEntryList(key)).completed) Thread.Sleep(20);
            Assert.Empty(progress.errors);

            Assert.Equal(signedDoc.ID, signing.GetValidationListPage(key, 1, 1, "SIGNED").Single().ID);
            Assert.Equal(1, signing.GetValidationListPage(key, 1, 1, "ALL_VALID_SIGNATURES").Single().ValidSignatureCount);
            Assert.Equal(unsignedDoc.ID, signing.GetValidationListPage(key, 1, 1, "UNSIGNED").Single().ID);
            Assert.Empty(signing.GetValidationListPage(key, 1, 0, "INVALID_SIGNATURES"));
            Assert.Contains("Not Supported", Assert.Throws<Exception>(() => signing.GetValidationListPage(key, 1, 1, "ALL")).Message);
            Assert.Contains("Key Not Valid", Assert.Throws<Exception>(() => signing.GetValidationListPage(key + 1, 1, 1, "SIGNED")).Message);
        }
    }

    /// <summary>The query API page (Api/Api.aspx) listing a folder.</summary>
    public class ApiPageTests {
        class ApiPage : Obnevio.WebAccess.Api.Api {
            public string Run(HttpContext context) { ProcessRequest(context); return datastring; }
        }

        public ApiPageTests() {
            // the test run is the web application rooted at the site folder, as the host declares it
            AppDomain.CurrentDomain.SetData(".appPath", Site.Dir);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
        }

        /// <summary>The page's JSON for the query, as the session of the request in hand asks it.</summary>
        static string Query(string query) {
            IHttpSessionState session = SessionStateUtility.GetHttpSessionStateFromContext(HttpContext.Current);
            HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/WebAccess/Api/Api.aspx", query), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, session);
            HttpContext.Current = context;
            return new ApiPage().Run(context);
        }

        [Fact]
        public void AFolderListsWhatItHoldsDirectlyByIdOrPath() {
            LFDatabase db = Site.LogIn("admin", "admin").GetRepositoryByName("Repository");
            LFFolder folder = new LFFolderClass(), inner = new LFFolderClass();
            folder.Create("Api " + Guid.NewGuid().ToString("N"), (LFFolder)db.GetEntryByPath("\\Projects"), true);
            inner.Create("Inner", folder, true);
            new LFDocumentClass().Create("Plan", inner, null, true);

            // one row: the folder directly inside (not the document in it), its columns as asked, then its ID
            string byId = Query("db=Repository&columns=name,path&folder=" + folder.ID);
            Assert.StartsWith("{\"results\":[{\"displayname\":\"Inner\",\"hitcount\":\"0\",\"name\":\"Inner\",\"path\":\"" + folder.FullPath.Replace("\\", "\\\\") + "\",\"id\":" + inner.ID + ",", byId);
            Assert.EndsWith("\"total\":1}", byId);
            string byPath = Query("db=Repository&foldertype=path&folder=" + HttpUtility.UrlEncode(inner.FullPath));
            Assert.StartsWith("{\"results\":[{\"displayname\":\"Plan\",", byPath);
            Assert.EndsWith("\"total\":1}", byPath);
        }
    }
}
