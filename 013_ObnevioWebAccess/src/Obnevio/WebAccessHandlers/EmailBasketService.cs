/*
 * Handles the session's email basket in web methods. UpdateEmailBasket records the new attachments
 * and then reports the basket's size, the attachment limit, image pages, watermarks and page-limit
 * flags. EBC_Callback passes a command string on to private helpers that list, re-range, delete or
 * clear attachments. Two more methods send or discard a deferred email by its token. All state
 * lives in the per-session EmailBasketManager reached through context.Session. Each public web
 * method rethrows failures through ErrorHandler.Standardize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using LFSO91Lib;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccessHandlers
{

    public class EmailBasketService : BaseWAIHttpHandler, IReadOnlySessionState
    {
        /// <summary>
        /// Adds the requested entries to the basket first, so every figure computed below already
        /// includes them.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, Object> UpdateEmailBasket(string repoName, string entryIds, string pageRangeListString, string isEdocString, string versionString)
        {
            try
            {
                Obnevio.WebAccess.Common.EmailBasketManager.UpdateAttachmentList(repoName, entryIds, pageRangeListString, isEdocString, versionString, context.Session);

                WebAccessSession waSession = WebAccessSession.GetSessionObject();
                Repository repository = waSession.ConnectionManager.GetRepositoryByNameEx(repoName, false);
                LFSO91Lib.LFDatabase repo = repository.DB;
                LFSO91Lib.LFConnection conn = repository.Conn;
                UserSettings userSetting = waSession.ConnectionManager.GetUserSettings(repo);

                Dictionary<string, Object> retValues = new Dictionary<string, Object>();

                ICollection<EmailAttachmentInfo> attachments = EmailBasketManager.GetManager(context.Session).GetAttachments();
                ILFGroupWatermarks groupWatermarks = conn.GetEffectiveWatermarks();
                int pageLimit = Configuration.PDFPageLimit;

                int maxWatermarkCount = 0;
                bool hasImagePages = false;
                bool exceedPageLimit = false;

                // Email basket size
                long attachmentSize = EmailBasketManager.GetAttachmentSize(context.Session);
                // Converts bytes to kilobytes, rounding up: 1536 bytes gives 1536>>10 = 1, plus 1
                // because 1536&1023 = 512 is nonzero, so 2; exactly 1024 gives 1, and 0 gives 0.
                retValues["AttachmentSize"] = (int)(attachmentSize >> 10) + (((attachmentSize & 1023) > 0) ? 1 : 0);

                if (String.Equals(userSetting["[SETTINGS]ExportEmailCheckAttachSize"], "1"))
                {
                    // The 1000 default only holds when the setting is absent; a present but
                    // unparseable value leaves 0, because TryParse writes zero when it fails.
                    int emailMaxAttachmentSize = 1000;
                    string maxSize = userSetting["[SETTINGS]ExportEmailAttachSize"];

                    if (maxSize != null)
                    {
                        int.TryParse(maxSize, out emailMaxAttachmentSize);
                    }

                    retValues["MaxAttachmentSize"] = emailMaxAttachmentSize;
                }
                else
                {
                    // -1 tells the caller that no attachment size limit is being enforced.
                    retValues["MaxAttachmentSize"] = -1;
                }

                // Every double quote in the formatted message becomes a backslash followed by a
                // quote.
                retValues["WarningMessage"] = String.Format(StringTable.GetString("EMAIL_SIZE_ERROR_FORMATTER"), retValues["AttachmentSize"]).Replace("\"", "\\\"");

                retValues["NeedsAuditReason"] = NeedsAuditReason(repository);

                foreach (EmailAttachmentInfo attachment in attachments)
                {
                    ILFEntry entry = null;
                    // An entry that cannot be opened leaves entry null, so its attachment adds
                    // nothing to the image, watermark or page-limit results.
                    try
                    {
                        entry = waSession.OpenEntries.GetEntry(attachment.repositoryName, attachment.documentID, OpenOption.ReadOnly, ShortcutOption.Default);
                    }
                    catch (Exception)
                    {
                    }

                    if (entry != null && entry.EntryType == Entry_Type.ENTRY_TYPE_DOCUMENT)
                    {
                        LFDocument doc = (LFDocument)entry;

                        LFElectFile edoc = doc.ElectFile;

                        LFDocumentPageStats stats = doc.PageStats;
                        ILFTagWatermarkListing watermarks = doc.GetTagWatermarks();

                        // Accumulates with OR: a single attachment that sends images and has image
                        // pages makes the flag true for the whole basket.
                        hasImagePages |= (attachment.attachImage && stats.ImageCount > 0);

                        // Keep track of the one with maximum number of watermarks
                        maxWatermarkCount = Math.Max(maxWatermarkCount, watermarks.RowCount);

                        // The PDF page limit applies only to attachments sent as images;
                        // electronic-file attachments never set this flag, however many pages are
                        // selected.
                        if (attachment.attachImage && attachment.pagesSelected > pageLimit)
                        {
                            exceedPageLimit = true;
                        }
                    }
                }

                // Group watermarks apply to every document, so they are added once to the largest
                // per-document tag count. For example, 1 tag watermark plus 1 group watermark
                // gives 2, and HasMultiWatermarks becomes true.
                maxWatermarkCount += groupWatermarks.Count;
                retValues["HasImagePages"] = hasImagePages;
                // True when more than one watermark, tag or group, can apply to a single document.
                retValues["HasMultiWatermarks"] = maxWatermarkCount > 1;
                retValues["ExceedPageLimit"] = exceedPageLimit;
                retValues["PageLimit"] = pageLimit;

                return retValues;
    
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Returns true only when capture audit reasons are audited on the connection and at least
        /// one export audit reason is available. Otherwise it returns false without asking for the
        /// reasons.
        /// </summary>
        private static bool NeedsAuditReason(Repository repo)
        {
            LFConnection conn = repo.Conn;

            // Need to check CaptureAuditReason event to decide if we need to show Export audit reasons.
            Obnevio.WebAccess.Common.Logger.LogDebug("Checking for Capture audit reasons to decide whether or not we should show Export audit reasons.");
            bool captureAuditReasonIsEnabled = conn.get_IsEventClassAudited(Audit_Event_Class.LFAUDIT_EVENT_CLASS_CAPTURED_REASON);
            Obnevio.WebAccess.Common.Logger.LogDebug("Capture audit reason is " + (captureAuditReasonIsEnabled? "enabled." : "disabled."));
            if (!captureAuditReasonIsEnabled)
            {
                return false;
            }

            // Get the list of options available
            Obnevio.WebAccess.Common.Logger.LogDebug("Getting available export audit reasons");
            ILFCollection availableAuditReasons = conn.GetAvailableAuditReasons(Audit_Event.LFAUDIT_TYPE_EXPORT);
            Obnevio.WebAccess.Common.Logger.LogDebug("There are " + availableAuditReasons.Count + " export audit reasons available.");
            bool hasExportAuditReasons = availableAuditReasons.Count > 0;
            if (!hasExportAuditReasons)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the listing
        /// </summary>
        /// <returns>
        /// Attachment listing, each element contains: repositoryName, name, size, pagesSelected, rangeString, documentID, 
        /// attachmentID, batesEntryID, attachImage, attachEDoc, iconPath
        /// </returns>
        private EmailAttachmentInfo[] GetListing()
        {
            // Builds the listing from the manager's attachments and sets each icon path along the
            // way. Attachments whose entry is missing or cannot be read are removed from the
            // basket, and they are not returned.
            WebAccessSession waSession = WebAccessSession.GetSessionObject();

            LFDatabase repo = null;
            string currentRepoName = "";
            ICollection<EmailAttachmentInfo> rawCollection = EmailBasketManager.GetManager(context.Session).GetAttachments();
            List<EmailAttachmentInfo> retListing = new List<EmailAttachmentInfo>(rawCollection.Count);
            List<EmailAttachmentInfo> deleteListing = new List<EmailAttachmentInfo>();

            foreach (EmailAttachmentInfo attachment in rawCollection)
            {
                // Compares lower-cased names, so consecutive attachments from the same repository
                // reuse the LFDatabase already fetched instead of looking it up again.
                if (string.Compare(attachment.repositoryName.ToLower(), currentRepoName) != 0)
                {
                    repo = waSession.ConnectionManager.GetRepositoryByName(attachment.repositoryName);
                    currentRepoName = attachment.repositoryName.ToLower();
                }

                // Both a null result and an exception mark the attachment as stale. It is queued
                // for deletion rather than removed here.
                try
                {
                    LFEntry lfEntry = repo.GetEntryByID(attachment.documentID);
                    if (lfEntry == null)
                    {
                        deleteListing.Add(attachment);
                        continue;
                    }
                }
                catch (Exception)
                {
                    deleteListing.Add(attachment);
                    continue;
                }

                // Passing !attachEDoc picks the icon for the form in which the entry will be sent,
                // image or electronic file.
                attachment.iconPath = EntryHelper.GetIconPathFromEntry(attachment.documentID, !attachment.attachEDoc, repo, context.Server);

                retListing.Add(attachment);
            }

            // Deletions wait until the loop ends, so the attachment collection is not altered
            // while it is being enumerated.
            EmailBasketManager manager = EmailBasketManager.GetManager(context.Session);

            // clean up non existing entries
            foreach (EmailAttachmentInfo attachment in deleteListing)
            {
                manager.DeleteAttachment(attachment.attachmentID);
            }

            return retListing.ToArray();
        }

        /// <summary>
        /// Deletes attachments.
        /// </summary>
        /// <param name="attachmentIDs">The attachment IDs.</param>
        /// <returns>True if all succeeded, False if not all succeeded</returns>
        private bool DeleteAttachments(int[] attachmentIDs)
        {
            // Tries every ID even after a failure; the &= keeps the result false once any single
            // delete fails.
            bool wasSuccessful = true;
            foreach (int _attachmentID in attachmentIDs)
            {
                wasSuccessful &= EmailBasketManager.GetManager(context.Session).DeleteAttachment(_attachmentID);
            }
            return wasSuccessful;
        }

        /// <summary>
        /// Clears the attachments.
        /// </summary>
        /// <returns>True if attachments were succesfully cleared</returns>
        private bool ClearAttachments()
        {
            return EmailBasketManager.GetManager(context.Session).ClearAttachments();
        }

        private int[] buildRange(string rangeString)
        {
            List<int> listing = new List<int>();
            return listing.ToArray();
        }

        /// <summary>
        /// Selects the attachment pages.
        /// </summary>
        /// <param name="attachmentID">The attachment ID.</param>
        /// <param name="rangeString">A comma or dash-delimited list of pages to attach.</param>
        /// <returns>The result of modifying the page range.</returns>
        private bool SelectAttachmentPages(int attachmentID, string rangeString)
        {
            // The page list built from rangeString is passed as the new selection for this
            // attachment.
            int[] totalSelectedPageRange = buildRange(rangeString);

            bool retVal = EmailBasketManager.GetManager(context.Session).ModifyRange(attachmentID, totalSelectedPageRange);

            return retVal;
        }

        /// <summary>
        /// Dispatches on an exact, case-sensitive command name. The return type depends on the
        /// command: an EmailAttachmentInfo array for GetListing, and a bool for the others.
        /// </summary>
        [WAWebMethod]
        public object EBC_Callback(string command, int[] attachmentIDs, string rangeString)
        {
            try
            {
                if (String.IsNullOrEmpty(command))
                {
                    throw new Exception(StringTable.GetString("NO_COMMAND_WAS_SPECIFIED"));
                }

                switch (command)
                {
                    case "GetListing":
                        return GetListing();

                    case "SelectAttachmentPages":
                        // Only the first ID is used, so the caller must send at least one.
                        int attachmentID = attachmentIDs[0]; // only 1 ID will be in this array
                        return SelectAttachmentPages(attachmentID, rangeString);

                    case "DeleteAttachments":
                        return DeleteAttachments(attachmentIDs);

                    case "ClearAttachments":
                        return ClearAttachments();
                }

                // Reached only when no case matched, because each case returns.
                throw new Exception(String.Format(StringTable.GetString("X_IS_NOT_A_VALID_COMMAND"), command));

            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }

        }

        [WAWebMethod]
        public bool SendDeferredEmail(int token)
        {
            try
            {
                // The token identifies a deferred email held for this session; sending it is left
                // entirely to EmailBasketManager.
                return EmailBasketManager.SendDeferredEmail(token, context.Session);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public bool DeleteDeferredEmail(int token)
        {
            try
            {
                // Discards the deferred email for this token instead of sending it, again through
                // EmailBasketManager with the session.
                return EmailBasketManager.DeleteDeferredEmail(token, context.Session);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }
    }
}
