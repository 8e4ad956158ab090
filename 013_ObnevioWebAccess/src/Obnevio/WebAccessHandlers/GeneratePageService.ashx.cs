/*
 * Exposes web methods that drive PDF page and text generation through the shared
 * PdfImporterManager singleton. The start methods return a generator ID, which Restart, GetStatus
 * and Cancel use to refer to the same job later. Each call passes failures through
 * ErrorHandler.Standardize and rethrows the result.
 */
using System;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using System.Web.SessionState;

namespace Obnevio.WebAccessHandlers
{
    public class GeneratePageService : BaseWAIHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        [WAWebMethod]
        public int GeneratePDFPages(string repoName, int documentId)
        {
            try
            {
                // Passes a null password; GeneratePDFPagesWithPassword is the same call with a
                // caller-supplied password.
                return PdfImporterManager.Instance.StartGeneratePagePdf(repoName, documentId, null, context.Session);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public int GeneratePDFPagesWithPassword(string repoName, int documentId, string password)
        {
            try
            {
                return PdfImporterManager.Instance.StartGeneratePagePdf(repoName, documentId, password, context.Session);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public int GeneratePDFTextWithPassword(string repoName, int documentId, string password)
        {
            try
            {
                // Starts text generation rather than page generation, with the same arguments as
                // the password page variant.
                return PdfImporterManager.Instance.StartGenerateTextPdf(repoName, documentId, password, context.Session);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Restarts an existing generator with a new password and returns the manager's integer
        /// result.
        /// </summary>
        [WAWebMethod]
        public int Restart(int generatorID, string password)
        {
            try
            {
                return PdfImporterManager.Instance.Restart(generatorID, password);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Returns the current progress of the generator with this ID, for callers that poll a
        /// started job.
        /// </summary>
        [WAWebMethod]
        public PdfImportProgress GetStatus(int generatorID)
        {
            try
            {
                return PdfImporterManager.Instance.GetProgress(generatorID);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public void Cancel(int generatorID)
        {
            try
            {
                PdfImporterManager.Instance.Cancel(generatorID);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }
    }
}
