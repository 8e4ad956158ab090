/*
 * Lets a client discard pending uploads: a single one by token through the shared UploadManager
 * instance, or all of them through the current WebAccessSession. Both methods rethrow any
 * exception through ErrorHandler.Standardize.
 */
using System;
using System.Web.SessionState;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccessHandlers
{
    public class UploadService : BaseWAIHttpHandler, IReadOnlySessionState
    {
        [WAWebMethod]
        public void RemoveUploadedFile(string token)
        {
            try
            {
                UploadManager uploadInterface = UploadManager.Instance;
                // Only the token selects the entry here; no session object is fetched, unlike in
                // RemoveAllUploadedFiles.
                uploadInterface.removeCurEntry(token);
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public void RemoveAllUploadedFiles()
        {
            try
            {
                WebAccessSession wasSession = WebAccessSession.GetSessionObject();
                wasSession.RemoveAllUploadedFiles();
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }
    }
}
