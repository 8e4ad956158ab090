/*
 * Exposes recycle-bin actions as web methods. Purge, page restore and full-path restore hand their
 * string arguments to the `RecycleBinServiceManager` singleton and return the int it gives back.
 * `GetProgress` and `Cancel` take an int token and ask the same singleton about that work.
 * `RestoreEntryByEntryID` and `RestoreEntriesAtEntry` instead restore at once, through the recycle
 * bin of the repository found in the session's `ConnectionManager`. Every method passes any
 * exception through `ErrorHandler.Standardize` and rethrows the result.
 */
namespace Obnevio.WebAccessHandlers

{

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections;
    using LFSO91Lib;
    using Obnevio.WebAccess.Common;
    using Obnevio.WebAccess.Common.Util;

    /// <summary>
    /// Implements `IReadOnlySessionState`, so ASP.NET gives these requests read-only access to
    /// session state.
    /// </summary>
    public class RecycleBinService : BaseWAIHttpHandler, System.Web.SessionState.IReadOnlySessionState
    {
        [WAWebMethod]
        public int PurgeEntries(string repoName, string entryId, string row, string pageId, bool purgeAll)
        {
            try
            {
                // `entryId`, `row` and `pageId` go to the manager as raw strings; this method
                // parses none of them.
                return RecycleBinServiceManager.Instance.StartPurgeEntries(repoName, entryId, row, pageId, purgeAll);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public RecycleBinItems GetProgress(int token)
        {
            try
            {
                RecycleBinServiceManager manager = RecycleBinServiceManager.Instance;
                // The token is looked up in the singleton manager, not in this handler, so it can
                // be polled from any later request.
                return manager.GetProgress(token);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public RecycleBinItems Cancel(int token)
        {
            try
            {
                RecycleBinServiceManager manager = RecycleBinServiceManager.Instance;
                // Cancel returns a `RecycleBinItems` result for the token, the same type that
                // `GetProgress` returns.
                return manager.Cancel(token);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public int RestorePages(string repoName, string entryId, string row, string pageId, string howToHandle)
        {
            try
            {
                WebAccessSession webAccessSession = WebAccessSession.GetSessionObject(context.Session);
                // The session's active pages are cleared before the restore is started, not after
                // it.
                webAccessSession.ClearActivePages();

                return RecycleBinServiceManager.Instance.StartRestorePages(repoName, entryId, row, pageId, howToHandle);

            }
            catch (System.Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public int RestoreEntriesByFullPath(string repoName, string entryId, string row, string pageId, string targetPath)
        {
            try
            {
                // `entryIds` stays null when `entryId` is null or empty, and then no entries are
                // closed.
                IEnumerable entryIds = null;
                if (!string.IsNullOrEmpty(entryId))
                {
                    // `entryId` is a semicolon-separated list with empty parts dropped, so
                    // "12;;15" gives 12 and 15. `Select` is lazy, so a part that is not a number
                    // throws `FormatException` inside the foreach below, after the earlier ids
                    // were already closed.
                    entryIds = entryId.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x));
                }
                if (entryIds != null)
                {
                    foreach (int anEntryId in entryIds)
                    {
                        // Each listed entry is closed in the session's open-entry list before the
                        // restore starts.
                        WebAccessSession.GetSessionObject().OpenEntries.Close(repoName, anEntryId);
                    }
                }


                // The manager gets the original semicolon string, not the parsed ids.
                return RecycleBinServiceManager.Instance.StartRestoreEntriesByFullPath(repoName, entryId, row, pageId, targetPath);

            }
            catch (System.Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public bool RestoreEntryByEntryID(string repoName, int[] entryIds, string[] entryNames, string TargetPath)
        {
            try
            {
                // The repository comes from the current HTTP session's `ConnectionManager`, looked
                // up by name.
                ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(System.Web.HttpContext.Current.Session);
                LFDatabase repository = connectionManager.GetRepositoryByName(repoName);

                Logger.LogMessage(Logger.LogLevel.Debug, "Client requested RB entry restore");
                ILFRecycleBin recycleBin = repository.GetRecycleBin(false);

                // `entryIds` and `entryNames` are paired by index. If `entryNames` is shorter, an
                // `IndexOutOfRangeException` is thrown, and the entries restored before that point
                // stay restored.
                for (int i = 0; i < entryIds.Length; i++)
                {
                    // The path is joined with a backslash, so `TargetPath` "\Docs" and name "a"
                    // give "\Docs\a".
                    recycleBin.RestoreByID(entryIds[i], TargetPath + "\\" + entryNames[i]);
                }

                return true;
            }
            catch (System.Exception ex)
            {
                // The standardized exception is logged first and then thrown, so the log holds the
                // same message the client sees.
                Exception ex1 = ErrorHandler.Standardize(ex);
                Logger.LogMessage(Logger.LogLevel.Error, "Error while restoring rb entry: " + ex1.Message);
                throw ex1;
            }
        }

        [WAWebMethod]
        public int[] RestoreEntriesAtEntry(string repoName, int[] entryIds, string[] entryNames, int targetID)
        {
            Logger.LogMessage(Logger.LogLevel.Debug, "Client requested RB entry restore");

            try
            {
                ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(System.Web.HttpContext.Current.Session);
                LFDatabase repository = connectionManager.GetRepositoryByName(repoName);

                ILFEntry targetEntry = (ILFEntry)repository.GetEntryByID(targetID);

                // A folder target is used as the destination itself. For any other entry type its
                // parent folder is used, so a document at "\A\B\doc" gives "\A\B".
                string targetPath = (targetEntry.EntryType == Entry_Type.FOLDER_ENTRY_TYPE) ? targetEntry.FullPath : System.IO.Path.GetDirectoryName(targetEntry.FullPath);

                string[] paths = new string[entryNames.Length];
                ILFRecycleBin recycleBin = repository.GetRecycleBin(false);
                // The loop runs over `entryNames`, so `entryIds` must have at least as many
                // elements; otherwise an `IndexOutOfRangeException` stops the loop partway
                // through.
                for (int i = 0; i < entryNames.Length; i++)
                {
                    paths[i] = System.IO.Path.Combine(targetPath, entryNames[i]);
                    recycleBin.RestoreByID(entryIds[i], paths[i]);
                }

                // The input id array is returned unchanged; the built `paths` array is not
                // returned.
                return entryIds;

            }
            catch (System.Exception ex)
            {
                Exception ex1 = ErrorHandler.Standardize(ex);

                Logger.LogMessage(Logger.LogLevel.Error, "Error while restoring rb entry: " + ex1.Message);
                throw ex1;
            }
        }
    }
}
