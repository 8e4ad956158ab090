/*
 * Exposes web methods for text extraction and OCR. Text extraction calls go to the shared
 * TextExtractManager instance, and the later calls name an extraction by a token string; each of
 * these rethrows any exception through ErrorHandler.Standardize. The OCR methods start a job
 * through the session's OcrManager and estimate how many pages the job covers by walking the
 * expanded entry list. They then record the job and that count in the user's saved DPS OCR job
 * list for the repository. CheckImageForEachEntry separately reports, for each entry, whether it
 * has an embedded image.
 */
using System;
using System.Collections.Generic;
using System.Web.SessionState;
using Obnevio.DistributedProcessing.Common;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.DpsIntegration;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;

namespace Obnevio.WebAccessHandlers
{
    public class TextExtractService : BaseWAIHttpHandler, IReadOnlySessionState
    {
        [WAWebMethod]
        public ExtractProgress CheckCompletionStatus(string token)
        {
            try
            {
                TextExtractManager t = TextExtractManager.Instance;
                ExtractProgress progress = t.GetCompletionStatus(token);
                // Only a Completed state clears the session's active pages. In any other state the
                // progress is returned as it is.
                if (progress.importState == ExtractState.Completed)
                {
                    WebAccessSession wasSession = WebAccessSession.GetSessionObject();
                    wasSession.ClearActivePages();
                }

                return progress;
            }
            catch (Exception e)
            {
                // Exceptions leave in the standardized form built by ErrorHandler, not as the raw
                // exception.
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public int GetProcessID(string token)
        {
            try
            {
                TextExtractManager t = TextExtractManager.Instance;
                int processID = t.GetProcessID(token);
                return processID;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }
        
        [WAWebMethod]
        public string TextExtractByIFilter(string repoName, int[] documentIds)
        {
            try
            {
                TextExtractManager t = TextExtractManager.Instance;
                // The manager's result string is returned unchanged to the client.
                string ret = t.StartTextExtractIFilter(repoName, documentIds);
                return ret;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public Dictionary<string, object> GenerateText(string repoName, int documentId)
        {
            try
            {
                TextExtractManager t = TextExtractManager.Instance;
                Dictionary<string, object> ret = t.StartTextExtract(repoName, documentId);
                return ret;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public void CancelTextExtract(string token)
        {
            try
            {
                TextExtractManager t = TextExtractManager.Instance;
                t.CancelTextExtract(token);
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public void StartOcrJob(string entryIds, string repoName)
        {
            WebAccessSession wasSession = WebAccessSession.GetSessionObject();
            LFDatabase db = wasSession.ConnectionManager.GetRepositoryByName(repoName);
            // The job is started before the page count is computed. An exception while counting
            // therefore leaves the started job without a saved record.
            JobId jobId = wasSession.OcrManager.OcrAllPages(entryIds);
            // ExpandRange turns the entryIds string into a list of IDs for counting, while
            // OcrAllPages receives the unexpanded string.
            int totalPages = GetImagePageCount(db, DpsUtilities.ExpandRange(entryIds));
            StoreJobStatus(jobId, entryIds, repoName, totalPages);
        }
        [WAWebMethod]
        public void StartOcrJobForPagesWithoutText(string entryIds, string repoName)
        {
            WebAccessSession wasSession = WebAccessSession.GetSessionObject();
            LFDatabase db = wasSession.ConnectionManager.GetRepositoryByName(repoName);
            JobId jobId = wasSession.OcrManager.OcrPagesWithoutIndexedText(entryIds);
            // The estimate here counts pages lacking text rather than image pages.
            int totalPages = GetImagePageWithNoTextCount(db, DpsUtilities.ExpandRange(entryIds));
            StoreJobStatus(jobId, entryIds, repoName, totalPages);
        }

        [WAWebMethod]
        public void StartOcrForSpecifiledPages(string entryIds, string pageRanges, string repoName)
        {
            WebAccessSession wasSession = WebAccessSession.GetSessionObject();
            LFDatabase db = wasSession.ConnectionManager.GetRepositoryByName(repoName);
            JobId jobId = wasSession.OcrManager.OcrPagesWithSpecifiedRange(entryIds, pageRanges);
            // Both strings are expanded, and the same page numbers are applied to every entry.
            int totalPages = GetImagePageCountWithRange(db, DpsUtilities.ExpandRange(entryIds), DpsUtilities.ExpandRange(pageRanges));
            StoreJobStatus(jobId, entryIds, repoName, totalPages);
        }

        private int GetImagePageCount(LFDatabase db, List<int> entryIDs)
        {
            // A null or empty list gives 0 without touching the repository.
            if (entryIDs == null || entryIDs.Count == 0)
            {
                return 0;
            }

            int totalImagePages = 0;

            foreach (int entryID in entryIDs)
            {
                // Shortcuts are resolved to their target, so the target's pages are counted.
                // Entries that are not documents add nothing.
                ILFEntry entry = GetEffectiveEntry(db, entryID);
                LFDocument document = entry as LFDocument;
                if (document != null)
                {
                    // Example: two documents with 3 and 5 image pages give 8.
                    totalImagePages += document.PageStats.ImageCount;
                }
            }

            return totalImagePages;
        }

        private int GetImagePageWithNoTextCount(LFDatabase db, List<int> entryIDs)
        {
            if (entryIDs == null || entryIDs.Count == 0)
            {
                return 0;
            }

            int totalImagePages = 0;

            foreach (int entryID in entryIDs)
            {
                ILFEntry entry = GetEffectiveEntry(db, entryID);
                if (entry.EntryType == EntryType.Document)
                {
                    LFDocument document = entry as LFDocument;
                    if (entry != null)
                    {
                        LFDocumentPageStats pageStats = document.PageStats;
                        // Example: a document with 10 pages, 4 of which have text, adds 6.
                        totalImagePages += pageStats.PageCount - pageStats.TextCount;
                    }
                }
            }

            return totalImagePages;
        }

        private int GetImagePageCountWithRange(LFDatabase db, List<int> entryIDs, List<int> pageRanges)
        {
            // If either list is null or empty, the result is 0.
            if (entryIDs == null || entryIDs.Count == 0 || pageRanges == null || pageRanges.Count == 0)
            {
                return 0;
            }

            int totalImagePages = 0;

            foreach (int entryID in entryIDs)
            {
                ILFEntry entry = GetEffectiveEntry(db, entryID);
                if (entry.EntryType == EntryType.Document)
                {
                    LFDocument document = entry as LFDocument;
                    if (entry != null)
                    {
                        LFDocumentPages pages = document.Pages;
                        int nTotalPages = pages.Count;
                        foreach (int pageNum in pageRanges)
                        {
                            // Page numbers above the document's page count are skipped, and each
                            // remaining number adds one if that page's image size is above zero.
                            // For numbers 1, 2 and 3 over a 2-page document, 3 is skipped. A
                            // number that appears twice in the expanded list is counted twice.
                            if (nTotalPages >= pageNum && pages[pageNum].ImageSize > 0)
                            {
                                totalImagePages += 1;
                            }  
                        }
                    }
                }
            }

            return totalImagePages;
        }

        /// <summary>
        /// Looks up an entry by ID and, if it is a shortcut, returns the entry it references; any
        /// other entry is returned as is. Only one level of shortcut is followed.
        /// </summary>
        private ILFEntry GetEffectiveEntry(LFDatabase db, int entryID)
        {
            ILFEntry entry = db.GetEntryByID(entryID);
            if (entry.EntryType == EntryType.Shortcut)
            {
                entry = (entry as ILFShortcut).EntryReferenced;
            }

            return entry;
        }

        [WAWebMethod]
        public bool[] CheckImageForEachEntry(int[] entryIds, string repoName)
        {
            WebAccessSession wasSession = WebAccessSession.GetSessionObject();
            LFDatabase db = wasSession.ConnectionManager.GetRepositoryByName(repoName);
            // The result array is parallel to entryIds: slot i answers for entryIds[i].
            bool[] imageStatus = new bool[entryIds.Length];

            // The listing asks only for the has-embedded-image column. It is built once and reused
            // for every entry.
            LFSingleListingParams listingParams = new LFSingleListingParamsClass();
            listingParams.AddStandardColumn(Column_Type.Column_HasEmbeddedImage);

            for (int i = 0; i < entryIds.Length; i++)
            {
                LFSingleEntryListing entryListing = wasSession.RetrieveGenericEntryListing(db, entryIds[i], listingParams);
                // The datum is cast to int and compared with 1. Any other value counts as no
                // embedded image.
                bool hasEmbeddedImage = (int)entryListing.get_DatumByColType(LFDataset_EnumName.TextDatum, Column_Type.Column_HasEmbeddedImage) == 1;
                if (hasEmbeddedImage)
                {
                    imageStatus[i] = true;
                } else
                {
                    imageStatus[i] = false;
                }
            }

            return imageStatus;
        }

        /// <summary>
        /// Saves the job with its UTC start time, the expanded entry IDs and the page estimate into
        /// the saved OCR jobs, then calls Update to persist them. Any failure is caught and only
        /// logged with the job ID, so the caller of the Start methods sees no error.
        /// </summary>
        private void StoreJobStatus(JobId jobId, string entryIds, string repoName, int totalPages)
        {
            try
            {
                List<int> entryID_n = DpsUtilities.ExpandRange(entryIds);
                DPSJobStatusInfo job = new DPSJobStatusInfo(jobId, DateTime.Now.ToUniversalTime(), entryID_n, totalPages);
                DPSOCRSavedJobs dpsOcrSavedJobs = CreateDpsOcrSavedJobs(repoName);
                dpsOcrSavedJobs.Add(job);
                dpsOcrSavedJobs.Update();
            }
            catch
            {
                Logger.LogMessage(Logger.LogLevel.Error, WebAccess.Resources.StringTable.GetString("JOB_STATUS_NOT_UPDATED_INFO"), jobId.ToString());
            }
        }

        /// <summary>
        /// The saved-job list is read from the user settings of the named repository and selected
        /// by the host name of the OcrManager's DPS node.
        /// </summary>
        private DPSOCRSavedJobs CreateDpsOcrSavedJobs(string repoName)
        {
            WebAccessSession wasSession = WebAccessSession.GetSessionObject();
            Repository repo = wasSession.ConnectionManager.GetRepositoryByNameEx(repoName);
            LFDatabase db = repo.DB;
            UserSettings userSettings = wasSession.ConnectionManager.GetUserSettings(db);
            OcrManager ocrManager = wasSession.OcrManager;
            DPSOCRSavedJobs dpsOcrSavedJobs = userSettings.GetCurrentDPSOCRJobs(ocrManager.DpsNodeID.HostName);
            return dpsOcrSavedJobs;
        }
    }
}
