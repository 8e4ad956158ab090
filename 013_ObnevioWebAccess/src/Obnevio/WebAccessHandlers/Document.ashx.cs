/*
 * Serves the document viewer's server calls. Each public method marked WAWebMethod fetches the
 * per-user WebAccessSession and works on repository entries through LFSO91Lib objects, and most of
 * them rethrow failures through ErrorHandler.Standardize. Entries are normally opened into the
 * session's OpenEntries cache first. Locking, saving, page rotation, deletion, moving and copying
 * then act on those cached objects and finish by unlocking; saves also reopen with
 * OpenOption.Overwrite so the cache holds fresh data. Multi-entry calls pass uids shaped
 * "id:repo". Page rendering computes zoom, image size and LIGS tokens, and text edits diff old and
 * new words to carry word rectangles and annotations across.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// Implementing IReadOnlySessionState makes ASP.NET give these calls read-only session state.
    /// Requests from one session therefore don't wait behind an exclusive session lock.
    /// </summary>
    public class DocumentService : BaseWAIHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        /// <summary>
        /// Joins the repository name and entry ID with a colon, repository first: ("MAIN", 42)
        /// gives "MAIN:42". RotatePages and DeletePages store this key in a local.
        /// </summary>
        protected string makeUID(string repoName, int entryId)
        {
            return repoName + ":" + entryId;
        }

        /// <summary>
        /// Each read builds a new dictionary, so a create method can overwrite keys without
        /// affecting the next caller. The defaults describe "nothing created": NewDocumentID and
        /// GrandParentID are -1, no name is requested, the suggestion is empty and no metadata
        /// dialog is shown. The create methods change only the keys their outcome affects.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> DefaultCreateDocReturnDictionary
        {
            get
            {
                System.Collections.Generic.Dictionary<string, object> ret = new System.Collections.Generic.Dictionary<string, object>();
                ret["NewDocumentCreated"] = false;
                ret["NewDocumentID"] = -1;
                ret["GrandParentID"] = -1;
                ret["NewDocumentNameRequested"] = false;
                ret["NewDocumentNameSuggestion"] = string.Empty;
                ret["ShowMetadataDialog"] = false;
                return ret;
            }
        }

        // returns the document DocumentID, or 0 if there were problems
        [WAWebMethod]
        public int OpenEntry(int documentId, string repoName, bool overwrite)
        {
            // Opens the entry into the session's OpenEntries cache and returns the ID of what ends
            // up cached, or 0 when the cache returns null. With overwrite true the cached copy is
            // replaced through OpenOption.Overwrite. SaveEntry and SaveChangesAsNewDocument call
            // this with true to renew a cached entry before retrying, and RefreshEntry calls it
            // after CloseEntry.
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            try
            {
                int entryId = 0;
                var openoption = overwrite ? WebAccess.Common.Util.OpenOption.Overwrite : WebAccess.Common.Util.OpenOption.Default;
                // ShortcutOption.Semantic is passed here, yet the IsShortcut test below still
                // handles a shortcut coming back, so both cases end with the target cached.
                LFSO91Lib.ILFEntry en = WASession.OpenEntries.OpenEntry(repoName, documentId, openoption, WebAccess.Common.Util.ShortcutOption.Semantic);
                if (en != null)
                {
                    // Repository, database and user settings are looked up only when an entry was
                    // found, because only the recent-entries record needs them.
                    WebAccess.Common.ConnectionManager connectionManager = WebAccess.Common.ConnectionManager.GetConnectionManager(context.Session);
                    WebAccess.Common.Repository repo = connectionManager.GetRepositoryByNameEx(repoName);
                    LFSO91Lib.LFDatabase db = repo.DB;
                    WebAccess.Common.UserSettings.UserSettings userSettings = connectionManager.GetUserSettings(db);
                    if (en.IsShortcut)
                    {
                        // A shortcut is swapped for the entry it references. The shortcut's cache
                        // slot is closed and the target is opened with the same option, so later
                        // calls by ID find the target. The reopen's return value is not kept
                        // because en already holds the target.
                        en = (en as LFSO91Lib.ILFShortcut).EntryReferenced as LFSO91Lib.ILFEntry;
                        WASession.OpenEntries.Close(repoName, documentId);
                        WASession.OpenEntries.OpenEntry(repoName, en.ID, openoption, WebAccess.Common.Util.ShortcutOption.Semantic);
                    }

                    // The returned ID is the target's: a caller that passes shortcut 15 pointing
                    // at document 42 receives 42.
                    entryId = en.ID;
                    // The recent-entries key is the repository name followed directly by the full
                    // path, with no separator added between them. The last argument marks folders.
                    WebAccess.Common.EntryHelper.RecordRecentEntry(repo, userSettings, repoName + en.FullPath, en.EntryType == LFSO91Lib.Entry_Type.FT_FOLDER);
                }

                return entryId;
            }
            catch (System.Exception e)
            {
                // Every exception leaves in the standardized form from ErrorHandler.Standardize,
                // the same pattern most methods in this class follow.
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        // returns the display name of one of the entries
        [WAWebMethod]
        public string OpenEntries(string[] uids, bool overwrite)
        {
            // Opens each uid in order into the cache and records each found entry as recent. The
            // return value is a display label for the client, not a status.
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            string name = string.Empty;
            try
            {
                for (int i = 0; i < uids.Length; i++)
                {
                    string uidnow = uids[i];
                    // A uid is "id:repo": "42:MAIN" gives docid 42 and repo "MAIN". Only the first
                    // two colon-separated parts are read. A non-numeric ID makes int.Parse throw,
                    // which ends the loop with the earlier uids already opened.
                    string[] parts = uidnow.Split(':');
                    int docid = int.Parse(parts[0]);
                    string repo = parts[1];
                    LFSO91Lib.ILFEntry en = null;
                    en = WASession.OpenEntries.OpenEntry(repo, docid, overwrite ? WebAccess.Common.Util.OpenOption.Overwrite : WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                    if (en != null)
                    {
                        // name is overwritten for each found entry. With one uid it is that
                        // entry's name, and it stays empty when the cache returns null.
                        name = en.Name;

                        WebAccess.Common.ConnectionManager connectionManager = WebAccess.Common.ConnectionManager.GetConnectionManager(context.Session);
                        WebAccess.Common.Repository repository = connectionManager.GetRepositoryByNameEx(repo);
                        LFSO91Lib.LFDatabase db = repository.DB;
                        WebAccess.Common.UserSettings.UserSettings userSettings = connectionManager.GetUserSettings(db);
                        WebAccess.Common.EntryHelper.RecordRecentEntry(repository, userSettings, repo + en.FullPath, en.EntryType == LFSO91Lib.Entry_Type.FT_FOLDER);
                    }
                }

                // With more than one uid the label is the METADATA resource text followed by the
                // count, so three uids give "<text> (3)". With one uid it is the entry name, and
                // an empty array gives the empty string.
                return uids.Length > 1 ? string.Format("{1} ({0})", uids.Length, WebAccess.Resources.StringTable.GetString("METADATA")) : name; // InBasket... or returning the document name.
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        // returns the array of document ids which could not be locked.
        [WAWebMethod]
        public System.Array LockEntries(int[] documentIds, string repoName)
        {
            // Locks all requested entries or none. Each entry, or its shortcut target, is locked
            // pessimistically. If any one is already locked elsewhere, every lock taken in this
            // call is released and the blocked IDs are returned. An empty result means every entry
            // that wasn't already locked is now locked by this session.
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            // The HashSets keep each blocked ID and each locked entry only once, even when the
            // same ID is passed twice.
            System.Collections.Generic.HashSet<int> idsNotLocked = new System.Collections.Generic.HashSet<int>();
            System.Collections.Generic.HashSet<LFSO91Lib.ILFEntry> entriesThatAreLocked = new System.Collections.Generic.HashSet<LFSO91Lib.ILFEntry>();
            // Entries are fetched before the try, so a failure here propagates without
            // Standardize; at that point nothing is locked yet.
            System.Collections.Generic.List<LFSO91Lib.ILFEntry> entries = WebAccess.Common.EntryHelper.GetEntries<LFSO91Lib.ILFEntry>(WASession, repoName, documentIds, WebAccess.Common.Util.OpenOption.Default);
            try
            {
                foreach (LFSO91Lib.ILFEntry entry in entries)
                {
                    // treat shortcuts as hard, objected, linked element shortcut
                    try
                    {
                        LFSO91Lib.ILFEntry en = entry;
                        // A shortcut is never locked itself. Its referenced entry is opened into
                        // the cache and locked instead, while the ID reported on failure stays the
                        // shortcut's own ID from entry.
                        if (en.IsShortcut)
                        {
                            LFSO91Lib.ILFEntry enref = (en as LFSO91Lib.ILFShortcut).EntryReferenced as LFSO91Lib.ILFEntry; // this is the object that is shortcut-ed
                            en = WASession.OpenEntries.OpenEntry(repoName, enref.ID, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                        }

                        // An entry that already reports IsLocked is skipped without being added to
                        // either set, so it is neither locked nor reported as blocked.
                        if (en != null && !en.IsLocked)
                        {
                            en.LockObject(LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_PESSIMISTIC);
                            // Recorded right after a successful lock so both rollback paths below
                            // release exactly the locks this call took.
                            entriesThatAreLocked.Add(en);
                        }
                    }
                    catch (System.Runtime.InteropServices.COMException coex)
                    {
                        // Only LF_E_ALREADYLOCKED is treated as a per-entry outcome. Any other COM
                        // error is rethrown to the outer catch, which releases the locks taken so
                        // far. Non-COM exceptions skip this catch and go there directly.
                        WebAccess.Common.LfErrorEnum error = (WebAccess.Common.LfErrorEnum)WebAccess.Common.Util.ErrorHandler.ConvertToLfError(coex.ErrorCode);
                        if (error == WebAccess.Common.LfErrorEnum.LF_E_ALREADYLOCKED)
                            idsNotLocked.Add(entry.ID);
                        else
                            throw;
                    }
                }

                // if some were not locked, return the array of id's that are not locked, and unlock everything.
                if (idsNotLocked.Count > 0)
                {
                    // unlock each entry
                    foreach (LFSO91Lib.ILFEntry en in entriesThatAreLocked)
                    {
                        // Release is best effort: an error from UnlockObject is swallowed, so one
                        // failure can't keep the remaining entries locked.
                        try
                        {
                            en.UnlockObject();
                        }
                        catch { }
                    }
                }

                // HashSet enumeration order is not defined, so the returned IDs need not follow
                // the request order.
                int[] idsNotLockedArray = new int[idsNotLocked.Count];
                idsNotLocked.CopyTo(idsNotLockedArray);
                return idsNotLockedArray;
            }
            catch (System.Exception e)
            {
                // unlock each entry
                foreach (LFSO91Lib.ILFEntry en in entriesThatAreLocked)
                {
                    // The same best-effort release as above runs before the original error is
                    // rethrown in standardized form.
                    try
                    {
                        en.UnlockObject();
                    }
                    catch { }
                }
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Unlock a document
        /// </summary>
        /// <param name="documentId"></param>
        /// <param name="repoName"></param>
        /// <returns>Whether the doc was locked in the first place</returns>
        [WAWebMethod]
        public bool UnlockEntry(int documentId, string repoName)
        {
            // Drops this session's pending changes for the entry, then releases its lock. Returns
            // true only when the entry held a lock of any type and was unlocked here.
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            try
            {
                LFSO91Lib.ILFEntry en = null;
                try
                {
                    en = WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);

                    System.Collections.Generic.IDictionary<string, object> changes = WASession.OpenEntries.GetChanges(repoName, documentId);
                    // Keys are copied into a list and removed afterwards, so the dictionary is not
                    // modified while its Keys collection is being enumerated.
                    System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>();
                    foreach (string key in changes.Keys)
                    {
                        keys.Add(key);
                    }
                    foreach (string key in keys)
                    {
                        changes.Remove(key);
                    }
                }
                catch (System.Exception) { }

                // Any LockType other than unlocked leads to UnlockObject. There is no PLockData
                // test here as there is in UnlockEntries.
                if (en.LockType != LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_UNLOCKED)
                {
                    en.UnlockObject();
                    return true;
                }
                return false;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Unlock a list of documents
        /// </summary>
        /// <param name="uids"></param>
        /// <returns>Whether they were all locked in the first place</returns>
        [WAWebMethod]
        public bool UnlockEntries(string[] uids)
        {
            // Handles each "id:repo" uid: clears the session's pending changes for it, then
            // unlocks it unless it is a document whose PLockData reports a lock. The result starts
            // true and turns false once any entry is found unlocked. An empty array returns true,
            // and one already-unlocked entry among five returns false.
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            try
            {
                bool wasLocked = true;
                for (int i = 0; i < uids.Length; i++)
                {
                    string uidnow = uids[i];
                    // Same uid format as OpenEntries: "42:MAIN" gives 42 and "MAIN".
                    string[] parts = uidnow.Split(':');
                    int docid = int.Parse(parts[0]);
                    string repo = parts[1];

                    LFSO91Lib.ILFEntry en = null;
                    en = WASession.OpenEntries.OpenEntry(repo, docid, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);

                    // reset all changes - clear unchecked watermark selections for entries that plan to continue to be checked out
                    System.Collections.Generic.IDictionary<string, object> changes = WASession.OpenEntries.GetChanges(repo, docid);
                    // Copy-then-remove avoids changing the dictionary while its keys are
                    // enumerated.
                    System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>();
                    foreach (string key in changes.Keys)
                    {
                        keys.Add(key);
                    }
                    foreach (string key in keys)
                    {
                        changes.Remove(key);
                    }

                    if (en.LockType != LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_UNLOCKED)
                    {
                        // Non-documents are always unlocked. A document is unlocked only when its
                        // PLockData does not report IsLocked, so a document whose PLockData is
                        // locked keeps its lock and still counts as locked in the result.
                        if (en.EntryType != LFSO91Lib.Entry_Type.FT_DOCUMENT || !((en as LFSO91Lib.ILFDocument).PLockData as LFSO91Lib.ILFPLockData).IsLocked)
                            en.UnlockObject();
                    }
                    else
                    {
                        // An already unlocked entry does not stop the loop; the remaining uids are
                        // still cleared and unlocked.
                        wasLocked = false;
                    }
                }

                return wasLocked;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// For each ID the session's pending changes are cleared first and the cached entry is
        /// refreshed second. The result is true unless an exception is thrown; an exception midway
        /// leaves the earlier IDs already refreshed.
        /// </summary>
        [WAWebMethod]
        public bool RefreshEntries(int[] documentIds, string repoName)
        {
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            try
            {
                for (int i = 0; i < documentIds.Length; i++)
                {
                    WASession.OpenEntries.ClearChanges(repoName, documentIds[i]);
                    WASession.OpenEntries.Refresh(repoName, documentIds[i]);
                }

                return true;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        // returns true if the document no longer needs to be saved
        [WAWebMethod]
        public bool CloseEntry(int documentId, string repoName)
        {
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            try
            {
                // Active pages are cleared for the whole session, not only for this document,
                // before the entry is closed.
                WASession.ClearActivePages();
                // Returns the cache's own Close result for this repository and ID.
                return WASession.OpenEntries.Close(repoName, documentId);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        // closes without closing associated windows
        [WAWebMethod]
        public void CloseEntries(string[] uids, bool save, string currentUID, int curPageNum, WebAccess.Common.MetadataChanges changes, GeneralChange[] generalchanges, WebAccess.Common.Util.AnnotationChanges[] annchanges)
        {
            // Optionally saves the document or document set currently shown, with the client's
            // pending edits. It then closes every uid in the cache and drops its cached view
            // images. Saving comes first so the entries are still cached while their changes are
            // written.
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            try
            {
                if (save)
                {
                    // currentUID is either "42:MAIN" for one document or a bracketed list such as
                    // "[7,9]:MAIN" for several documents opened together.
                    string[] parts = currentUID.Split(':');
                    string docIds = parts[0];
                    string repo = parts[1];
                    if (docIds.StartsWith("["))
                    {
                        // Strips the brackets and splits on commas, then rewrites each ID as a
                        // uid. "[7,9]:MAIN" becomes "7:MAIN" and "9:MAIN", and firstId 7 is the
                        // document that receives general changes.
                        string[] curids = docIds.Substring(1, docIds.Length - 2).Split(',');
                        int firstId = 0;
                        for (int i = 0; i < curids.Length; i++)
                        {
                            // firstId takes the first parsed ID that is not 0.
                            if (firstId == 0)
                                firstId = int.Parse(curids[i]);
                            curids[i] = curids[i] + ":" + repo;
                        }
                        // close is false because the loop below closes the entries itself, so
                        // SaveEntries only unlocks them.
                        SaveEntries(curids, repo, firstId, curPageNum, changes, generalchanges, annchanges, false);
                    }
                    else
                    {
                        int curid = int.Parse(docIds);
                        // A single document goes through SaveEntry, which also saves annotation
                        // changes when curPageNum is positive and the array is not empty.
                        SaveEntry(curid, repo, curPageNum, changes, generalchanges, annchanges);
                    }
                }

                // Active pages are cleared once for the session before the closing loop.
                WASession.ClearActivePages();

                for (int i = 0; i < uids.Length; i++)
                {
                    string uidnow = uids[i];
                    string[] parts = uidnow.Split(':');
                    int docid = int.Parse(parts[0]);
                    string repo = parts[1];

                    // The cached docview image is cleared by document ID alone, without the
                    // repository name.
                    WASession.OpenEntries.Close(repo, docid);
                    WASession.CachedDocviewImage.ClearCacheByDocumentID(docid);
                }
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }


        /// <summary>
        /// Used by RenewToken and InitializePage to choose between current and historical pages.
        /// </summary>
        private static LFSO91Lib.LFDocumentPages GetPages(LFSO91Lib.LFDocument doc, int version)
        {
            // Version 0 and below mean the current pages. Positive numbers select the version of
            // that number from the version history.
            if (version > 0)
                return doc.VersionControlInfo.VersionHistory.get_VersionByNumber(version).Pages;

            // get_PagesEx(0) supplies the current pages for version 0 or any negative version
            // number.
            return doc.get_PagesEx(0);
        }

        [WAWebMethod]
        public bool SaveEntry(int documentId, string repoName, int curPageNum, WebAccess.Common.MetadataChanges changes, GeneralChange[] generalchanges, WebAccess.Common.Util.AnnotationChanges[] annchanges)
        {
            // Applies the viewer's pending edits to one document in a fixed order: annotation
            // changes on the shown page, then template and metadata changes, then general changes
            // such as rotation. It ends by unlocking the entry and reopening it with Overwrite so
            // the cache reflects what was saved. Returns true whenever no exception occurs.
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            try
            {
                LFSO91Lib.ILFEntry en = null;
                try
                {
                    en = WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                }
                catch (System.Exception)
                {
                    // WA caches a doc + metadata based on a symbolic link in the specified folder, then if you move or save-as another document with the same
                    // name into the same folder as cached doc, and then try to edit some metadata, WA can't save properly because it tries to use the previous doc.
                    // this fix purges the cache, renews the cached version, then tries again
                    OpenEntry(documentId, repoName, true);
                    // This second attempt is not guarded, so if the entry still can't be opened
                    // the outer catch reports the error.
                    en = WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                }

                if (en != null && en.EntryType == LFSO91Lib.Entry_Type.FT_SHORTCUT) // should not happen after calling OpenEntry
                {
                    // Every later step uses the shortcut's target, opened into the cache under its
                    // own ID.
                    en = WASession.OpenEntries.OpenEntry(repoName, ((en as LFSO91Lib.ILFShortcut).EntryReferenced as LFSO91Lib.ILFEntry).ID, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                }

                // changes to the document pages (redactions and such)
                if (curPageNum > 0 && annchanges != null && annchanges.Length > 0)
                {
                    // Annotation edits run only when a page is shown (curPageNum above 0) and the
                    // array holds at least one item. Each group carries its own repository and
                    // document ID as sent by the client.
                    foreach (WebAccess.Common.Util.AnnotationChanges achanges in annchanges)
                    {
                        int pageId = achanges.pageid;
                        string repository = achanges.repository;
                        // docid arrives as a string and is parsed; a non-numeric value throws and
                        // stops the save before anything is written.
                        int docId = int.Parse(achanges.docid);
                        foreach (WebAccess.Common.Util.AnnotationChangeInfo change in achanges.changes)
                        {
                            // Child change IDs join the page ID and the annotation ID with an
                            // underscore: page 12 and change ID "5" give "12_5".
                            string idFinal = pageId.ToString() + "_" + change.ID;
                            // Each change is passed to RegisterChildChange with the session's
                            // OpenEntries. The SaveAnnotationChanges call after the loop then
                            // receives the shown page and the entry.
                            WebAccess.Common.Util.AnnotationUtil.RegisterChildChange(WASession.OpenEntries, repository, docId, idFinal, change.Property, change.Value);
                        }
                    }
                    // save changes
                    WebAccess.Common.Util.AnnotationUtil.SaveAnnotationChanges(repoName, documentId, curPageNum, WASession, en);
                }

                // changes to the documents - template assignment and metadata changes
                if (changes != null)
                {
                    // MetadataWrapper takes an array of template holders. A one-item list is built
                    // around the entry, so the same wrapper type serves this single save and the
                    // multi-document save in SaveEntries.
                    System.Collections.Generic.List<LFSO91Lib.ILFHasTemplate>
                        lstTemplateHolders = new System.Collections.Generic.List<LFSO91Lib.ILFHasTemplate>(1);
                    lstTemplateHolders.Add(en as LFSO91Lib.ILFHasTemplate);
                    WebAccess.Common.MetadataWrapper wrapper = new WebAccess.Common.MetadataWrapper(lstTemplateHolders.ToArray());
                    // A SessionCountObj built from the current HTTP session is passed to
                    // UpdateMetadata along with the changes.
                    wrapper.UpdateMetadata(changes, new WebAccess.Common.SessionCountObj(context.Session));
                }

                if (generalchanges != null)
                {
                    // General changes address documentId and curPageNum as sent, not en.ID, so
                    // they do not follow a shortcut target resolved above.
                    PerformGeneralChanges(repoName, documentId, curPageNum, generalchanges);
                }

                // refresh the doc in the cache
                if (en.LockType != LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_UNLOCKED)
                    en.UnlockObject();
                // The lock is released first, then the entry is reopened with Overwrite to replace
                // its cached copy.
                WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Overwrite, WebAccess.Common.Util.ShortcutOption.Semantic);
                return true;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public bool SaveChangesAsNewDocument(int documentId, string repoName, int curPageNum, WebAccess.Common.MetadataChanges changes, GeneralChange[] generalchanges, WebAccess.Common.Util.AnnotationChanges[] annchanges, int newDocumentId)
        {
            // Leaves the original document as it was and applies the viewer's edits to a second,
            // already created document (newDocumentId). Annotation changes are copied to the new
            // document, and metadata and general changes are applied to it alone. Both documents
            // are then unlocked and reopened with Overwrite. Returns true whenever no exception
            // occurs.
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            try
            {
                LFSO91Lib.ILFEntry oldEntry = null;
                try
                {
                    oldEntry = WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                }
                catch (System.Exception)
                {
                    // WA caches a doc + metadata based on a symbolic link in the specified folder, then if you move or save-as another document with the same
                    // name into the same folder as cached doc, and then try to edit some metadata, WA can't save properly because it tries to use the previous doc.
                    // this fix purges the cache, renews the cached version, then tries again
                    OpenEntry(documentId, repoName, true);
                    // Unguarded retry, as in SaveEntry: a second failure goes to the outer catch.
                    oldEntry = WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                }

                LFSO91Lib.ILFEntry newEntry = null;
                try
                {
                    // The new document is opened with the same purge-and-retry handling as the old
                    // one.
                    newEntry = WASession.OpenEntries.OpenEntry(repoName, newDocumentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                }
                catch (System.Exception)
                {
                    // WA caches a doc + metadata based on a symbolic link in the specified folder, then if you move or save-as another document with the same
                    // name into the same folder as cached doc, and then try to edit some metadata, WA can't save properly because it tries to use the previous doc.
                    // this fix purges the cache, renews the cached version, then tries again
                    OpenEntry(newDocumentId, repoName, true);
                    newEntry = WASession.OpenEntries.OpenEntry(repoName, newDocumentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                }

                // Only the old entry is resolved through a shortcut; the new entry is used as
                // opened.
                if (oldEntry != null && oldEntry.EntryType == LFSO91Lib.Entry_Type.FT_SHORTCUT) // should not happen after calling OpenEntry
                {
                    oldEntry = WASession.OpenEntries.OpenEntry(repoName, ((oldEntry as LFSO91Lib.ILFShortcut).EntryReferenced as LFSO91Lib.ILFEntry).ID, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                }

                // changes to the document pages (redactions and such)
                if (curPageNum > 0 && annchanges != null)
                {
                    // Unlike SaveEntry, an empty but non-null array still reaches the save call
                    // below.
                    foreach (WebAccess.Common.Util.AnnotationChanges achanges in annchanges)
                    {
                        int pageId = achanges.pageid;
                        string repository = achanges.repository;
                        int docId = int.Parse(achanges.docid);
                        foreach (WebAccess.Common.Util.AnnotationChangeInfo change in achanges.changes)
                        {
                            string idFinal = pageId.ToString() + "_" + change.ID;
                            WebAccess.Common.Util.AnnotationUtil.RegisterChildChange(WASession.OpenEntries, repository, docId, idFinal, change.Property, change.Value);
                        }
                    }
                    // save changes
                    WebAccess.Common.Util.AnnotationUtil.SaveAnnotationChangesToNewDoc(repoName, documentId, newDocumentId, curPageNum, WASession);
                }

                // changes to the documents - template assignment and metadata changes
                if (changes != null)
                {
                    System.Collections.Generic.List<LFSO91Lib.ILFHasTemplate>
                        lstTemplateHolders = new System.Collections.Generic.List<LFSO91Lib.ILFHasTemplate>(1);
                    // Metadata goes to the new document's template holder, not the original's.
                    lstTemplateHolders.Add(newEntry as LFSO91Lib.ILFHasTemplate);
                    WebAccess.Common.MetadataWrapper wrapper = new WebAccess.Common.MetadataWrapper(lstTemplateHolders.ToArray());
                    wrapper.UpdateMetadata(changes, new WebAccess.Common.SessionCountObj(context.Session));
                }

                if (generalchanges != null)
                {
                    // Rotation and other general changes address newDocumentId at the shown page
                    // number.
                    PerformGeneralChanges(repoName, newDocumentId, curPageNum, generalchanges);
                }

                // refresh the docs in the cache
                if (oldEntry.LockType != LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_UNLOCKED)
                    oldEntry.UnlockObject();
                if (newEntry.LockType != LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_UNLOCKED)
                    newEntry.UnlockObject();
                // Both cached copies are replaced after unlocking, so later reads of either ID see
                // the saved state.
                WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Overwrite, WebAccess.Common.Util.ShortcutOption.Semantic);
                WASession.OpenEntries.OpenEntry(repoName, newDocumentId, WebAccess.Common.Util.OpenOption.Overwrite, WebAccess.Common.Util.ShortcutOption.Semantic);
                return true;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public bool SaveEntries(string[] uids, string repoName, int curDocumentId, int curPageNum, WebAccess.Common.MetadataChanges changes, GeneralChange[] generalchanges, WebAccess.Common.Util.AnnotationChanges[] annchanges, bool close)
        {
            // Saves metadata for several documents at once. Each uid is opened and collected, the
            // metadata changes are applied to all of them through one MetadataWrapper, and general
            // changes go only to curDocumentId at curPageNum. Each document is then closed (close
            // true) or unlocked (close false).
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            try
            {
                // Each template holder is stored with its own repository name, so the closing loop
                // closes it in that repository even though repoName is passed separately.
                System.Collections.Generic.Dictionary<LFSO91Lib.ILFHasTemplate, string> templateHolders = new System.Collections.Generic.Dictionary<LFSO91Lib.ILFHasTemplate, string>();
                for (int i = 0; i < uids.Length; i++)
                {
                    string uidnow = uids[i];
                    string[] parts = uidnow.Split(':');
                    int docid = int.Parse(parts[0]);
                    string repo = parts[1];
                    LFSO91Lib.ILFEntry en = WASession.OpenEntries.OpenEntry(repo, docid, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                    // Keys are the entries cast to ILFHasTemplate, the interface that
                    // MetadataWrapper and the closing loop both work with.
                    templateHolders.Add(en as LFSO91Lib.ILFHasTemplate, repo);
                }

                if (changes != null)
                {
                    // All collected entries are updated together by one wrapper call.
                    WebAccess.Common.MetadataWrapper wrapper = new WebAccess.Common.MetadataWrapper(templateHolders.Keys.ToArray());
                    wrapper.UpdateMetadata(changes, new WebAccess.Common.SessionCountObj(context.Session));
                }

                if (generalchanges != null)
                {
                    PerformGeneralChanges(repoName, curDocumentId, curPageNum, generalchanges);
                }

                foreach (System.Collections.Generic.KeyValuePair<LFSO91Lib.ILFHasTemplate, string> lftasset in templateHolders)
                {
                    LFSO91Lib.ILFHasTemplate en = lftasset.Key;
                    // close true removes each entry from the session cache. close false keeps it
                    // cached and only releases a lock if one is held; CloseEntries relies on this
                    // before doing its own closing.
                    if (close)
                    {
                        WASession.OpenEntries.Close(lftasset.Value, en.ID);
                    }
                    else
                    {
                        if (en.LockType != LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_UNLOCKED)
                            en.UnlockObject();
                    }
                }

                return true;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public bool SaveAndCloseEntry(int documentId, string repoName, int curPageNum, WebAccess.Common.MetadataChanges changes, GeneralChange[] generalchanges, WebAccess.Common.Util.AnnotationChanges[] annchanges)
        {
            // Variant of SaveEntry that ends by closing the entry in the cache instead of
            // refreshing it, and returns the cache's Close result. It does no shortcut resolution
            // or purge-and-retry, and opens the entry only when metadata changes are present.
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            try
            {
                // changes to the document pages (redactions and such)
                if (curPageNum > 0 && annchanges != null)
                {
                    // Per-page child changes are registered as in SaveEntry; an empty array is
                    // allowed here.
                    foreach (WebAccess.Common.Util.AnnotationChanges achanges in annchanges)
                    {
                        int pageId = achanges.pageid;
                        string repository = achanges.repository;
                        int docId = int.Parse(achanges.docid);
                        foreach (WebAccess.Common.Util.AnnotationChangeInfo change in achanges.changes)
                        {
                            string idFinal = pageId.ToString() + "_" + change.ID;
                            WebAccess.Common.Util.AnnotationUtil.RegisterChildChange(WASession.OpenEntries, repository, docId, idFinal, change.Property, change.Value);
                        }
                    }
                    // save changes
                    WebAccess.Common.Util.AnnotationUtil.SaveAnnotationChanges(repoName, documentId, curPageNum, WASession, null);
                }

                // changes to the documents - template assignment and metadata changes
                if (changes != null)
                {
                    System.Collections.Generic.List<LFSO91Lib.ILFHasTemplate>
                        lstTemplateHolders = new System.Collections.Generic.List<LFSO91Lib.ILFHasTemplate>(1);
                    // The entry is fetched from the cache only for metadata, since the annotation
                    // save above receives null rather than an entry.
                    LFSO91Lib.ILFEntry en = WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                    lstTemplateHolders.Add(en as LFSO91Lib.ILFHasTemplate);
                    WebAccess.Common.MetadataWrapper wrapper = new WebAccess.Common.MetadataWrapper(lstTemplateHolders.ToArray());
                    wrapper.UpdateMetadata(changes, new WebAccess.Common.SessionCountObj(context.Session));
                }

                if (generalchanges != null)
                {
                    PerformGeneralChanges(repoName, documentId, curPageNum, generalchanges);
                }

                // Close runs only after every change has been applied. An exception in any earlier
                // step skips it and leaves the entry cached.
                return WASession.OpenEntries.Close(repoName, documentId);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Checks which of the files to import conflict with existing documents in the folder
        /// </summary>
        /// <param name="files"></param>
        /// <param name="repoName"></param>
        /// <param name="folderId"></param>
        /// <returns></returns>
        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object>[] DocumentsExist(System.Collections.Generic.Dictionary<string, object>[] files, string repoName, int folderId)
        {
            // For each file the client wants to import, works out the name the document would get
            // in the target folder and sets "exists" on the file's dictionary. It also sets
            // "versioned" and "origDocID" when a usable document of that name is found. The
            // dictionaries are changed in place and the same array is returned, so a null array
            // comes back as null.
            try
            {
                WebAccess.Common.ConnectionManager connectionManager = WebAccess.Common.Util.WebAccessSession.GetSessionObject().ConnectionManager;
                LFSO91Lib.LFDatabase db = connectionManager.GetRepositoryByName(repoName);
                LFSO91Lib.LFFolder folder = db.GetEntryByID(folderId) as LFSO91Lib.LFFolder;
                WebAccess.Common.UserSettings.UserSettings uls = connectionManager.GetUserSettings(db);
                // Extensions are kept unless the RetainFileExtensions setting reads as no, false
                // or zero.
                bool retainExts = !WebAccess.Common.StringUtil.IsNoFalseOrZero(uls["[OPTIONS]RetainFileExtensions"]);
                string conversionList = uls["[OPTIONS]ImportConversionList"];
                if (conversionList == null)
                {
                    // Default comma-separated list of file types converted on import, used when
                    // the user setting is absent.
                    conversionList = "tif,tiff,bmp,pcx,jpg,jpeg,txt,gif,png";
                }

                if (files != null)
                {
                    foreach (System.Collections.Generic.Dictionary<string, object> file in files)
                    {
                        string fileName = "";
                        // fileext includes the leading dot, which the later Substring(1) calls
                        // remove: ".pdf" gives "pdf". An empty fileext makes Substring(1) throw.
                        string fileExt = file["fileext"].ToString();
                        // Dragged files carry their name in the request; uploaded files are found
                        // by their token.
                        if ((file["isDrag"]).ToString() == "true")
                        {
                            fileName = file["filename"].ToString();
                            // Contains tests the raw list string, not its individual items, so any
                            // extension that occurs anywhere in that text counts as convertible. A
                            // dragged file of a type not in the list gets its extension appended:
                            // "report" with ".pdf" becomes "report.pdf".
                            if (!conversionList.Contains(fileExt.Substring(1)))
                            {
                                fileName += fileExt;
                            }
                        }
                        else
                        {
                            // Waits half a second before asking UploadManager for the uploaded
                            // file's name. Any failure of that lookup is reported with the
                            // IMPORT_FAILED_TO_FIND_FILE_TIMEOUT message.
                            System.Threading.Thread.Sleep(500);
                            try
                            {
                                fileName = WebAccess.Common.UploadManager.Instance.getFileName(file["token"].ToString());
                            }
                            catch (System.Exception)
                            {
                                throw new System.Exception(WebAccess.Resources.StringTable.GetString("IMPORT_FAILED_TO_FIND_FILE_TIMEOUT"));
                            }
                        }

                        string fileType = file["filetype"] as string;
                        // A Briefcase import is always marked as not existing, in the else branch
                        // below.
                        if (!string.Equals(fileType, "Briefcase"))
                        {
                            // Decides the name the document will carry. With extensions kept, an
                            // Electronic file keeps the client's extension. Otherwise a file whose
                            // extension is in the conversion list loses it ("scan.tif" becomes
                            // "scan"), and any other name is used as is.
                            if (retainExts && string.Equals("Electronic", fileType))
                            {
                                // electronic documents need to have their extension validated
                                string ext = (file["fileext"] as string).Trim(".".ToCharArray());
                                // The client's extension is trimmed of dots and put on the name:
                                // "memo.tmp" with ".docx" gives "memo.docx".
                                fileName = System.IO.Path.ChangeExtension(fileName, ext);
                            }
                            else if (conversionList.Contains(fileExt.Substring(1)))
                            {
                                // any other documents need to have their extensions dropped
                                fileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                            }

                            try
                            {
                                LFSO91Lib.ILFDocument en = null;
                                try
                                {
                                    // A lookup failure is swallowed and leaves en null, which ends
                                    // with the file reported as not existing. origDocID is written
                                    // whenever a document is found, even if that document is then
                                    // judged unusable.
                                    en = db.GetEntryByNameAndParent(fileName, folder) as LFSO91Lib.ILFDocument;
                                    file["origDocID"] = en.ID;
                                }
                                catch (System.Exception)
                                {
                                }
                                if (en != null) // we found a conflicting document, now to see if we're (potentially) unable to use it
                                {
                                    // The name counts as existing only when the found document is
                                    // not checked out, or is checked out by the current user. A
                                    // document checked out by someone else falls through to exists
                                    // = false.
                                    if (!(en.PLockData as LFSO91Lib.ILFPLockData).IsLocked ||
                                        (en.PLockData as LFSO91Lib.ILFPLockData).IsOwnedByMe) // can't use checked out objects for any reason
                                    {
                                        file["exists"] = true;
                                        // versioned tells the client whether the existing document
                                        // is under version control.
                                        file["versioned"] = (en.VersionControlInfo as LFSO91Lib.ILFVersionControlInfo).IsVersionControlled;
                                        // continue skips the exists = false assignment below.
                                        continue;
                                    }
                                }

                                // if we get here, we should assume that the code didn't find a conflicting document
                                file["exists"] = false;
                            }
                            catch (System.Runtime.InteropServices.COMException coex)
                            {
                                // LF_E_NOENTRY also means the name is free. Any other COM error is
                                // rethrown and ends the whole call.
                                WebAccess.Common.LfErrorEnum lfError = (WebAccess.Common.LfErrorEnum)WebAccess.Common.Util.ErrorHandler.ConvertToLfError(coex.ErrorCode);
                                if (lfError == WebAccess.Common.LfErrorEnum.LF_E_NOENTRY)
                                {
                                    file["exists"] = false;
                                }
                                else
                                { throw; }
                            }
                        }
                        else
                        {
                            // if we're importing a briefcase, the code will never care that the object already exists, because it will always succeed
                            file["exists"] = false;
                        }
                    }
                }

                return files;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public int GetIDByPath(string path, string repoName)
        {
            // Resolves a repository path to an entry ID. Returns -1 when the path doesn't resolve
            // or on any error other than a lost connection, a missing database or a missing login.
            // Those three are rethrown in standardized form so the client can react to the session
            // state.
            int id = -1;
            try
            {
                WebAccess.Common.ConnectionManager connectionManager = WebAccess.Common.ConnectionManager.GetConnectionManager(context.Session);
                LFSO91Lib.LFDatabase db = connectionManager.GetRepositoryByName(repoName);
                LFSO91Lib.ILFEntry en = db.GetEntryByPath(path) as LFSO91Lib.ILFEntry;
                // no check for existence this method will raise exceptions
                if (en != null)
                {
                    id = en.ID;
                }
            }
            catch (System.Runtime.InteropServices.COMException coex)
            {
                // The COM error code is first mapped to an LfErrorEnum value; every other value
                // reaches default and leaves id at -1.
                int hresult = WebAccess.Common.Util.ErrorHandler.ConvertToLfError(coex.ErrorCode);
                switch (hresult)
                {
                    case (int)WebAccess.Common.LfErrorEnum.LF_E_CONNNOTTHERE:
                        throw WebAccess.Common.Util.ErrorHandler.Standardize(coex);
                    case (int)WebAccess.Common.LfErrorEnum.LF_E_NODATABASE:
                        throw WebAccess.Common.Util.ErrorHandler.Standardize(coex);
                    case (int)WebAccess.Common.LfErrorEnum.LF_E_NOTLOGGEDIN:
                        throw WebAccess.Common.Util.ErrorHandler.Standardize(coex);
                    default:
                        break;
                }
            }
            catch (System.Exception)
            {
                // Non-COM failures, such as a failed cast or a null database, also give -1.
                id = -1;
            }
            return id;
        }

        /// <summary>
        /// Applies the client's general page changes to one document. Only the property "rotation"
        /// is acted on: its value is parsed as an integer and passed to RotatePages for the single
        /// page curPageNum, which sets that rotation outright. Other property names are ignored.
        /// RotatePages reports its own failure by returning false, and that result is not checked
        /// here.
        /// </summary>
        private void PerformGeneralChanges(string repoName, int documentId, int curPageNum, GeneralChange[] generalchanges)
        {
            try
            {
                // Changes are applied in array order, so with two rotation entries the later value
                // is the one left on the page.
                foreach (GeneralChange generalchange in generalchanges)
                {
                    if (generalchange.Property == "rotation")
                    {
                        RotatePages(repoName, documentId, new int[] { curPageNum }, int.Parse(generalchange.Value));
                    }
                }
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }


        #region Document Info

        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> RenameEntry(int entryId, string repoName, string newname)
        {
            // Renames an entry after validation and token replacement. On a name conflict it
            // returns success false with the folder's suggestion and leaves the entry unchanged.
            // Otherwise it moves the entry to the new name in its own folder, pushes an undo
            // record, refreshes the cached entry and returns the stored name with success true.
            string invalidNameMsg = WebAccess.Resources.StringTable.GetString("SPECIFIED_NAME_CONTAINS_INVALID_CHARACTERS");

            System.Collections.Generic.Dictionary<string, object> ret = new System.Collections.Generic.Dictionary<string, object>();
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            try
            {
                // A null or empty name gets its own message. A name that is only whitespace, or
                // that contains a backslash, gets the invalid-characters message instead.
                if (string.IsNullOrEmpty(newname))
                    throw new System.IO.InvalidDataException(WebAccess.Resources.StringTable.GetString("ENTRY_NAME_CANNOT_BE_EMPTY"));

                if (string.IsNullOrEmpty(newname.Trim()) || newname.Contains(@"\"))
                    throw new System.IO.InvalidDataException(invalidNameMsg);

                WebAccess.Common.ConnectionManager connectionManager = WebAccess.Common.ConnectionManager.GetConnectionManager(context.Session);
                LFSO91Lib.LFDatabase db = connectionManager.GetRepositoryByName(repoName);
                // This method passes ShortcutOption.Default where most others in this class pass
                // Semantic.
                LFSO91Lib.LFEntry en = WASession.OpenEntries.OpenEntry(repoName, entryId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Default) as LFSO91Lib.LFEntry;
                string oldname = en.Name;
                LFSO91Lib.LFFolder parent_folder = en.ParentFolder;

                // replace tokens in name
                WebAccess.Common.TokenReplacer tokenReplacer = new WebAccess.Common.TokenReplacer(db);
                // Tokens in the requested name are replaced through the repository's TokenReplacer
                // before any comparison.
                newname = tokenReplacer.ReplaceTokens(newname);

                // Only trailing spaces are trimmed; leading spaces stay part of the name.
                string suggestedname = newname.TrimEnd(' ');

                #region [WA] using three digit year results error "The field is too long. (Exception from HRESULT: 0x80040E25)"
                try
                {
                    // The conflict check is skipped when the new name differs from the current one
                    // only by case or trailing spaces, so renaming "Report" to "report" goes
                    // straight to the move.
                    if (string.Compare(en.Name, suggestedname, true) != 0)
                    {
                        // GetNameSuggestion receives newname, which may still end in spaces, and
                        // the comparison on the next line is against that same untrimmed value.
                        suggestedname = parent_folder.GetNameSuggestion(newname);
                        if (suggestedname != newname)//Run into a name conflict; caller must ask user what to do next
                        {
                            // The result carries the folder's suggestion, an empty newName and
                            // success false.
                            ret.Add("suggestion", suggestedname);
                            ret.Add("newName", string.Empty);
                            ret.Add("success", false);

                            return ret;
                        }
                    }
                }
                catch (System.Exception)
                {
                    // Any failure in the conflict check disposes the parent folder and is reported
                    // as the invalid-characters message, whatever its cause.
                    parent_folder.Dispose();
                    throw new System.IO.InvalidDataException(invalidNameMsg);
                }
                #endregion

                // A record series name may start with a code. The text before the first space
                // becomes the series code, so "RS01 Contracts" gives code "RS01", and a name with
                // no space clears the code to empty. MoveEx still receives the full suggested
                // name, code included.
                if (en.EntryType == LFSO91Lib.Entry_Type.FT_SERIES)
                {
                    string seriescode = "";

                    //Parse the name of any possible series code
                    int i = suggestedname.IndexOf(" ");
                    if (i < 0)//No space separated code prefix
                        seriescode = "";
                    else
                    {
                        seriescode = suggestedname.Substring(0, i);
                        newname = suggestedname.Substring(i + 1);
                    }
                    en.MoveEx(en.ParentFolder, suggestedname, 4); // 4 = LFS_MAP_NAME
                    // Update saves the rename before the series properties change, so the code is
                    // written in a second update.
                    en.Update();

                    //Set the series code property
                    LFSO91Lib.LFRecordSeriesProperties rsProps = (en as LFSO91Lib.LFFolder).RecordSeriesProperties;
                    rsProps.Code = seriescode;
                    rsProps.Update();
                }
                else
                {
                    en.MoveEx(en.ParentFolder, suggestedname, 4); // 4 = LFS_MAP_NAME
                    en.Update();
                }

                WebAccess.Common.UndoEntry[] undoEntries = new WebAccess.Common.UndoEntry[1];
                // The undo record pairs the entry ID with the name it had before, under
                // UndoCommand.RenameEntry.
                undoEntries[0] = new WebAccess.Common.UndoEntry(en.ID, oldname);
                WASession.UndoManager.PushUndoEvent(repoName, new WebAccess.Common.UndoContents(WebAccess.Common.UndoCommand.RenameEntry, undoEntries, WebAccess.Common.UndoItemType.Entry));

                // UpdateCount runs only after the move and the undo push succeeded, so a conflict
                // or failure above never reaches it.
                tokenReplacer.UpdateCount();

                // The cached entry is closed and reopened so the returned newName is the name as
                // stored, not the requested text.
                WASession.OpenEntries.Close(repoName, entryId);
                en = WASession.OpenEntries.OpenEntry(repoName, entryId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Default) as LFSO91Lib.LFEntry;
                ret.Add("newName", en.Name);
                ret.Add("success", true);

                // Active pages are cleared for the session after a successful rename.
                WASession.ClearActivePages();

                // blank out the checksum of the container (to avoid CheckForListingUpdates from returning false)
                WASession.RemoveGenericEntryListing(repoName, entryId);

                return ret;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public System.Collections.IDictionary GetEntryInfo(int entryId, string repoName)
        {
            try
            {
                // Returns a summary of one entry for the client: an id of the form "id:REPO" with
                // the repository name in upper case, display name, flags, path, parent ID, and an
                // entry type string with type-specific extras. Entry ID -1 is answered without any
                // repository query as the recycle bin, with path "/" and flags 0.
                System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                WebAccess.Common.ConnectionManager connectionManager = WebAccess.Common.ConnectionManager.GetConnectionManager(context.Session);
                // The listing is read through a clone of the database object returned by
                // GetRepositoryByName.
                LFSO91Lib.LFDatabase db = WebAccess.Common.UtilClass.CloneDatabase(connectionManager.GetRepositoryByName(repoName));

                if (entryId == -1)
                {
                    // Entry -1 in "main" gives "-1:MAIN".
                    dict["id"] = entryId.ToString() + ":" + repoName.ToUpper();
                    dict["name"] = WebAccess.Resources.StringTable.GetString("RECYCLE_BIN");
                    dict["flags"] = 0;
                    dict["path"] = "/";
                    return dict;
                }
                // set specific columns of interest
                LFSO91Lib.LFSingleListingParams parms = new LFSO91Lib.LFSingleListingParams();
                // Only the columns added here are fetched. Row 1 of the single-entry listing holds
                // the values read below.
                parms.AddStandardColumn(LFSO91Lib.Column_Type.COL_FLAGS);
                parms.AddStandardColumn(LFSO91Lib.Column_Type.COL_PATH);
                parms.AddStandardColumn(LFSO91Lib.Column_Type.COL_DISPLAY_NAME);
                parms.AddStandardColumn(LFSO91Lib.Column_Type.COL_PARENT_ID);
                parms.AddStandardColumn(LFSO91Lib.Column_Type.COL_TYPE);
                parms.AddStandardColumn(LFSO91Lib.Column_Type.COL_FILE_TYPE);
                parms.AddStandardColumn(LFSO91Lib.Column_Type.COL_LINK_ID);
                parms.AddStandardColumn(LFSO91Lib.Column_Type.COL_LINK_TYPE);

                LFSO91Lib.LFSingleEntryListing se = WASession.RetrieveGenericEntryListing(db, entryId, parms);

                //currently assuming <DISPLAY_NAME>DOCUMENTNAME</DISPLAY_NAME>DOCUMENTID:REPOPNAMEUPPERCASE
                dict["id"] = entryId.ToString() + ":" + repoName.ToUpper();
                dict["name"] = se.get_DatumByColTypeAsString(1, LFSO91Lib.Column_Type.COL_DISPLAY_NAME);
                dict["flags"] = (int)se.get_DatumByColType(1, LFSO91Lib.Column_Type.COL_FLAGS);
                dict["path"] = se.get_DatumByColTypeAsString(1, LFSO91Lib.Column_Type.COL_PATH);
                // The root folder, ID 1, reports parent 0; any other entry reports its
                // COL_PARENT_ID value as an LfIdEnum.
                dict["parentId"] = entryId == 1 ? 0 : ((WebAccess.Common.LfIdEnum)se.get_DatumByColType(1, LFSO91Lib.Column_Type.COL_PARENT_ID));

                LFSO91Lib.Entry_Type entryType = (LFSO91Lib.Entry_Type)se.get_DatumByColType(1, LFSO91Lib.Column_Type.COL_TYPE);
                // Documents add their file type as extension, shortcuts add the linked ID and link
                // type, and folders and series add only the type string. Any other entry type
                // leaves entryType out of the dictionary.
                switch (entryType)
                {
                    case LFSO91Lib.Entry_Type.FT_DOCUMENT:
                        dict["entryType"] = "DOCUMENT";
                        dict["extension"] = se.get_DatumByColTypeAsString(1, LFSO91Lib.Column_Type.COL_FILE_TYPE);
                        break;
                    case LFSO91Lib.Entry_Type.FT_FOLDER:
                        dict["entryType"] = "FOLDER";
                        break;
                    case LFSO91Lib.Entry_Type.FT_SERIES:
                        dict["entryType"] = "SERIES";
                        break;
                    case LFSO91Lib.Entry_Type.FT_SHORTCUT:
                        dict["entryType"] = "SHORTCUT";
                        dict["linkToID"] = (WebAccess.Common.LfIdEnum)se.get_DatumByColType(1, LFSO91Lib.Column_Type.COL_LINK_ID);
                        dict["linkToType"] = (int)se.get_DatumByColType(1, LFSO91Lib.Column_Type.COL_LINK_TYPE);
                        break;
                    default:
                        break;
                }

                return dict;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public bool InvalidateListingCache(int entryId, string repoName)
        {
            try
            {
                // Drops the session's cached single-entry listing for this ID and returns what
                // RemoveGenericEntryListing reports.
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                return WASession.RemoveGenericEntryListing(repoName, entryId);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        // Document here can mean document or series
        [WAWebMethod]
        public System.Collections.IDictionary GetDocumentInfo(int documentId, string repoName)
        {
            try
            {
                // Builds the viewer's document summary from a single-entry listing (checkout
                // owner, lock info, flags, display name, version control, link info) plus page
                // statistics from the cached entry, and shapes it through MakeDocInfoDict.
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                WebAccess.Common.Repository repo = WASession.ConnectionManager.GetRepositoryByNameEx(repoName);
                LFSO91Lib.LFDatabase db = repo.DB;
                LFSO91Lib.LFConnection conn = repo.Conn;

                // set specific columns of interest
                LFSO91Lib.LFSingleListingParams parms = new LFSO91Lib.LFSingleListingParams();
                parms.AddStandardColumn(LFSO91Lib.Column_Type.COL_CHECKED_OUT_TO);
                parms.AddStandardColumn(LFSO91Lib.Column_Type.COL_LOCK_INFO);
                parms.AddStandardColumn(LFSO91Lib.Column_Type.COL_PAGE_COUNT);
                parms.AddStandardColumn(LFSO91Lib.Column_Type.COL_FLAGS);
                parms.AddStandardColumn(LFSO91Lib.Column_Type.COL_DISPLAY_NAME);
                parms.AddStandardColumn(LFSO91Lib.Column_Type.COL_IS_VC);
                parms.AddStandardColumn(LFSO91Lib.Column_Type.COL_LINK_ENABLED);

                LFSO91Lib.LFSingleEntryListing se = WASession.RetrieveGenericEntryListing(db, documentId, parms);

                int pageCount = 0;
                int imageCount = 0;
                // For a series or other non-document entry the cast gives null and both counts
                // stay 0, which MakeDocInfoDict turns into HowOpen "Meta".
                LFSO91Lib.ILFDocument document = WASession.OpenEntries.GetEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.ILFDocument;
                LFSO91Lib.LFDocumentPageStats pageStats = document != null ? document.PageStats : null;

                if (pageStats != null)
                {
                    pageCount = pageStats.PageCount;
                    imageCount = pageStats.ImageCount;
                }

                // versioningCheckedOutByMe is true when the checked-out-to value matches this
                // connection's SID, compared without regard to case.
                bool myCheckOut = string.Equals((string)se.get_DatumByColTypeAsString(1, LFSO91Lib.Column_Type.COL_CHECKED_OUT_TO), conn.SID, System.StringComparison.InvariantCultureIgnoreCase);
                return MakeDocInfoDict(documentId, (string)(se.get_DatumByColTypeAsString(1, LFSO91Lib.Column_Type.COL_DISPLAY_NAME)),
                    repoName, (string)(se.get_DatumByColTypeAsString(1, LFSO91Lib.Column_Type.COL_CHECKED_OUT_TO)), (string)(se.get_DatumByColTypeAsString(1, LFSO91Lib.Column_Type.COL_LOCK_INFO)), pageCount, imageCount,
                    (WebAccess.Common.StringUtil.IsYesTrueOrOne((string)se.get_DatumByColTypeAsString(1, LFSO91Lib.Column_Type.COL_IS_VC))), // isVersioned
                    myCheckOut,  // versioningCheckedOutByMe
                    se.get_DatumByColTypeAsString(1, LFSO91Lib.Column_Type.COL_FLAGS), se.get_DatumByColTypeAsString(1, LFSO91Lib.Column_Type.COL_LINK_ENABLED));
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public System.Collections.IDictionary GetVersionInfo(int verNum, int documentId, string repoName)
        {
            try
            {
                // Describes one historical version of a document. Checkout and lock fields are
                // empty, isVersioned is always true and versioningCheckedOutByMe always false.
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDocument document = WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.LFDocument;
                // verNum selects the version. The name and flags passed below still come from the
                // current document, while the page counts come from this version.
                LFSO91Lib.LFDocumentVersion version = document.VersionControlInfo.VersionHistory.get_VersionByNumber(verNum);

                int pageCount = 0;
                int imageCount = 0;
                LFSO91Lib.LFDocumentPageStats pageStats = version.PageStats;
                if (pageStats != null)
                {
                    pageCount = pageStats.PageCount;
                    imageCount = pageStats.ImageCount;
                }

                return MakeDocInfoDict(documentId, document.Name,
                    repoName, string.Empty, string.Empty, pageCount, imageCount,
                    true, false, document.Flags, "");
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Shapes the dictionary shared by GetDocumentInfo and GetVersionInfo. HowOpen tells the
        /// client how to show the document: 3 pages with 2 images give "Image", 3 pages with 0
        /// images give "Text", and 0 pages give "Meta" whatever the image count.
        /// </summary>
        private System.Collections.IDictionary MakeDocInfoDict(int documentId, string docName, string repoName, string pLockOwner, string lockOwner, int pageCount, int imageCount, object isVersioned, object myCheckOut, object flags, object linkGroup)
        {
            System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
            // The id has the same "id:REPO" shape as in GetEntryInfo: 42 in "main" gives
            // "42:MAIN".
            dict["id"] = documentId.ToString() + ":" + repoName.ToUpper();
            dict["checkout"] = pLockOwner;
            dict["numpages"] = pageCount;
            dict["name"] = docName;
            dict["lock"] = lockOwner;
            dict["flags"] = flags;
            dict["isVersioned"] = isVersioned;
            dict["versioningCheckedOutByMe"] = myCheckOut;
            dict["HowOpen"] = pageCount > 0 ? (imageCount > 0 ? "Image" : "Text") : "Meta";
            // A null link group becomes an empty string; any other value is converted with
            // ToString.
            dict["linkGroup"] = linkGroup == null ? "" : linkGroup.ToString();
            return dict;
        }
        #endregion

        #region Security

        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> GetSecurity(string repoName, int[] entryIds, int[] volumeIds)
        {
            try
            {
                // Returns two maps keyed by ID as a string. entryRights pairs each entryIds[i]
                // with the i-th calculated EntrySecurityObject, and volumeRights pairs each
                // volumeIds[i] with the i-th VolumeSecurityObject. The pairing relies on each
                // calculation array matching its input in order and length.
                System.Collections.Generic.Dictionary<string, object> ret = new System.Collections.Generic.Dictionary<string, object>();
                WebAccess.Common.Security.EntrySecurityObject[] sec = WebAccess.Common.Security.SecurityUtil.CalculateSecurity2(entryIds, repoName);
                System.Collections.Generic.Dictionary<string, WebAccess.Common.Security.EntrySecurityObject> entryRights = new System.Collections.Generic.Dictionary<string, WebAccess.Common.Security.EntrySecurityObject>();
                for (int i = 0; i < entryIds.Length; i++)
                {
                    // Dictionary.Add throws ArgumentException for an ID repeated in the input,
                    // which fails the whole call.
                    entryRights.Add(entryIds[i].ToString(), sec[i]);
                }

                WebAccess.Common.Security.VolumeSecurityObject[] volsec = WebAccess.Common.Security.SecurityUtil.CalculateVolumeSecurity(volumeIds, repoName);
                System.Collections.Generic.Dictionary<string, WebAccess.Common.Security.VolumeSecurityObject> volumeRights = new System.Collections.Generic.Dictionary<string, WebAccess.Common.Security.VolumeSecurityObject>();
                for (int i = 0; i < volumeIds.Length; i++)
                {
                    volumeRights.Add(volumeIds[i].ToString(), volsec[i]);
                }

                ret.Add("entryRights", entryRights);
                ret.Add("volumeRights", volumeRights);
                return ret;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> RequestSecurity(string repoName, int[] entryIds, int[] volumeIds)
        {
            try
            {
                // Uses the GetSessionObject overload that takes the HTTP session explicitly and
                // forwards the request to the session's SecurityManager.
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject(context.Session);
                return WASession.SecurityManager.RequestSecurity(repoName, entryIds, volumeIds);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public WebAccess.Common.Security.SecurityParams CalculateSecurityOnPages(string repoName, WebAccess.Common.PageClipboardEntry[] pageEntries)
        {
            try
            {
                // Passes straight through to SecurityUtil.CalculateSecurityOnPages, with errors
                // standardized.
                return WebAccess.Common.Security.SecurityUtil.CalculateSecurityOnPages(repoName, pageEntries);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        #endregion

        [WAWebMethod]
        public string GetIconPath(string repoName, int entryId)
        {
            try
            {
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                WebAccess.Common.ConnectionManager connectionManager = WASession.ConnectionManager;
                // The icon path is computed on a clone of the repository database, and the server
                // utility object is passed along.
                LFSO91Lib.LFDatabase db = WebAccess.Common.UtilClass.CloneDatabase(connectionManager.GetRepositoryByName(repoName));
                return WebAccess.Common.EntryHelper.GetIconPathFromEntry(entryId, db, context.Server);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// The parameter is named pageId, but the callers in this class pass a document ID; the
        /// pages come from the session's GetPages for that repository and ID.
        /// </summary>
        protected LFSO91Lib.LFDocumentPages getPages(string repoName, int pageId)
        {
            try
            {
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDocumentPages pages = WASession.GetPages(repoName, pageId);
                return pages;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        // Rotate pages
        public bool RotatePages(string repoName, int documentId, int[] pageNums, int rotationAmount)
        {
            // Sets every listed page to the given rotation outright, while ApplyRotation adds to
            // the current rotation. When the rotation fails it logs the error, releases the
            // document lock and returns false rather than throwing. Only errors outside that inner
            // block are rethrown.
            try
            {
                WebAccess.Common.Logger.LogMessage(WebAccess.Common.Logger.LogLevel.Information, "RotatePages WebMethod Called");

                bool ret = false;

                LFSO91Lib.LFDocumentPages pages = null;
                LFSO91Lib.LFDocument doc = null;
                string uID = this.makeUID(repoName, documentId);

                var isLocked = false;
                var isCheckedOut = false;

                try
                {
                    var session = WebAccess.Common.Util.WebAccessSession.GetSessionObject();

                    // The document comes from the session cache. For a non-document entry the cast
                    // gives null and the next line throws, which the inner catch turns into false.
                    doc = session.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.LFDocument;
                    pages = doc.Pages;

                    // isLocked and isCheckedOut record the state before this call so the later
                    // steps know what to put back.
                    isLocked = doc.IsLocked;
                    if (isLocked)
                        isCheckedOut = doc.LockType == LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_CHECKED_OUT;

                    // A pessimistic lock is requested when the document is unlocked or only
                    // checked out. If some other lock type already holds it, the pages are changed
                    // under that existing lock.
                    if (!isLocked || isCheckedOut)
                        doc.LockObject(LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_PESSIMISTIC);

                    foreach (int pageNum in pageNums)
                    {
                        // Each page number indexes pages directly. A number out of range throws
                        // and ends the loop; earlier pages have been changed but pages.Update has
                        // not run.
                        LFSO91Lib.LFPage page = pages[pageNum];
                        LFSO91Lib.ILFImage curImage = page.Image;
                        // rotationAmount is cast straight to Rotation_Amount with no check.
                        curImage.Rotation = (LFSO91Lib.Rotation_Amount)rotationAmount;
                        curImage.Update();
                        page.Update();
                    }

                    // Pages are saved before the document, after each image and page was updated
                    // inside the loop.
                    pages.Update();
                    doc.Update();

                    try
                    {
                        // Releasing the pages object is best effort.
                        pages.UnlockObject();
                    }
                    catch (Exception)
                    {
                    }

                    // For a checked-out document, a checked-out lock is placed on the pages again
                    // after the edit.
                    if (isCheckedOut)
                    { pages.LockObject(LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_CHECKED_OUT); }

                    WebAccess.Common.Logger.LogMessage(WebAccess.Common.Logger.LogLevel.Information, "RotatePages: Rotated all pages");

                    // Active pages are cleared for the session after a successful rotation.
                    session.ClearActivePages();
                    ret = true;
                }
                catch (System.Exception e)
                {
                    ret = false;
                    // On failure the document is unlocked whenever it reports a lock, including
                    // one it held before this call.
                    if (doc != null && doc.IsLocked)
                    {
                        try
                        {
                            doc.UnlockObject();
                        }
                        catch (Exception) { }
                    }

                    WebAccess.Common.Logger.LogMessage(WebAccess.Common.Logger.LogLevel.Information, "RotatePages: Rotate failed");
                    WebAccess.Common.Logger.LogException(e);
                }

                return ret;
            }
            catch (System.Exception ex)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public bool ApplyRotation(string repoName, int documentId, int[] pageNums, int rotationAmount)
        {
            try
            {
                // Adds rotationAmount to each listed page's current rotation, modulo 360, and then
                // restores the document's previous lock state. Unlike RotatePages, a failure is
                // logged and rethrown in standardized form after the document is unlocked.
                WebAccess.Common.Logger.LogMessage(WebAccess.Common.Logger.LogLevel.Information, "RotatePages WebMethod Called");

                bool ret = false;

                LFSO91Lib.ILFDocument doc = null;
                LFSO91Lib.LFDocumentPages pages = null;

                var isLocked = false;
                var isCheckedOut = false;

                try
                {
                    var session = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                    doc = session.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.ILFDocument;

                    isLocked = doc.IsLocked;
                    if (isLocked)
                        isCheckedOut = doc.LockType == LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_CHECKED_OUT;

                    if (!isLocked || isCheckedOut)
                        doc.LockObject(LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_PESSIMISTIC);

                    // Pages come from the session's page cache and get their own pessimistic lock,
                    // released after the update.
                    pages = this.getPages(repoName, doc.ID);
                    pages.LockObject(LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_PESSIMISTIC);
                    foreach (int pageNum in pageNums)
                    {
                        LFSO91Lib.LFPage page = pages[pageNum];
                        LFSO91Lib.ILFImage curImage = page.Image;
                        // Rotations add modulo 360: current 270 plus 180 gives 450 % 360 = 90. C#
                        // keeps the sign of the remainder, so 0 plus -90 gives -90.
                        curImage.Rotation = (LFSO91Lib.Rotation_Amount)(((int)curImage.Rotation + rotationAmount) % 360);
                        curImage.Update();
                        page.Update();
                    }
                    pages.Update();
                    doc.Update();
                    pages.UnlockObject();

                    // Restores the earlier state. A checked-out document is unlocked and checked
                    // out again, a document that was unlocked is unlocked, and one held by another
                    // lock type keeps that lock.
                    if (isCheckedOut)
                    {
                        doc.UnlockObject();
                        doc.LockObject(LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_CHECKED_OUT);
                    }
                    else if (!isLocked)
                    {
                        doc.UnlockObject();
                    }

                    WebAccess.Common.Logger.LogMessage(WebAccess.Common.Logger.LogLevel.Information, "RotatePages: Rotated all pages");

                    // Active pages are cleared for the session once the rotation is saved.
                    session.ClearActivePages();
                    ret = true;
                }
                catch (System.Exception e)
                {
                    ret = false;
                    // The unlock on failure runs for any lock the document reports, including one
                    // held before this call.
                    if (doc != null && doc.IsLocked)
                    {
                        try
                        {
                            doc.UnlockObject();
                        }
                        catch (Exception) { }
                    }

                    WebAccess.Common.Logger.LogMessage(WebAccess.Common.Logger.LogLevel.Information, "RotatePages: Rotate failed");
                    WebAccess.Common.Logger.LogException(e);
                    throw e;
                }

                return ret;
            }
            catch (System.Exception ex)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public bool DeletePages(string repoName, int documentId, int[] pageNums, int auditReasonID, string auditComment)
        {
            // Deletes the listed pages of one document, first reporting an audit event with a
            // reason when one is given. Returns true on success. Any error is rethrown in
            // standardized form, and the finally block releases the lock only if this call took
            // it.
            WebAccess.Common.Logger.LogMessage(WebAccess.Common.Logger.LogLevel.Information, "DeletePages WebMethod Called");

            bool ret = false;

            LFSO91Lib.LFDocumentPages pages = null;
            LFSO91Lib.LFDocument doc = null;
            string uID = this.makeUID(repoName, documentId);

            var isLocked = false;
            var isCheckedOut = false;

            try
            {
                // Pages come from the session cache by document ID, and the document is reached
                // through the pages object.
                pages = this.getPages(repoName, documentId);
                doc = ((LFSO91Lib.ILFDocumentPages)pages).Document as LFSO91Lib.LFDocument;

                isLocked = doc.IsLocked;
                if (isLocked)
                    isCheckedOut = doc.LockType == LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_CHECKED_OUT;

                // Same rule as the rotation methods: lock pessimistically when the document is
                // unlocked or only checked out.
                if (!isLocked || isCheckedOut)
                    doc.LockObject(LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_PESSIMISTIC);

                // The audit event is written before the delete, only for a positive reason ID;
                // RangeTokenizer.ConvertListToRange turns the page list into the range string.
                if (auditReasonID > 0)
                {
                    string s = WebAccess.Common.Util.RangeTokenizer.ConvertListToRange(new System.Collections.Generic.List<int>(pageNums));
                    WebAccess.Common.Repository repo = WebAccess.Common.Util.WebAccessSession.GetSessionObject().ConnectionManager.GetRepositoryByNameEx(repoName);
                    ReportAuditDeletePageRangeEvent(repo, doc, auditReasonID, auditComment, s);
                }

                // Marks left from an earlier operation are cleared, so only the listed page
                // numbers are deleted.
                pages.UnmarkAllPages();
                foreach (int pageNum in pageNums)
                {
                    pages.MarkPageByIndex(pageNum);
                }
                pages.DeleteMarkedPages();

                pages.Update();
                doc.Update();

                // The document is always unlocked after the delete, then checked out again if it
                // was checked out before.
                doc.UnlockObject();
                if (isCheckedOut)
                { doc.LockObject(LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_CHECKED_OUT); }

                WebAccess.Common.Logger.LogMessage(WebAccess.Common.Logger.LogLevel.Information, "DeletePages: Deleted Pages");
                // ret is set only here, so the finally block sees false after any exception above.
                ret = true;
                return ret;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
            finally
            {
                // Runs only on failure, and only when this call took the lock (the document was
                // unlocked or checked out) and the document still reports a lock.
                if (!ret && doc != null && doc.IsLocked && (!isLocked || isCheckedOut))
                {
                    try
                    {
                        doc.UnlockObject();
                    }
                    catch (Exception) { }
                }
            }
        }

        // Move pages within document
        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> MovePagesWithinDocument(string repoName, int documentId, int[] pageNums, int moveLocation, bool isCopy)
        {
            try
            {
                WebAccess.Common.Logger.LogMessage(WebAccess.Common.Logger.LogLevel.Information, "MovePages WebMethod Called");

                // Moves or copies pages to a new position inside the same document. For most
                // failures it reports success and a user-facing message instead of throwing. Only
                // LF_E_ALREADYLOCKED, or an error outside the inner block, is rethrown in
                // standardized form.
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                System.Collections.Generic.Dictionary<string, object> ret = new System.Collections.Generic.Dictionary<string, object>();
                bool success = false;
                string errMsg = "";

                LFSO91Lib.ILFDocument doc = null;
                LFSO91Lib.LFDocumentPages destDocPages = null;

                var isCheckedOut = false;

                try
                {
                    doc = WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.ILFDocument;
                    // The checkout state is recorded first so the finally block can restore it
                    // after the pages are changed.
                    isCheckedOut = doc.IsLocked && doc.LockType == LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_CHECKED_OUT;
                    destDocPages = this.getPages(repoName, doc.ID);
                    // The target position is capped at one past the last page: with 5 pages,
                    // moveLocation 9 becomes 6, while smaller values are used as given.
                    int count = destDocPages.Count + 1;

                    int intMoveLocation = System.Math.Min(count, moveLocation);

                    // Earlier marks are cleared so exactly the listed pages are moved or copied.
                    destDocPages.UnmarkAllPages();
                    foreach (int pageNum in pageNums)
                    {
                        destDocPages.MarkPageByIndex(pageNum);
                    }


                    if (isCopy)
                    {
                        destDocPages.CopyMarkedPages(intMoveLocation, destDocPages);
                    }
                    else
                    {
                        // this throws "The page selected is invalid. (Exception from HRESULT: 0x8004244E" for scanned pdf's but not for scanned images.
                        destDocPages.MoveMarkedPages(intMoveLocation, destDocPages);
                    }
                    destDocPages.Update();
                    doc.Update();

                    WebAccess.Common.Logger.LogMessage(WebAccess.Common.Logger.LogLevel.Information, "MovePages: Moved Pages");
                    success = true;
                }
                catch (System.Runtime.InteropServices.COMException coe)
                {
                    WebAccess.Common.LfErrorEnum lfError = (WebAccess.Common.LfErrorEnum)WebAccess.Common.Util.ErrorHandler.ConvertToLfError(coe.ErrorCode);
                    // A lock held elsewhere is rethrown to the outer catch, which standardizes it.
                    if (lfError == WebAccess.Common.LfErrorEnum.LF_E_ALREADYLOCKED)
                        throw;

                    int hresult = WebAccess.Common.Util.ErrorHandler.ConvertToLfError(coe.ErrorCode);
                    // Connection and login errors give success false with a message asking the
                    // user to log in and try again. Any other COM error gives success false with
                    // an empty message.
                    switch (hresult)
                    {
                        case (int)WebAccess.Common.LfErrorEnum.LF_E_NOCONNECTION:
                        case (int)WebAccess.Common.LfErrorEnum.LF_E_CONNNOTTHERE:
                        case (int)WebAccess.Common.LfErrorEnum.LF_E_NODATABASE:
                        case (int)WebAccess.Common.LfErrorEnum.LF_E_NOTLOGGEDIN:
                            // change error message
                            success = false;
                            errMsg = WebAccess.Resources.StringTable.GetString("ACTION_FAILED_DUE_TO_SESSION_DISCONNECT_TRY_YOUR_OPERATION_AGAIN_AFTER_LOGIN");
                            break;
                        default:
                            break;
                    }
                }
                catch (System.Exception e)
                {
                    // Non-COM failures are only logged; the client sees success false and an empty
                    // message.
                    WebAccess.Common.Logger.LogMessage(WebAccess.Common.Logger.LogLevel.Information, "Move Pages Failed");
                    WebAccess.Common.Logger.LogException(e);
                }
                finally
                {
                    // Runs on success and failure alike. Any lock on the document is released,
                    // then a checkout is placed again if the document was checked out; each step
                    // swallows its own errors.
                    if (doc != null)
                    {
                        if (doc.IsLocked)
                        {
                            try { doc.UnlockObject(); }
                            catch { }
                        }

                        if (isCheckedOut)
                        {
                            try { doc.LockObject(LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_CHECKED_OUT); }
                            catch { }
                        }
                    }
                }

                ret.Add("success", success);
                ret.Add("errMsg", errMsg);
                return ret;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public DocumentService.PageInfo RenewToken(string repoName, int documentId, int pagenum, int version)
        {
            try
            {
                // Renews only the two LIGS tokens for a page, the passbook and the image page
                // info, without recomputing layout or image data. Version 0 or below means the
                // current pages.
                DocumentService.PageInfo retInfo = new PageInfo();

                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();

                var doc = (LFSO91Lib.LFDocument)WASession.OpenEntries.GetEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);

                LFSO91Lib.LFDocumentPages pages = GetPages(doc, version);

                LFSO91Lib.LFPage curPage = pages[pagenum];
                LFSO91Lib.ILFImage curImage = curPage.Image;

                // A document with no pages is refused with the THIS_DOCUMENT_CONTAINS_NO_PAGES
                // message.
                if (pages.Count == 0)
                {
                    throw new System.Exception(WebAccess.Resources.StringTable.GetString("THIS_DOCUMENT_CONTAINS_NO_PAGES"));
                }
                // A page number above the page count is refused with
                // COULD_NOT_LOCATE_PAGE_X_FORMATTER filled in with that number.
                if (pages.Count < pagenum)
                {
                    throw new System.Exception(System.String.Format(WebAccess.Resources.StringTable.GetString("COULD_NOT_LOCATE_PAGE_X_FORMATTER"), pagenum));
                }

                string ii = GetPassbookInfoString(documentId, doc, WASession);

                string pi = GetImagePageInfoString(documentId, pagenum, version, curPage, curImage);

                retInfo.LIGSPassbook = ii;
                retInfo.LIGSImagePageInfo = pi;

                return retInfo;
            }
            catch (System.Runtime.InteropServices.COMException coex)
            {
                // This specific COM error code reaches the client as the PAGE_IS_BLANK message;
                // other COM errors are standardized as they are.
                if (coex.ErrorCode == -2147418113)
                {
                    throw WebAccess.Common.Util.ErrorHandler.Standardize(new System.Exception(WebAccess.Resources.StringTable.GetString("PAGE_IS_BLANK")));
                }
                else
                {
                    throw WebAccess.Common.Util.ErrorHandler.Standardize(coex);
                }
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        private static string GetImagePageInfoString(int documentId, int pagenum, int version, LFSO91Lib.LFPage page, LFSO91Lib.ILFImage lfimage)
        {
            // Builds and encrypts the per-page token: document, page ID and number, version, image
            // ETag, and an expiry of now plus the configured LIGS timeout.
            WebAccess.Common.IConfiguration config = WebAccess.Common.Configuration.GetConfiguration();
            WebAccess.Common.LIGSIntegrationSettings ligsIntegrationSettings = config.LIGSIntegrationSettings;

            IGSAccessDelegation.ImagePageInfo imagePageInfo = new IGSAccessDelegation.ImagePageInfo();
            imagePageInfo.DocumentID = documentId;
            // Expiry uses local time from DateTime.Now plus LIGSTimeOutMinutes: with 30 minutes, a
            // token made at 10:00 expires at 10:30.
            imagePageInfo.Expiry = System.DateTime.Now.AddMinutes(ligsIntegrationSettings.LIGSTimeOutMinutes);
            // The ETag string is read as hexadecimal, so "1A" gives 26. A non-hex ETag makes
            // long.Parse throw.
            imagePageInfo.Etag = long.Parse(lfimage.ETag, System.Globalization.NumberStyles.HexNumber);
            // PageID is a string on the page and must parse as an integer.
            imagePageInfo.PageID = int.Parse(page.PageID);
            imagePageInfo.PageNumber = pagenum;
            imagePageInfo.VersionNumber = version;
            imagePageInfo.Redactions = null;

            // The cast on null selects the EncryptImagePageInfo overload that takes a string; what
            // a null value means is decided inside that library.
            return IGSAccessDelegation.AccessDelegation.EncryptImagePageInfo(imagePageInfo, (string)null);
        }

        private static string GetPassbookInfoString(int documentId, LFSO91Lib.LFDocument doc, WebAccess.Common.Util.WebAccessSession WASession)
        {
            // Builds and encrypts the per-document passbook: watermarks, whether the user may see
            // through redactions, document ID, repository GUID, and the same expiry rule as the
            // page token.
            WebAccess.Common.IConfiguration config = WebAccess.Common.Configuration.GetConfiguration();
            WebAccess.Common.LIGSIntegrationSettings ligsIntegrationSettings = config.LIGSIntegrationSettings;

            IGSAccessDelegation.PassbookInfo passbook = new IGSAccessDelegation.PassbookInfo();
            LFSO91Lib.LFDatabase db = doc.Database;
            LFSO91Lib.LFConnection conn = db.CurrentConnection;
            // Group watermarks come from the session for this connection: Item1 holds the group
            // watermark strings and Item2 their settings.
            System.Tuple<string[], IGSAccessDelegation.GroupWatermarkSettings> gwms = WASession.GetWXGroupWatermarksAll(conn);
            IGSAccessDelegation.TagWatermark[] twms = GetWatermarks(doc);
            if ((gwms.Item1 == null || gwms.Item1.Length == 0) && ((twms == null || twms.Length == 0)))
            {
                passbook.Watermarks = null;
            }
            else
            {
                passbook.Watermarks.GroupWatermarks = gwms.Item1;
                passbook.Watermarks.GroupWatermarkSettings = gwms.Item2;
                passbook.Watermarks.TagWatermarks = twms;
            }

            // SeeThroughRedactions is the user's effective
            // LFSO_ACCESS_RIGHT_ANNOTATION_SHOW_REDACTION right on this document.
            passbook.SeeThroughRedactions = doc.EffectiveRights.get_HasRight(LFSO91Lib.Access_Right.LFSO_ACCESS_RIGHT_ANNOTATION_SHOW_REDACTION);
            passbook.DocumentID = documentId;
            passbook.Expiry = System.DateTime.Now.AddMinutes(ligsIntegrationSettings.LIGSTimeOutMinutes);
            // The repository GUID string is parsed into a Guid; a malformed string throws
            // FormatException.
            passbook.RepositoryGUID = new Guid(doc.Database.GUID);

            return IGSAccessDelegation.AccessDelegation.EncryptPassbook(passbook, (string)null);
        }

        private static IGSAccessDelegation.TagWatermark[] GetWatermarks(LFSO91Lib.LFDocument doc)
        {
            // Collects the document's tag watermarks as TagWatermark items, plus one demo
            // watermark when the repository has a demo license.
            LFSO91Lib.LFDatabase db = doc.Database;
            System.Collections.Generic.List<IGSAccessDelegation.TagWatermark> ret = new System.Collections.Generic.List<IGSAccessDelegation.TagWatermark>();

            LFSO91Lib.LFTagWatermarkListing watermarks = doc.GetTagWatermarks();
            // Listing rows are one-based, so the loop runs from 1 to RowCount inclusive.
            for (int i = 1; i <= watermarks.RowCount; i++)
            {
                int tagId = (int)watermarks.get_DatumByColType(i, LFSO91Lib.Tag_Column.COL_TAR_ID);
                DocumentProcessor91.WatermarkSpecificationClass spec = new DocumentProcessor91.WatermarkSpecificationClass();
                spec.InitializeFromTag(((LFSO91Lib.ILFDatabase)db).GetTagByID(tagId));
                // The position is a row-major index with three columns per row: YPosition 2 and
                // XPosition 1 give 7.
                int position = spec.YPosition * 3 + spec.XPosition;
                // Tokens in the watermark text are replaced for this document before it is sent.
                string text = WebAccess.Common.SystemTokenReplacer.ReplaceTokensInTagWatermarkByDocument(doc, spec.Text);
                IGSAccessDelegation.TagWatermark twm = new IGSAccessDelegation.TagWatermark(position, spec.Rotation, text, spec.Span);
                ret.Add(twm);
            }

            // The demo watermark comes after all tag watermarks, and its text is used without
            // token replacement.
            if (WebAccess.Common.WatermarkSpecHelper.HasDemoLicense((LFSO91Lib.ILFDatabase)db))
            {
                DocumentProcessor91.WatermarkSpecificationClass demoSpec = WebAccess.Common.WatermarkSpecHelper.CreateDemoWatermark();
                int demoPosition = demoSpec.YPosition * 3 + demoSpec.XPosition;
                IGSAccessDelegation.TagWatermark demoWatermark = new IGSAccessDelegation.TagWatermark(demoPosition, demoSpec.Rotation, demoSpec.Text, demoSpec.Span);
                ret.Add(demoWatermark);
            }

            return ret.ToArray();
        }

        [WAWebMethod]
        public DocumentService.PageInfo InitializePage(int pagenum, int scale, int zoomType, int displayHeight, int displayWidth
            , int version, int documentId, string repoName, string search, long ticks)
        {
            // Display sizes below 200 high or 300 wide are raised to those minimums, so a 0 by 0
            // display is treated as 300 wide and 200 high.
            displayHeight = System.Math.Max(200, displayHeight);
            displayWidth = System.Math.Max(300, displayWidth);

            // this is a hacky fix
            string search2 = search;
            // An empty search becomes null, so the later checks, which compare with null, treat it
            // as no search.
            if (string.IsNullOrEmpty(search))
            {
                search2 = null;
            }

            // Prepares the viewer for one page. It checks the page number, reports the next page's
            // ID and rotation, and computes the zoom and the displayed image size. It then either
            // fills in the LIGS tokens and URL or prepares the session's bitmap cache.
            // ImageChecksumInvalid and UseLIGS start false and stay so unless a later step sets
            // them.
            DocumentService.PageInfo retInfo = new PageInfo();

            retInfo.ImageChecksumInvalid = false;
            retInfo.UseLIGS = false;

            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            try
            {
                var doc = (LFSO91Lib.LFDocument)WASession.OpenEntries.GetEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);

                LFSO91Lib.LFDocumentPages pages = GetPages(doc, version);

                // A document with no pages is refused.
                if (pages.Count == 0)
                {
                    throw new System.Exception(WebAccess.Resources.StringTable.GetString("THIS_DOCUMENT_CONTAINS_NO_PAGES"));
                }
                // A page number above the count is refused, with the number in the message.
                if (pages.Count < pagenum)
                {
                    throw new System.Exception(System.String.Format(WebAccess.Resources.StringTable.GetString("COULD_NOT_LOCATE_PAGE_X_FORMATTER"), pagenum));
                }

                retInfo.OnLockedVolume = false;
                try
                {
                    // Only a volume that is both encrypted and locked marks the page as on a
                    // locked volume; any error reading the volume leaves the flag false.
                    LFSO91Lib.ILFVolume s3device = (pages.Document as LFSO91Lib.ILFDocument).Volume;
                    retInfo.OnLockedVolume = s3device != null && s3device.Encrypted && s3device.IsLocked;
                }
                catch (System.Exception) { }

                LFSO91Lib.LFPage curPage = pages[pagenum];
                LFSO91Lib.ILFImage curImage = curPage.Image;
                // For any page but the last, the next page's ID and rotation are returned; on the
                // last page NextPageID is "-1".
                if (pagenum < pages.Count)
                {
                    LFSO91Lib.LFPage nextPage = pages[pagenum + 1];
                    retInfo.NextPageID = nextPage.PageID;
                    LFSO91Lib.ILFImage nextImage = nextPage.Image;
                    retInfo.NextRotation = (int)(nextImage.Rotation);
                    // When both height and width differ from the current page, NextPageID is also
                    // set to "-1", while NextRotation keeps the next page's value.
                    if (curImage.Height != nextImage.Height && curImage.Width != nextImage.Width)
                    { // hack to work on mac, search is different for different page heights
                        retInfo.NextPageID = "-1";
                    }
                }
                else
                {
                    retInfo.NextPageID = "-1";
                }

                int width;
                int height;
                int xdpi; int ydpi;

                // May decode the image itself when the stored width or height is 0; see
                // GetImageDimensions.
                GetImageDimensions(curImage, out width, out height, out xdpi, out ydpi);

                // calculate image width and height
                double widthRatio = scale;
                double heightRatio = scale;
                double fitRatio = scale;
                // The fit modes compute the scale from the display and image sizes; any other
                // zoomType keeps the client's scale. Ratios are percentages and the final scale is
                // 100 times that, so 31.37% becomes 3137.
                if (zoomType == 1) // fit whole page
                {
                    // see which if constraint by width or constrained by height
                    widthRatio = displayWidth * 100.0 / width;
                    // Compares widthRatio times the image height with the display height; when
                    // larger, 18 pixels come off the display width. With an 800x600 display and a
                    // 2550x3300 image, 80000/2550 = 31.37, times 3300 is above 600, so
                    // 782*100/2550 = 30.67 is used.
                    if (widthRatio * height > displayHeight)
                    {
                        // prevent the scrollbar from appearing outside of the raster viewer
                        widthRatio = (displayWidth - 18) * 100.0 / width;
                    }

                    // The same test for the height-based ratio takes 18 pixels off the display
                    // height when the width product exceeds the display width.
                    heightRatio = displayHeight * 100.0 / height;
                    if (heightRatio * width > displayWidth)
                    {
                        // prevent the scrollbar from appearing outside of the raster viewer
                        heightRatio = (displayHeight - 18) * 100.0 / height;
                    }
                    // Whole-page fit takes the smaller of the two ratios, so the page fits in both
                    // directions.
                    scale = (int)(System.Math.Min(widthRatio * 100, heightRatio * 100));
                }
                else if (zoomType == 2) // fit width
                {
                    // Fit width uses only the width ratio, with the same 18-pixel rule.
                    fitRatio = displayWidth * 100.0 / width;
                    if (fitRatio * height > displayHeight)
                    {
                        // prevent the scrollbar from appearing outside of the raster viewer
                        fitRatio = (displayWidth - 18) * 100.0 / width;
                    }
                    scale = (int)(fitRatio * 100);
                }
                else if (zoomType == 3) // fit height
                {
                    // Fit height uses only the height ratio, with the 18 pixels taken from the
                    // display height.
                    fitRatio = displayHeight * 100.0 / height;
                    if (fitRatio * width > displayWidth)
                    {
                        // prevent the scrollbar from appearing outside of the raster viewer
                        fitRatio = (displayHeight - 18) * 100.0 / height;
                    }
                    scale = (int)(fitRatio * 100);
                }

                // The zoom actually used is sent back, so the client learns the computed scale for
                // the fit modes. The next line divides it by 10000 to get a plain factor: 3137
                // gives 0.3137.
                retInfo.CalculatedZoomLevel = scale;

                // the zoom given to us is 100x too much
                double imageSizeRatio = scale / 10000.0;

                retInfo.PageNum = pagenum;
                retInfo.PageID = curPage.PageID;
                retInfo.Rotation = (int)(curImage.Rotation);
                int xY = width;
                int yX = height;
                // Unequal resolutions are evened out by stretching the lower-resolution axis. A
                // width of 1000 at 100 dpi, with 200 dpi vertically, gives an image width of 2000;
                // the reverse case stretches the height. A zero dpi leaves that axis unstretched
                // and avoids a division by zero.
                if (xdpi < ydpi)
                {
                    if (xdpi != 0)
                        xY = width * ydpi / xdpi;
                }
                else
                {
                    if (ydpi != 0)
                        yX = height * xdpi / ydpi;
                }
                // For 90 and 270 degrees, width and height are swapped so the sizes describe the
                // page as displayed.
                if (retInfo.Rotation % 180 == 0)
                {
                    retInfo.ImageWidth = xY;
                    retInfo.ImageHeight = yX;
                }
                else
                {
                    retInfo.ImageWidth = yX;
                    retInfo.ImageHeight = xY;
                }

                double threshold = WebAccess.Common.Configuration.GetConfiguration().ImageSizeSettings.SizeThreshold;
                double imageSize = 1.0;
                // The estimated size is the displayed width times height, each scaled, times bits
                // per pixel. For 2000 by 2600 at factor 0.3 and 1 bit per pixel: 2000*2600*0.09 =
                // 468000.
                imageSize = retInfo.ImageHeight * retInfo.ImageWidth * imageSizeRatio * imageSizeRatio * curImage.BitsPerPixel;
                DocumentProcessor91.Document_Format format = DocumentProcessor91.Document_Format.FF_TIFFJPEG_G4;
                // When the estimate exceeds the configured SizeThreshold, FF_TIFF_G4 replaces the
                // default FF_TIFFJPEG_G4. The format is used only on the bitmap cache path.
                if (imageSize > threshold)
                {
                    format = DocumentProcessor91.Document_Format.FF_TIFF_G4;
                }

                retInfo.Xdpi = xdpi;
                retInfo.Ydpi = ydpi;
                retInfo.Empty = curImage.IsEmpty;
                // Image delivery is prepared only for a non-empty page that is not on a locked
                // encrypted volume; otherwise the page info goes back with the flags set above.
                if (!retInfo.Empty && !retInfo.OnLockedVolume)
                {
                    // The bitmap cache is keyed by a rounded scale; see CalculateKeyScale.
                    int ksCurrentScale = CalculateKeyScale(scale);

                    WebAccess.Common.IConfiguration config = WebAccess.Common.Configuration.GetConfiguration();
                    var ligsIntegrationSettings = config.LIGSIntegrationSettings;
                    var configRepositories = new System.Collections.Generic.List<WebAccess.Common.IRepositoryConfiguration>(config.GetRepositories());

                    string ii = "";
                    string pi = "";
                    // LIGS is considered only when it is enabled and has both a base URL and a
                    // shared secret; otherwise the bitmap cache path below is taken.
                    if (ligsIntegrationSettings.Enabled
                        && !string.IsNullOrEmpty(ligsIntegrationSettings.BaseURL)
                        && !string.IsNullOrEmpty(ligsIntegrationSettings.SharedSecret))
                    {
                        retInfo.LoadTestModeEnabled = ligsIntegrationSettings.LoadTestEnabled;
                        // In load-test mode the raw values are returned instead of encrypted
                        // tokens: repository GUID, decimal ETag, the redaction right as "1" or
                        // "0", and the encoded watermarks. ii and pi stay empty. Otherwise those
                        // fields are blanked and the two tokens are built.
                        if (retInfo.LoadTestModeEnabled)
                        {
                            retInfo.RepoGuid = new Guid(doc.Database.GUID).ToString();
                            retInfo.ImageETag = long.Parse(curImage.ETag, System.Globalization.NumberStyles.HexNumber).ToString();
                            retInfo.WX_LT_SeeThroughRedactions = doc.EffectiveRights.get_HasRight(LFSO91Lib.Access_Right.LFSO_ACCESS_RIGHT_ANNOTATION_SHOW_REDACTION) ? "1" : "0";
                            retInfo.WX_LT_Watermarks = GetWatermarkQueryString(WASession, doc);
                        }
                        else
                        {
                            retInfo.RepoGuid = "";
                            retInfo.ImageETag = "0";
                            retInfo.WX_LT_SeeThroughRedactions = "";
                            retInfo.WX_LT_Watermarks = "";
                            ii = GetPassbookInfoString(documentId, doc, WASession);
                            pi = GetImagePageInfoString(documentId, pagenum, version, curPage, curImage);
                        }
                        retInfo.ImageChecksumInvalid = false;

                        // on secure connections, force https for the image server url
                        System.UriBuilder ligsbase = new UriBuilder(ligsIntegrationSettings.BaseURL);
                        // On a secure request the LIGS URL is switched to https. Its port is set
                        // to 443 only when the configured scheme was not already https, so an
                        // https URL keeps its own port.
                        if (System.Web.HttpContext.Current.Request.IsSecureConnection)
                        {
                            // force encryption, and ports
                            if (!string.Equals(ligsbase.Scheme, "https", StringComparison.InvariantCultureIgnoreCase))
                            {
                                ligsbase.Port = 443;
                            }
                            ligsbase.Scheme = "https";
                        }

                        retInfo.LIGSBaseURL = ligsbase.ToString();
                        retInfo.LIGSImagePageInfo = pi;
                        retInfo.LIGSPassbook = ii;

                        // The URL length limit defaults to 2000 and can be overridden by an int
                        // stored in the session under MaxURLLimit; a value of any other type there
                        // is ignored.
                        int? maxURLLimit = 2000;
                        if (context != null && context.Session != null && context.Session["MaxURLLimit"] is int)
                        {
                            maxURLLimit = (int)context.Session["MaxURLLimit"];
                        }
                        if (!maxURLLimit.HasValue)
                        {
                            maxURLLimit = 2000;
                        }

                        bool quickWXEnabled = true;
                        // Any repository configuration whose name matches repoName, ignoring case,
                        // with UseWX off disables LIGS for this page.
                        foreach (var setting in configRepositories)
                        {
                            if (string.Equals(setting.RepositoryName, repoName, StringComparison.CurrentCultureIgnoreCase) && !setting.UseWX)
                            {
                                quickWXEnabled = false;
                            }
                        }

                        // The tile URL estimate uses the stored or decoded pixel size from
                        // GetImageDimensions, not the rotated or dpi-adjusted size.
                        bool validLigsUrl = CheckLIGSTileUrlLengthLimits(maxURLLimit.Value, ligsIntegrationSettings.BaseURL, pi, ii,
                            width, height);
                        // LIGS is used only when three things hold: the estimated tile URL fits,
                        // either there is no search or LIGS is configured for search results, and
                        // the repository allows it. Otherwise every LIGS string is blanked and the
                        // bitmap cache is used.
                        if (validLigsUrl
                            && (search2 == null || ligsIntegrationSettings.UseForSearchResults)
                            && quickWXEnabled
                            )
                        {
                            retInfo.UseLIGS = true;
                        }
                        else
                        {
                            // if we pass either of these conditions, we should use the standard image restriction information
                            retInfo.UseLIGS = false;

                            // set values to blank
                            retInfo.LIGSBaseURL = "";
                            retInfo.LIGSImagePageInfo = "";
                            retInfo.LIGSPassbook = "";

                        }

                        // The timeout is reported whether or not LIGS ended up being used.
                        retInfo.LIGSTimeoutMinutes = ligsIntegrationSettings.LIGSTimeOutMinutes;

                        WebAccess.Common.Repository repo = WebAccess.Common.Util.WebAccessSession.GetSessionObject()
                            .ConnectionManager.GetRepositoryByNameEx(repoName);
                        // A view-page audit event is reported whenever the LIGS settings are
                        // complete, even when the checks above chose the bitmap cache. Reason ID
                        // -1 attaches a reason only if one has that ID.
                        ReportAuditViewPageUseLIGSEvent(repo,
                            doc,
                            -1,
                            WebAccess.Resources.StringTable.GetString("AUDIT_COMMENTS_FOR_LIGS"),
                            pagenum.ToString());
                    }



                    if (!retInfo.UseLIGS)
                    {
                        // Without LIGS, the session's bitmap cache is prepared for this page,
                        // version, rotation, rounded scale and format, and its result becomes
                        // ImageChecksumInvalid.
                        retInfo.ImageChecksumInvalid = WebAccess.Common.Imaging.BitmapCache.GetCache(context.Session).PrepareCache(
                               WASession,
                               repoName, retInfo.PageID, version, retInfo.Rotation, ksCurrentScale, pages, curPage, search2, ticks, format);
                    }
                }

                return retInfo;
            }
            catch (System.Runtime.InteropServices.COMException coex)
            {
                // Same mapping of that COM error code to PAGE_IS_BLANK as in RenewToken.
                if (coex.ErrorCode == -2147418113)
                {
                    throw WebAccess.Common.Util.ErrorHandler.Standardize(new System.Exception(WebAccess.Resources.StringTable.GetString("PAGE_IS_BLANK")));
                }
                else
                {
                    throw WebAccess.Common.Util.ErrorHandler.Standardize(coex);
                }
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        private static string GetWatermarkQueryString(WebAccess.Common.Util.WebAccessSession WASession, LFSO91Lib.LFDocument doc)
        {
            // Returns the watermarks for load-test mode as a URL-safe string. It is empty when
            // there are no group or tag watermarks; otherwise the Watermarks object is serialized
            // with BinaryFormatter and token-encoded.
            string wms = "";

            IGSAccessDelegation.DataClasses.Watermarks watermarks = null;
            IGSAccessDelegation.TagWatermark[] twms = GetWatermarks(doc);
            System.Tuple<string[], IGSAccessDelegation.GroupWatermarkSettings> gwms = WASession.GetWXGroupWatermarksAll(((LFSO91Lib.ILFDocument)doc).Database.CurrentConnection);
            if ((gwms.Item1 == null || gwms.Item1.Length == 0) && ((twms == null || twms.Length == 0)))
            {
                watermarks = null;
            }
            else
            {
                watermarks = new IGSAccessDelegation.DataClasses.Watermarks();
                watermarks.GroupWatermarks = gwms.Item1;
                watermarks.GroupWatermarkSettings = gwms.Item2;
                watermarks.TagWatermarks = twms;
            }
            if (watermarks == null)
            {
                wms = "";
            }
            else
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    serializer.Serialize(stream, watermarks);
                    wms = IGSAccessDelegation.ExtensionMethods.UrlTokenEncode(stream.GetBuffer());
                }
            }

            return wms;
        }

        private static void ReportAuditViewPageUseLIGSEvent(WebAccess.Common.Repository repo, LFSO91Lib.LFDocument doc, int auditReasonID, string auditComment, string pageRange)
        {
            // Reports one view-page audit event against the document. It attaches the audit reason
            // whose ID matches auditReasonID among those available for this event type; with no
            // match the event is reported without a reason.
            LFSO91Lib.Audit_Event eventType = LFSO91Lib.Audit_Event.LFSO_AUDIT_EVENT_VIEW_PAGE_USELIGS;
            LFSO91Lib.LFAuditEvent a = new LFSO91Lib.LFAuditEventClass();

            LFSO91Lib.ILFCollection auditReasons = repo.Conn.GetAvailableAuditReasons(eventType);
            foreach (LFSO91Lib.LFAuditReason i in auditReasons)
            {
                if (i.ID == auditReasonID)
                {
                    a.SetAuditReason(i);
                    break;
                }
            }
            a.PageRange = pageRange;
            a.EventType = eventType;
            a.ReportAuditEvent(doc, auditComment);
        }

        /// <summary>
        /// Checks the limits for LIGS URL tile length limits
        /// </summary>
        /// <param name="urlLimit">The IIS or SSD url limit setting</param>
        /// <param name="ligsBaseURL">Length of URL prefix generated by base path and constant parameters</param>
        /// <param name="ii">Length of the II parameter</param>
        /// <param name="pi">Length of the PI parameter</param>
        /// <param name="pageWidth">Width of the image</param>
        /// <param name="pageLength">Height of the image</param>
        /// <returns>True if valid request, false if not valid and should use WX</returns>
        static bool CheckLIGSTileUrlLengthLimits(int urlLimit, string ligsBaseURL, string ii, string pi, int pageWidth, int pageLength)
        {
            // Estimates whether a LIGS tile URL stays within urlLimit by subtracting the base URL,
            // both tokens, the fixed parameter text, and four coordinate fields sized from the
            // larger image side. With limit 2000, a 40-character base, tokens of 900 and 400 and a
            // 3300-pixel side, each field is 7: 2000-40-900-400-6-24-3-1-8-28 = 590, so the result
            // is true. Only the sum of the two token lengths matters.
            int max = System.Math.Max(pageWidth, pageLength);
            // max + ":"
            int xyLength = (max.ToString().Length + 1) + 2;

            int iiMarginLimit = urlLimit;
            // check to ensure PI and II lengths are less than URI limit
            iiMarginLimit = iiMarginLimit - ligsBaseURL.Length;
            iiMarginLimit = iiMarginLimit - ii.Length;
            iiMarginLimit = iiMarginLimit - pi.Length;
            // "?&ii=&pi="
            iiMarginLimit = iiMarginLimit - 6;

            // "&ur=letr&ur=gury&ur=fxsr"
            iiMarginLimit = iiMarginLimit - 24;

            // "&si=";
            iiMarginLimit = iiMarginLimit - 3;

            // ";"
            iiMarginLimit = iiMarginLimit - 1;

            iiMarginLimit = iiMarginLimit - 8;

            // x and y's with ":" and ";" as delimiters
            iiMarginLimit = iiMarginLimit - (4 * xyLength);

            // The remaining margin must be strictly positive; exactly 0 counts as too long.
            return iiMarginLimit > 0;
        }

        private static void GetImageDimensions(LFSO91Lib.ILFImage curImage, out int width, out int height, out int xdpi, out int ydpi)
        {
            // Returns the size and resolution stored on the image. When a non-empty image reports
            // a zero width or height, it decodes the image bytes instead.
            width = curImage.Width;
            height = curImage.Height;
            xdpi = curImage.XDotsPerInch;
            ydpi = curImage.YDotsPerInch;

            if (!curImage.IsEmpty)
            {
                // if the image has no width and height information, try again
                if (width == 0 || height == 0)
                {
                    LFSO91Lib.LFImageReadStream readStream = null;
                    try
                    {
                        // The image is read in 4096-byte chunks, until ReadData returns null or an
                        // empty array, into one memory stream.
                        readStream = curImage.ReadStream;
                        readStream.Open();
                        byte[] bytes;
                        // hold the image bytes
                        using (MemoryStream imageStream = new MemoryStream())
                        {
                            while ((bytes = readStream.ReadData(4096)) != null && bytes.Length > 0)
                            {
                                imageStream.Write(bytes, 0, bytes.Length);
                            }
                            // The stream is rewound so the bitmap decoder starts at the first
                            // byte.
                            imageStream.Seek(0, SeekOrigin.Begin);

                            using (var lfWriteableBitmap = new Obnevio.Imaging.LfiWriteableBitmap(imageStream))
                            {
                                // Decoded pixel sizes and resolutions replace the stored values.
                                // The dpi values are truncated to int, so 299.9 becomes 299.
                                height = lfWriteableBitmap.PixelHeight;
                                width = lfWriteableBitmap.PixelWidth;
                                xdpi = (int)lfWriteableBitmap.DpiX;
                                ydpi = (int)lfWriteableBitmap.DpiY;
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    finally
                    {
                        // Any decoding failure is swallowed and keeps the values assigned so far;
                        // the read stream is closed in every case.
                        if (readStream != null)
                            readStream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Rounds a zoom scale (hundredths of a percent) for use as a cache key. Values above 10000
        /// become 10000 and values below 200 become 200; the rest round up to the next multiple of
        /// 300. 950 gives ((949 / 300) + 1) * 300 = 1200, while 300 stays 300.
        /// </summary>
        public static int CalculateKeyScale(int scale)
        {
            if (scale > 10000) { return 10000; }
            else if (scale < 200) { return 200; }
            int tScale = ((scale - 1) / 300 + 1) * 300;
            return tScale;
        }

        [WAWebMethod]
        public string GetTextByID(string repoName, int documentId, int pageNum, int length)
        {
            try
            {
                // A non-document entry makes the cast give null, and an empty string is returned.
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDocument doc = WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.LFDocument;

                if (doc == null)
                    return "";

                // GetDocText reads the page text through the session's page cache.
                return GetDocText(doc, pageNum, length);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public string GetTextByName(string repoName, string srcDoc, int pageNum, int length)
        {
            try
            {
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                // The document is found by repository path instead of ID. A path that isn't a
                // document gives null here, and the GetDocText call then fails and is
                // standardized.
                LFSO91Lib.LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);
                LFSO91Lib.LFDocument doc = db.GetEntryByPath(srcDoc) as LFSO91Lib.LFDocument;
                return GetDocText(doc, pageNum, length);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public string GetTextByVersion(string repoName, int documentId, int versionNum, int pageNum, int length)
        {
            try
            {
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                // Pages come from the session's version-aware GetPages, and pageNum indexes them
                // directly.
                LFSO91Lib.LFDocumentPages pages = WASession.GetPages(repoName, documentId, versionNum);
                return GetDocText(pages[pageNum], length);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public void SetTextByName(string repoName, string srcDoc, int pageNum, string newText)
        {
            // Sets a page's text for a document given by path. No hints are passed, so linked
            // annotations are moved but never extended.
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();

            try
            {
                LFSO91Lib.LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);
                LFSO91Lib.LFDocument doc = db.GetEntryByPath(srcDoc) as LFSO91Lib.LFDocument;
                SetDocText(doc, pageNum, newText, null);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public void SetTextByID(string repoName, int documentId, int pageNum, string newText, AnnotationHelpInfo[] hints)
        {
            // When opening a doc with page from a search, it calls GetPage. If we use session doc, then the save goes wrong
            // When not opening a doc with specified page, it calls InitializePage, but here, it's necessary to use the session doc, otherwise there will be
            // rendering problems when rotating / deleting pages.
            if (pageNum == 0)
                return;

            // Sets a page's text, then refreshes the cached entry if it was already open so later
            // calls see the new text and word locations. An entry opened only for this call is
            // disposed instead.
            bool retry = false;
            bool isCheckedOut = false;
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();

            try
            {
                WASession.ConnectionManager.GetRepositoryByName(repoName);
                // Whether the entry was already cached is checked before OpenEntry, so the method
                // knows afterwards whether to refresh or dispose it.
                bool isOpen = WASession.OpenEntries.IsEntryOpen(repoName, documentId);
                LFSO91Lib.LFDocument doc = WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.LFDocument;
                SetDocText(doc, pageNum, newText, hints);

                // refresh the element if it was open                
                if (!isOpen)
                {
                    doc.Dispose();
                }
                else
                {
                    // A document whose PLockData reports a lock is reopened with Default, any
                    // other with Overwrite.
                    isCheckedOut = (doc.PLockData != null && doc.PLockData.IsLocked);
                    try
                    {
                        WASession.OpenEntries.OpenEntry(repoName, documentId, isCheckedOut ? WebAccess.Common.Util.OpenOption.Default : WebAccess.Common.Util.OpenOption.Overwrite, WebAccess.Common.Util.ShortcutOption.Semantic);
                        // Refresh should implicitly clear the alias
                    }
                    catch (System.Exception)
                    {
                        // A failed refresh is not reported at once; it is retried once after the
                        // try block.
                        retry = true;
                    }
                }
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
            // The retry waits half a second and runs outside the try, so a second failure
            // propagates as it is, without Standardize.
            if (retry)
            {
                System.Threading.Thread.Sleep(500);
                WASession.OpenEntries.OpenEntry(repoName, documentId, isCheckedOut ? WebAccess.Common.Util.OpenOption.Default : WebAccess.Common.Util.OpenOption.Overwrite, WebAccess.Common.Util.ShortcutOption.Semantic);
            }
        }

        [WAWebMethod]
        public void SetTextByID_CopiedDoc(string repoName, int documentId, int pageNum, string newText, AnnotationHelpInfo[] hints)
        {
            // Same page-0 rule as SetTextByID, but the text is set without the refresh or dispose
            // step.
            if (pageNum == 0)
                return;

            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();

            try
            {
                WASession.ConnectionManager.GetRepositoryByName(repoName);
                LFSO91Lib.LFDocument doc = WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.LFDocument;
                SetDocText(doc, pageNum, newText, hints);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public string GetEntryType(string repoName, int entryId)
        {
            try
            {
                // Maps the entry type to DOCUMENT, SHORTCUT, FOLDER or SERIES; any other type
                // returns an empty string.
                string type = string.Empty;
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                WASession.ConnectionManager.GetRepositoryByName(repoName);
                LFSO91Lib.ILFEntry en = WASession.OpenEntries.OpenEntry(repoName, entryId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                switch (en.EntryType)
                {
                    case LFSO91Lib.Entry_Type.FT_DOCUMENT:
                        type = "DOCUMENT";
                        break;
                    case LFSO91Lib.Entry_Type.FT_SHORTCUT:
                        type = "SHORTCUT";
                        break;
                    case LFSO91Lib.Entry_Type.FT_FOLDER:
                        type = "FOLDER";
                        break;
                    case LFSO91Lib.Entry_Type.FT_SERIES:
                        type = "SERIES";
                        break;
                    default:
                        break;
                }

                return type;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public string GetEntryElecProps(string repoName, int entryId)
        {
            try
            {
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                WASession.ConnectionManager.GetRepositoryByName(repoName);
                LFSO91Lib.ILFEntry en = WASession.OpenEntries.OpenEntry(repoName, entryId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                // Returns the "extension:size:pages" key from _getElecProp for the entry.
                return this._getElecProp(en);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        private string _getElecProp(LFSO91Lib.ILFEntry en)
        {
            // Builds "extension:size:pages": a document with extension "pdf", 10240 bytes and 3
            // pages gives "pdf:10240:3". Folders and series give ":0:0", shortcuts recurse into
            // their target, and null or any other type gives an empty string.
            string key = string.Empty;

            try
            {
                if (en == null)
                    return key;

                switch (en.EntryType)
                {
                    case LFSO91Lib.Entry_Type.FT_DOCUMENT:
                        LFSO91Lib.LFDocument doc = en as LFSO91Lib.LFDocument;

                        long fsize = doc.ElectFileSize;
                        int nPageCnt = doc.PageCount;
                        key = string.Format("{0}:{1}:{2}",
                            doc.ElectFile.Extension,
                            fsize,
                            nPageCnt);
                        break;
                    case LFSO91Lib.Entry_Type.FT_SHORTCUT:
                        // A shortcut to a shortcut recurses again until a non-shortcut entry is
                        // reached.
                        key = this._getElecProp((en as LFSO91Lib.ILFShortcut).EntryReferenced as LFSO91Lib.ILFEntry);
                        break;
                    case LFSO91Lib.Entry_Type.FT_FOLDER:
                        key = string.Format("{0}:{1}:{2}", string.Empty, 0, 0);
                        break;
                    case LFSO91Lib.Entry_Type.FT_SERIES:
                        key = string.Format("{0}:{1}:{2}", string.Empty, 0, 0);
                        break;
                }
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }

            return key;
        }

        private string GetDocText(LFSO91Lib.LFDocument doc, int pageNum, int length)
        {
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            // The database name serves as the repository name for the session's page cache.
            LFSO91Lib.LFDocumentPages pages = WASession.GetPages(doc.Database.Name, doc.ID);
            return GetDocText(pages[pageNum], length);
        }

        private string GetDocText(LFSO91Lib.LFPage page, int length)
        {
            try
            {
                LFSO91Lib.ILFText text = page.Text;
                string str = null;

                // Missing text, or text whose value is null, comes back as an empty string.
                if (text == null || (str = text.Text) == null)
                    return "";

                // A positive length shorter than the text truncates it: "Hello world" with length
                // 5 gives "Hello". Zero, negative or larger lengths return the whole text.
                if (length > 0 && length < str.Length)
                    str = str.Substring(0, length);

                return str;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Replaces the text of one page while keeping its word rectangles and linked annotations
        /// in step. The old words are copied, the text is replaced, and the old and new word lists
        /// are diffed. UpdateWordLocations then gives each new word a rectangle and fills the two
        /// index maps, which updateLinkedAnnotations uses to move annotations.
        /// </summary>
        private void SetDocText(LFSO91Lib.LFDocument doc, int pageNum, string newText, AnnotationHelpInfo[] hints)
        {
            try
            {
                LFSO91Lib.LFDocumentPages pages = doc.Pages;
                LFSO91Lib.LFPage page = pages[pageNum];

                LFSO91Lib.LFPagePartLoadParams lPrm = new LFSO91Lib.LFPagePartLoadParams();

                // Text and word locations are loaded explicitly because both are read and
                // rewritten below.
                lPrm.AddPagePart(LFSO91Lib.Page_Part.LFPAGE_PP_TEXT);
                lPrm.AddPagePart(LFSO91Lib.Page_Part.LFPAGE_PP_WORD_LOCATIONS);
                page.LoadPageParts(lPrm);

                LFSO91Lib.ILFWordLocations curWordLocations = page.WordLocations;
                LFSO91Lib.ILFText curText = page.Text;

                newText = newText.Replace('\u00A0', ' '); // nonbreaking spaces are copyable via ctrl+c, so we need to replace them with "normal spaces" upon saving, otherwise, CreateSpaceSeparatedText will record "~" as its value and cause the problems of leading spaces disappearing

                // An unchanged text returns before anything is written, so no update, diff or
                // annotation change happens.
                if (curText.Text.Equals(newText))
                {
                    return;
                }

                // A detached copy is needed because setting curText.Text below replaces the live
                // words. The copy keeps the old text and rectangles for the diff.
                System.Collections.Generic.List<LFSO91Lib.ILFWord> origWords = getWordListCopy(curText);

                // setup (empty) mapping tables
                System.Collections.Generic.List<int> mapOrigToModified = new System.Collections.Generic.List<int>(origWords.Count + 1);
                // Both maps are one-based like the word lists and start at -1, meaning "no
                // counterpart"; index 0 belongs to the placeholder.
                for (int i = 0; i < origWords.Count; i++)
                {
                    mapOrigToModified.Add(-1);
                }
                // The text is saved first, so WordCount and get_Word reflect the new words when
                // they are read next.
                curText.Text = newText;
                curText.Update();

                System.Collections.Generic.List<LFSO91Lib.ILFWord> modifiedWords = getWordList(curText);

                // setup (empty) mapping tables
                System.Collections.Generic.List<int> mapModifiedToOrig = new System.Collections.Generic.List<int>(modifiedWords.Count + 1);
                for (int i = 0; i < modifiedWords.Count; i++)
                {
                    mapModifiedToOrig.Add(-1);
                }


                // do word diff
                Obnevio.WebAccess.Common.SimpleDiff.DiffItem[] diffItems = DoDiff(origWords, modifiedWords);

                // correct word locations
                UpdateWordLocations(diffItems, origWords, curText, mapOrigToModified, mapModifiedToOrig, curWordLocations);

                // Word locations, text, page and document are saved in that order once the
                // rectangles are set.
                curWordLocations.Update();
                curText.Update();
                page.Update();
                doc.Update();

                // The word list is read again after saving, so annotation offsets are measured
                // against the stored new text.
                modifiedWords = getWordList(curText);

                // update any linked annotations
                System.Collections.Generic.List<LFSO91Lib.ILFLinkedAnnotation> LinkedAnnotations = getLinkedAnnotations(page);
                updateLinkedAnnotations(page, LinkedAnnotations, origWords, modifiedWords, mapOrigToModified, mapModifiedToOrig, hints);

                // The page is updated once more to save the annotation changes.
                page.Update();
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public void ClearAccessRightsChanges()
        {
            try
            {
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                // Empties the session's AccessRightsChanges collection.
                WASession.AccessRightsChanges.Clear();
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Returns the text's live words with a placeholder at index 0, so list index i is
        /// get_Word(i); three words give a list of four.
        /// </summary>
        private static System.Collections.Generic.List<LFSO91Lib.ILFWord> getWordList(LFSO91Lib.ILFText curText)
        {
            var ret = new System.Collections.Generic.List<LFSO91Lib.ILFWord>();
            ret.Add(new LFSO91Lib.LFWordClass());

            for (int i = 1; i <= curText.WordCount; i++)
            {
                ret.Add(curText.get_Word(i));
            }

            // ret[0] is empty, word[1] = ret[1]
            return ret;
        }

        /// <summary>
        /// This returns a list of disconnected words that can't be used to edit words on a page by themselves
        /// </summary>
        /// <param name="curText"></param>
        /// <returns></returns>
        private static System.Collections.Generic.List<LFSO91Lib.ILFWord> getWordListCopy(LFSO91Lib.ILFText curText)
        {
            // Rebuilds each word as a new LFWordClass with the same rectangle, text and trailing
            // delimiters, so it keeps its values when the page text is replaced. As in
            // getWordList, index 0 holds an empty placeholder.
            System.Collections.Generic.List<LFSO91Lib.ILFWord> ret = new System.Collections.Generic.List<LFSO91Lib.ILFWord>(curText.WordCount);
            ret.Add(new LFSO91Lib.LFWordClass());

            for (int i = 1; i <= curText.WordCount; i++)
            {
                LFSO91Lib.ILFWord w = curText.get_Word(i);
                LFSO91Lib.ILFWord w2 = new LFSO91Lib.LFWordClass();
                LFSO91Lib.LFRectangle newR = w2.Dimensions;
                newR.Top = w.Dimensions.Top;
                newR.Bottom = w.Dimensions.Bottom;
                newR.Left = w.Dimensions.Left;
                newR.Right = w.Dimensions.Right;
                w2.Text = w.Text;
                w2.TrailingDelimiters = w.TrailingDelimiters;
                ret.Add(w2);
            }

            // ret[0] is empty, word[1] = ret[1]
            return ret;
        }

        /// <summary>
        /// Gives each new word a rectangle, using the diff items to match it to an old word. Kept
        /// words, and the overlapping part of a replacement, take the next old word's rectangle and
        /// are recorded in both maps; inserted words get zeros and deleted old words are skipped.
        /// Example: old "a b c", new "a x c", one item (StartA 2, StartB 2, one deleted, one
        /// inserted); a, x and c take old words 1, 2 and 3. Locations past the new word count are
        /// removed at the end.
        /// </summary>
        private static void UpdateWordLocations(Obnevio.WebAccess.Common.SimpleDiff.DiffItem[] diffs, System.Collections.Generic.List<LFSO91Lib.ILFWord> origWords, LFSO91Lib.ILFText curText, System.Collections.Generic.List<int> mapOrigToModified, System.Collections.Generic.List<int> mapModifiedToOrig, LFSO91Lib.ILFWordLocations curWordLocations)
        {
            // lastOldWordIndex is the next old word still to be matched; it starts at 1 because
            // index 0 is the placeholder.
            int lastOldWordIndex = 1; // not zero to accomodate one-indexing magic

            // in this loop, i is the newly generated word
            // curDiffIndex is the current diff index
            int curDiffIndex = 0;
            for (int i = 1; i <= curText.WordCount; i++)
            {
                // A new word that is only whitespace is skipped without using up an old word or a
                // diff item, unless it is the only word on the page.
                LFSO91Lib.ILFWord generatedWord = curText.get_Word(i);

                {
                    // don't operate on extra spaces at the end of a line or paragraph
                    if (!string.IsNullOrEmpty(generatedWord.Text.Trim()) || curText.WordCount == 1)
                    {
                        // print unchanged stuff
                        if (curDiffIndex >= diffs.Length || i < diffs[curDiffIndex].StartB)
                        {
                            // Before the next diff item starts, or after the last one, the word is
                            // unchanged and takes the next old word's rectangle while old words
                            // remain.
                            if (origWords.Count > lastOldWordIndex)
                            {
                                generatedWord.Dimensions.Top = origWords[lastOldWordIndex].Dimensions.Top;
                                generatedWord.Dimensions.Left = origWords[lastOldWordIndex].Dimensions.Left;
                                generatedWord.Dimensions.Bottom = origWords[lastOldWordIndex].Dimensions.Bottom;
                                generatedWord.Dimensions.Right = origWords[lastOldWordIndex].Dimensions.Right;
                                setWordLocation(curWordLocations, i, generatedWord.Dimensions);
                                // word i -> word j in new locations
                                mapOrigToModified[lastOldWordIndex] = i;
                                // Both directions are recorded: old index to new, and new index to
                                // old.
                                mapModifiedToOrig[i] = lastOldWordIndex;
                                lastOldWordIndex++;
                            }
                        }
                        else
                        {
                            // case 1
                            if (diffs[curDiffIndex].deletedA > 0 && diffs[curDiffIndex].insertedB == 0)
                            {
                                // Pure deletion: the deleted old words are stepped over and left
                                // at -1, and i is stepped back so the same new word is checked
                                // again against the next diff item.
                                for (int j = 0; j < diffs[curDiffIndex].deletedA; j++)
                                {
                                    // delete the word = do not set it in the dictionary
                                    mapOrigToModified[lastOldWordIndex] = -1;
                                    lastOldWordIndex += 1;
                                    // we don't update i because this isn't a new word

                                }

                                // undo the i++ in the for loop declaration
                                i--;

                            }// case 2
                            else if (diffs[curDiffIndex].deletedA == 0 && diffs[curDiffIndex].insertedB > 0)
                            {
                                // Pure insertion: each inserted word gets an all-zero rectangle
                                // and no mapping, so updateLinkedAnnotations sees it as new.
                                for (int j = 0; j < diffs[curDiffIndex].insertedB; j++)
                                {

                                    generatedWord = curText.get_Word(i);
                                    {
                                        generatedWord.Dimensions.Top = 0;
                                        generatedWord.Dimensions.Left = 0;
                                        generatedWord.Dimensions.Bottom = 0;
                                        generatedWord.Dimensions.Right = 0;
                                        setWordLocation(curWordLocations, i, generatedWord.Dimensions);
                                        // we don't advance the original word nor set the location of the original word because this is a new word
                                        i += 1;
                                    }
                                }
                                // undo the i++ in the for loop declaration
                                i--;

                            }
                            else if (diffs[curDiffIndex].deletedA > 0 && diffs[curDiffIndex].insertedB > 0)
                            {
                                // do the square thing, which represents overwriting words
                                for (int j = 0; j < System.Math.Min(diffs[curDiffIndex].deletedA, diffs[curDiffIndex].insertedB); j++)
                                {
                                    // Replacement: the first min(deleted, inserted) new words take
                                    // the rectangles of the old words they replace and are mapped
                                    // to them. With 2 deleted and 3 inserted, two words reuse old
                                    // rectangles.
                                    generatedWord = curText.get_Word(i);
                                    generatedWord.Dimensions.Top = origWords[lastOldWordIndex].Dimensions.Top;
                                    generatedWord.Dimensions.Left = origWords[lastOldWordIndex].Dimensions.Left;
                                    generatedWord.Dimensions.Bottom = origWords[lastOldWordIndex].Dimensions.Bottom;
                                    generatedWord.Dimensions.Right = origWords[lastOldWordIndex].Dimensions.Right;
                                    setWordLocation(curWordLocations, i, generatedWord.Dimensions);
                                    // word i -> word j in new locations
                                    mapOrigToModified[lastOldWordIndex] = i;
                                    mapModifiedToOrig[i] = lastOldWordIndex;
                                    // we advance the original word and set the location of the original word because the square overlapped
                                    i += 1;
                                    lastOldWordIndex += 1;
                                }

                                // Inserted words beyond the deleted count get zero rectangles.
                                // With 2 deleted and 3 inserted this loop runs once; with more
                                // deleted than inserted it doesn't run.
                                for (int j = 0; j < (diffs[curDiffIndex].insertedB - diffs[curDiffIndex].deletedA); j++)
                                {
                                    generatedWord = curText.get_Word(i);
                                    generatedWord.Dimensions.Top = 0;
                                    generatedWord.Dimensions.Left = 0;
                                    generatedWord.Dimensions.Bottom = 0;
                                    generatedWord.Dimensions.Right = 0;
                                    setWordLocation(curWordLocations, i, generatedWord.Dimensions);
                                    // we don't advance the original word nor set the location of the original word because the square overlapped
                                    i += 1;
                                }

                                // undo the i++ in the for loop declaration
                                i--;
                            }

                            // Each diff item is used up once its words are handled; the i-- in
                            // each case keeps the for loop's increment from skipping a word.
                            curDiffIndex++;
                        }
                    }
                }
            }

            // clean up old saved modified word
            while (curWordLocations.Count > curText.WordCount)
                curWordLocations.RemoveLocation(curText.WordCount + 1);
        }

        /// <summary>
        /// Diffs two word lists by writing each word on its own line, skipping the placeholder, and
        /// running the line-based SimpleDiff. The item starts are then shifted by one so they index
        /// the one-based word lists that UpdateWordLocations walks.
        /// </summary>
        private static Obnevio.WebAccess.Common.SimpleDiff.DiffItem[] DoDiff(System.Collections.Generic.List<LFSO91Lib.ILFWord> origWords, System.Collections.Generic.List<LFSO91Lib.ILFWord> modifiedWords)
        {
            System.Text.StringBuilder SB1 = new System.Text.StringBuilder();
            System.Text.StringBuilder SB2 = new System.Text.StringBuilder();
            for (int i = 1; i < origWords.Count; i++) { SB1.AppendLine(origWords[i].Text); }
            for (int i = 1; i < modifiedWords.Count; i++) { SB2.AppendLine(modifiedWords[i].Text); }

            // DoDiff can only process data in this form
            Obnevio.WebAccess.Common.SimpleDiff.DiffItem[] diffItems = Obnevio.WebAccess.Common.SimpleDiff.DiffText(SB1.ToString(), SB2.ToString(), false, false, false);
            // Since DoDiff treats blank strings as having words
            for (int i = 0; i < diffItems.Length; i++)
            {
                // After this shift, StartA indexes the old words and StartB the new words.
                diffItems[i].StartA += 1;
                diffItems[i].StartB += 1;
            }

            return diffItems;
        }

        /// <summary>
        /// Collects every highlight, redaction, note and stamp annotation on the page, in that
        /// order, cast to ILFLinkedAnnotation; annotation indexes are one-based.
        /// </summary>
        private static System.Collections.Generic.List<LFSO91Lib.ILFLinkedAnnotation> getLinkedAnnotations(LFSO91Lib.LFPage curPage)
        {
            var ret = new System.Collections.Generic.List<LFSO91Lib.ILFLinkedAnnotation>();

            int annCount = curPage.get_AnnotationCount(LFSO91Lib.Annotation_Type.LFSO_PAGE_ANN_HIGHLIGHT);
            for (int i = 1; i <= annCount; i++)
            {
                ret.Add((LFSO91Lib.ILFLinkedAnnotation)(curPage.get_Annotation(LFSO91Lib.Annotation_Type.LFSO_PAGE_ANN_HIGHLIGHT, i)));
            }
            annCount = curPage.get_AnnotationCount(LFSO91Lib.Annotation_Type.LFSO_PAGE_ANN_REDACTION);
            for (int i = 1; i <= annCount; i++)
            {
                ret.Add((LFSO91Lib.ILFLinkedAnnotation)(curPage.get_Annotation(LFSO91Lib.Annotation_Type.LFSO_PAGE_ANN_REDACTION, i)));
            }
            annCount = curPage.get_AnnotationCount(LFSO91Lib.Annotation_Type.LFSO_PAGE_ANN_NOTE);
            for (int i = 1; i <= annCount; i++)
            {
                ret.Add((LFSO91Lib.ILFLinkedAnnotation)(curPage.get_Annotation(LFSO91Lib.Annotation_Type.LFSO_PAGE_ANN_NOTE, i)));
            }
            annCount = curPage.get_AnnotationCount(LFSO91Lib.Annotation_Type.LFSO_PAGE_ANN_STAMP);
            for (int i = 1; i <= annCount; i++)
            {
                ret.Add((LFSO91Lib.ILFLinkedAnnotation)(curPage.get_Annotation(LFSO91Lib.Annotation_Type.LFSO_PAGE_ANN_STAMP, i)));
            }
            return ret;
        }

        /// <summary>
        /// Writes a rectangle at a one-based location index. An existing slot is overwritten, the
        /// slot just past the end is appended, and anything further returns false without writing:
        /// with 5 locations, index 6 appends and index 8 is refused.
        /// </summary>
        private static bool setWordLocation(LFSO91Lib.ILFWordLocations curWordLocations, int index, LFSO91Lib.LFRectangle rect)
        {
            LFSO91Lib.LFRectangle curRectangle = null;
            if (index <= curWordLocations.Count)
            {
                curRectangle = curWordLocations[index];
            }
            else if (index == curWordLocations.Count + 1)
            {
                curRectangle = new LFSO91Lib.LFRectangleClass();
                curWordLocations.AppendLocation(curRectangle);
            }
            else
            {
                return false;
            }
            curRectangle.Top = rect.Top;
            curRectangle.Left = rect.Left;
            curRectangle.Bottom = rect.Bottom;
            curRectangle.Right = rect.Right;

            return true;
        }

        /// <summary>
        /// Finds the word containing a character offset, counting each word's text plus its
        /// trailing delimiters. For "ab " and "cd ", offsets 0 to 2 give word 1 and 3 to 5 give
        /// word 2. A negative offset or one past the end throws InvalidDataException.
        /// </summary>
        private static int GetWordFromIndex(System.Collections.Generic.List<LFSO91Lib.ILFWord> words, int charIndex)
        {
            if (charIndex < 0)
                throw new System.IO.InvalidDataException();

            int curIndex = 0;

            for (int i = 1; i < words.Count; i++)
            {
                curIndex += words[i].Text.Length + words[i].TrailingDelimiters.Length;
                if (charIndex < curIndex)
                {
                    return i;
                }
            }

            throw new System.IO.InvalidDataException();
        }

        /// <summary>
        /// Returns the character range [start, end) of one word, trailing delimiters included: "cd
        /// " after "ab " gives (3, 6). Index 0, or an index past the last word, throws
        /// InvalidDataException.
        /// </summary>
        private static Web.Util.Pair<int, int> GetRangeFromWord(System.Collections.Generic.List<LFSO91Lib.ILFWord> words, int wordIndex)
        {
            if (wordIndex < 0)
                throw new System.IO.InvalidDataException();

            int start = 0;
            for (int i = 1; i < words.Count; i++)
            {
                int iLen = words[i].Text.Length + words[i].TrailingDelimiters.Length;
                if (i == wordIndex)
                {
                    return new Web.Util.Pair<int, int>(start, start + iLen);
                }
                start += iLen;
            }

            throw new System.IO.InvalidDataException();
        }

        /// <summary>
        /// Returns one range from the start of the lowest listed word to the end, delimiters
        /// included, of the highest. A null or empty list gives null.
        /// </summary>
        private static Web.Util.Pair<int, int> GetRangeFromWords(System.Collections.Generic.List<LFSO91Lib.ILFWord> words, int[] wordIndices)
        {
            if (wordIndices == null || wordIndices.Length == 0)
            {
                return null;
            }
            else
            {
                // Sorts the caller's array in place, so it is left in ascending order.
                System.Array.Sort(wordIndices);
                int firstSelectedWord = wordIndices[0];
                int lastSelectedWord = wordIndices[wordIndices.Length - 1];
                int start = int.MaxValue;
                int end = int.MinValue;

                // index is in the character stream
                // i is the word index
                int curIndex = 0;
                for (int i = 1; i < words.Count; i++)
                {
                    int curWordLength = words[i].Text.Length + words[i].TrailingDelimiters.Length;

                    if (i == firstSelectedWord)
                        start = curIndex;
                    if (i == lastSelectedWord)
                    {
                        end = curIndex + curWordLength;
                        return new Web.Util.Pair<int, int>(start, end);
                    }
                    curIndex += curWordLength;
                }

                throw new System.IO.InvalidDataException();
            }
        }

        /// <summary>
        /// Moves each linked annotation that has a text range onto the new text, and extends it
        /// over newly inserted words that its hints cover. An annotation whose words all vanished
        /// is removed if it has no rectangles; otherwise it keeps its rectangles with a text range
        /// of -1 to -1. Returns modifiedWords unchanged.
        /// </summary>
        private static System.Collections.Generic.List<LFSO91Lib.ILFWord> updateLinkedAnnotations(LFSO91Lib.LFPage curPage, System.Collections.Generic.List<LFSO91Lib.ILFLinkedAnnotation> annList, System.Collections.Generic.List<LFSO91Lib.ILFWord> origWords, System.Collections.Generic.List<LFSO91Lib.ILFWord> modifiedWords, System.Collections.Generic.List<int> mapOrigToModified, System.Collections.Generic.List<int> mapModifiedToOrig, AnnotationHelpInfo[] hints)
        {
            foreach (LFSO91Lib.ILFLinkedAnnotation ILFLA in annList)
            {
                // ILFLA.Start and ILFLA.End are sometimes -1 depending on the annotation type.
                if (ILFLA.Start >= 0 && ILFLA.End > 0)
                {
                    // Delete annotations that need to be deleted.
                    // Note: Logic for deleting annotations is implemented for other types too.
                    //       It's just not sent from the client yet.
                    Web.Util.Pair<int, int> newSelection = getUpdatedStartEndPos(ILFLA.Start, ILFLA.End, origWords, modifiedWords, mapOrigToModified);
                    // (-1, -1) means none of the annotated old words survived the edit.
                    if (newSelection.First == -1 && newSelection.Second == -1)
                    {
                        if (ILFLA.RectangleCount == 0)
                        {
                            curPage.RemoveAnnotation(ILFLA);
                        }
                        else
                        {
                            ILFLA.Start = -1;
                            ILFLA.End = -1;
                        }
                    }
                    else
                    {
                        // Move annotations
                        ILFLA.Start = newSelection.First;
                        // The annotation first takes the range of its surviving words, mapped into
                        // the new text.
                        ILFLA.End = newSelection.Second;

                        // Adjust touches side of annotation
                        int firstOldWord = GetWordFromIndex(modifiedWords, ILFLA.Start);
                        // The first and last new words under the moved range are the anchors from
                        // which newly inserted neighbours are searched.
                        int lastOldWord = GetWordFromIndex(modifiedWords, ILFLA.End);

                        // If we're adding words at the beginning of the selection, we need to adjust the beginning of the annotation to touch the new words
                        // it can't distinguish between adding a word and moving a joined word inside the selection like capital_letter + small_letters

                        int[] newwords = getNewWords(firstOldWord, mapModifiedToOrig, true);
                        // Inserted words just before the first anchor can widen the start, but
                        // only as far as a matching client hint overlaps them.
                        if (newwords.Length > 0)
                        {
                            Web.Util.Pair<int, int> newwordrange = GetRangeFromWords(modifiedWords, newwords);
                            Web.Util.Pair<int, int> newrange = getLinkedAnnotationExtensions(newwordrange.First, newwordrange.Second, ILFLA, true, hints);

                            ILFLA.Start = System.Math.Min(ILFLA.Start, newrange.First);
                            // Min and Max keep the annotation from shrinking. When no hint
                            // overlaps, newrange holds int.MaxValue and int.MinValue, which leave
                            // both ends as they were.
                            ILFLA.End = System.Math.Max(ILFLA.End, newrange.Second);
                        }

                        // Adjust touches side of annotation
                        newwords = getNewWords(lastOldWord, mapModifiedToOrig, false);
                        // The same check runs after the last anchor, where only the end can move.
                        if (newwords.Length > 0)
                        {
                            Web.Util.Pair<int, int> newwordrange = GetRangeFromWords(modifiedWords, newwords);
                            Web.Util.Pair<int, int> newrange = getLinkedAnnotationExtensions(newwordrange.First, newwordrange.Second, ILFLA, false, hints);

                            ILFLA.Start = System.Math.Min(ILFLA.Start, newrange.First);
                            ILFLA.End = System.Math.Max(ILFLA.End, newrange.Second);
                        }
                    }
                }
            }

            return modifiedWords;
        }

        /// <summary>
        /// Walks away from wordIndex in one direction (backwards when bBefore) and collects
        /// consecutive new words with no old counterpart, stopping at the first mapped word or the
        /// list edge. With the map [-1, 1, -1, -1, 2], going backwards from word 4 gives [3, 2].
        /// </summary>
        private static int[] getNewWords(int wordIndex, System.Collections.Generic.List<int> mapModifiedToOrig, bool bBefore)
        {
            var ret = new System.Collections.Generic.List<int>();
            int moveLength = bBefore ? -1 : 1;

            wordIndex += moveLength;
            while (wordIndex >= 1 && wordIndex < mapModifiedToOrig.Count)
            {
                if (mapModifiedToOrig[wordIndex] != -1)
                    break;

                ret.Add(wordIndex);
                wordIndex += moveLength;
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Returns the range by which the annotation should be extended to cover the new words
        /// </summary>
        /// <param name="startPos"></param>
        /// <param name="endPos"></param>
        /// <param name="ann"></param>
        /// <param name="isPrepend"></param>
        /// <returns></returns>
        private static Web.Util.Pair<int, int> getLinkedAnnotationExtensions(int startPos, int endPos, LFSO91Lib.ILFLinkedAnnotation ann, bool isPrepend, AnnotationHelpInfo[] hints)
        {
            // The points given as default arguments will never return
            int start = int.MaxValue;
            // start and end begin at the extremes so that, with no overlapping hint, the caller's
            // Min and Max leave the annotation unchanged.
            int end = int.MinValue;

            // A null hints array is treated as empty, so the annotation is not extended.
            foreach (AnnotationHelpInfo hint in hints ?? new AnnotationHelpInfo[0])
            {
                // A hint counts when it has the annotation's type and, for highlights only, the
                // same color. color[2] must equal bits 16 to 23 of ann.Color, color[1] bits 8 to
                // 15 and color[0] bits 0 to 7.
                if (hint.annType == ann.Type)
                {
                    if (ann.Type != LFSO91Lib.Annotation_Type.LFSO_PAGE_ANN_HIGHLIGHT || (hint.color[2] == ((ann.Color & 0xFF0000) >> 16) && hint.color[1] == ((ann.Color & 0xFF00) >> 8) && hint.color[0] == (ann.Color & 0xFF)))
                    {
                        // Only the part of the hint that overlaps the new words is used: a prepend
                        // moves only the start, an append only the end.
                        Web.Util.Pair<int, int> r = andRanges(startPos, endPos, hint.start, hint.end);
                        if (r != null)
                        {
                            start = isPrepend ? System.Math.Min(start, r.First) : start;
                            end = !isPrepend ? System.Math.Max(end, r.Second) : end;
                        }
                    }
                }
            }

            return new Web.Util.Pair<int, int>(start, end);
        }

        /// <summary>
        /// Returns the overlap of two ranges as the middle two of their four sorted endpoints, or
        /// null when one range ends before the other starts. (5, 10) and (8, 20) give (8, 10), (1,
        /// 3) and (5, 9) give null, and touching ranges (1, 5) and (5, 9) give (5, 5).
        /// </summary>
        private static Web.Util.Pair<int, int> andRanges(int srcStart, int srcEnd, int tgtStart, int tgtEnd)
        {
            if (srcStart < tgtStart && srcEnd < tgtStart || tgtStart < srcStart && tgtEnd < srcStart)
            {
                return null;
            }
            else
            {
                int[] values = new int[] { srcStart, srcEnd, tgtStart, tgtEnd };
                System.Array.Sort(values);
                return new Web.Util.Pair<int, int>(values[1], values[2]);
            }
        }

        private static Web.Util.Pair<int, int> getUpdatedStartEndPos(int startPos, int endPos, System.Collections.Generic.List<LFSO91Lib.ILFWord> origWords, System.Collections.Generic.List<LFSO91Lib.ILFWord> modifiedWords, System.Collections.Generic.List<int> wordMapping)
        {
            // Maps an annotation's character range from the old text to the new text. It finds the
            // old words holding startPos and endPos, takes the first and last of them that still
            // have a new counterpart, and returns the new start offset and the end offset of the
            // last new word minus one. For old words "ab " and "cd " kept in place, range (3, 4)
            // gives (3, 5). Returns (-1, -1) when no word in the range survived.
            int curIndex = 0;
            int startWord = -1;
            int endWord = -1;
            int curWord;
            for (curWord = 1; curWord < origWords.Count; curWord++)
            {
                curIndex += origWords[curWord].Text.Length;
                // startWord is the first word whose text ends after startPos; endWord is the first
                // whose text plus delimiters reaches endPos.
                startWord = startWord == -1 && curIndex > startPos ? curWord : startWord;
                curIndex += origWords[curWord].TrailingDelimiters.Length;
                endWord = endWord == -1 && curIndex >= endPos ? curWord : endWord;

                // this isn't technically true because two parts of a selection could be mapped to the same word...
                if (startWord != -1 && endWord != -1 || curIndex > endPos)
                    break;
            }

            int startWordNew = -1;
            int endWordNew = -1;

            // endWord stays -1 when endPos lies beyond the text, which puts it below startWord and
            // returns (-1, -1).
            if (endWord < startWord)
                return new Web.Util.Pair<int, int>(-1, -1);

            Web.Util.Pair<int, int>[] newWordSequence = new Web.Util.Pair<int, int>[endWord - startWord + 1];
            for (curWord = 0; curWord < newWordSequence.Length; curWord++)
            {
                newWordSequence[curWord] = new Web.Util.Pair<int, int>(startWord + curWord, wordMapping[startWord + curWord]);
            }

            for (curWord = 0; curWord < newWordSequence.Length; curWord++)
            {
                Web.Util.Pair<int, int> curWordSequence = newWordSequence[curWord];

                if (curWordSequence.Second != -1)
                {
                    startWordNew = curWordSequence.Second;
                    break;
                }
            }

            for (curWord = newWordSequence.Length - 1; curWord >= 0; curWord--)
            {
                Web.Util.Pair<int, int> curWordSequence = newWordSequence[curWord];

                if (curWordSequence.Second != -1)
                {
                    endWordNew = curWordSequence.Second;
                    break;
                }
            }

            if (startWordNew == -1 || endWordNew == -1)
                return new Web.Util.Pair<int, int>(-1, -1);

            int startMod = -1;
            int endMod = -1;

            curIndex = 0;
            // Offsets in the new text are summed up to endWordNew, capped at the new word count.
            for (curWord = 1; curWord <= System.Math.Min(endWordNew, modifiedWords.Count - 1); curWord++)
            {
                startMod = startMod == -1 && curWord == startWordNew ? curIndex : startMod;
                curIndex += modifiedWords[curWord].Text.Length + modifiedWords[curWord].TrailingDelimiters.Length;
                endMod = endMod == -1 && curWord == endWordNew ? curIndex : endMod;

                if (startMod != -1 && endMod != -1)
                    break;
            }

            // endMod is the offset just past endWordNew's delimiters, so one less is the last
            // character position covered.
            return new Web.Util.Pair<int, int>(startMod, endMod - 1);
        }

        [WAWebMethod]
        public bool CopyPagesBetweenDocs(string repoName, int srcDocumentId, int[] markedPages, int tgtDocumentID, int tgtPageNum)
        {
            try
            {
                // Copies the marked pages into the target document at tgtPageNum; the private
                // overload holds the position and locking rules.
                return CopyPagesBetweenDocs(repoName, srcDocumentId, markedPages, tgtDocumentID, tgtPageNum, false);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public bool MovePagesBetweenDocs(string repoName, int srcDocumentId, int[] markedPages, int tgtDocumentID, int tgtPageNum)
        {
            try
            {
                // Same as CopyPagesBetweenDocs, except the pages are also removed from the source.
                return CopyPagesBetweenDocs(repoName, srcDocumentId, markedPages, tgtDocumentID, tgtPageNum, true);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Copies or moves (deletePages) marked source pages to a position in the target document,
        /// locking both documents for the operation. A folder target returns false at once. Other
        /// failures unlock both documents and are rethrown in standardized form; otherwise the
        /// result is true.
        /// </summary>
        private bool CopyPagesBetweenDocs(string repoName, int srcDocumentId, int[] markedPages, int tgtDocumentID, int tgtPageNum, bool deletePages)
        {
            try
            {
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                WASession.ConnectionManager.GetRepositoryByName(repoName);
                // Active pages are cleared for the session before any page changes.
                WASession.ClearActivePages();

                LFSO91Lib.LFDocument srcDoc = null;
                LFSO91Lib.LFDocument tgtDoc = null;
                LFSO91Lib.LFDocumentPages srcPages = null;
                LFSO91Lib.LFDocumentPages tgtPages = null;
                bool succeeded = true;

                // check the target is not a folder
                LFSO91Lib.ILFEntry tgtEntry = WASession.OpenEntries.OpenEntry(repoName, tgtDocumentID, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                if (tgtEntry.EntryType == LFSO91Lib.Entry_Type.FT_FOLDER)
                {
                    return false;
                }

                try
                {
                    if (srcDocumentId != tgtDocumentID)
                    {
                        // The source comes through GetEntry and the target through OpenEntry, both
                        // with Overwrite so fresh copies are used.
                        srcDoc = WASession.OpenEntries.GetEntry(repoName, srcDocumentId, WebAccess.Common.Util.OpenOption.Overwrite, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.LFDocument;
                        tgtDoc = WASession.OpenEntries.OpenEntry(repoName, tgtDocumentID, WebAccess.Common.Util.OpenOption.Overwrite, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.LFDocument;
                        // For a copy, a checked-out lock on the source is tried and its failure
                        // ignored. A move needs a pessimistic source lock and fails without it.
                        // The target always gets a pessimistic lock.
                        if (!deletePages) // read lock doc for copying
                        {
                            try
                            {
                                srcDoc.LockObject(LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_CHECKED_OUT);
                            }
                            catch (System.Exception) { }
                        }
                        else // lock writably for moving
                        { srcDoc.LockObject(LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_PESSIMISTIC); }
                        tgtDoc.LockObject(LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_PESSIMISTIC);

                        srcPages = srcDoc.Pages;
                        tgtPages = tgtDoc.Pages;

                        // mark all the pages
                        foreach (int pgnum in markedPages)
                        {
                            srcPages.MarkPageByIndex(pgnum);
                        }

                        // The insert position is tgtPageNum when it lies from 1 to one past the
                        // last page, otherwise the end. With 4 target pages, 3 stays 3, while 0 or
                        // 9 become 5.
                        int location = (tgtPageNum > 0 && tgtPageNum <= (tgtPages.Count + 1)) ?
                            tgtPageNum :
                            (tgtPages.Count + 1);

                        if (deletePages)
                        {
                            // A move also saves the source, since pages leave it; a copy leaves
                            // the source unsaved.
                            srcPages.MoveMarkedPages(location, tgtPages);
                            srcPages.Update();
                            srcDoc.Update();
                        }
                        else
                        {
                            srcPages.CopyMarkedPages(location, tgtPages);
                        }
                        tgtPages.Update();
                        tgtDoc.Update();


                        try
                        {
                            // The source unlock is best effort because, for a copy, the lock may
                            // never have been taken.
                            srcDoc.UnlockObject();
                        }
                        catch (System.Exception) { }

                        tgtDoc.UnlockObject();


                    }
                    else // same doc, move/copy between in single doc
                    {
                        // Within one document the cached entry and the session's cached pages are
                        // used, and the same pages object is both source and target.
                        srcDoc = WASession.OpenEntries.OpenEntry(repoName, srcDocumentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.LFDocument;
                        srcDoc.LockObject(LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_PESSIMISTIC);

                        srcPages = WASession.GetPages(repoName, srcDocumentId);
                        foreach (int pgnum in markedPages)
                        {
                            srcPages.MarkPageByIndex(pgnum);
                        }

                        // setup copying
                        int location = (tgtPageNum > 0 && tgtPageNum <= (srcPages.Count + 1)) ?
                            tgtPageNum :
                            (srcPages.Count + 1);


                        if (deletePages)
                            srcPages.MoveMarkedPages(location, srcPages);
                        else
                            srcPages.CopyMarkedPages(location, srcPages);
                        srcPages.Update();
                        srcDoc.UnlockObject();
                    }
                }
                catch (System.Exception e)
                {
                    // kind of hacky.
                    try
                    {
                        // Both documents are unlocked on failure before the error is rethrown; a
                        // failure while unlocking is swallowed.
                        if (srcDoc != null) { srcDoc.UnlockObject(); };
                        if (tgtDoc != null) { tgtDoc.UnlockObject(); };

                        succeeded = false;
                    }
                    catch (System.Exception) { }

                    throw e;
                }
                return succeeded;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public bool HasSession()
        {
            try
            {
                // Returns false only when ASP.NET reports a new session while the request still
                // carries an ASP.NET_SessionId cookie, which the code treats as timed out. A first
                // visit, or a session that already existed, gives true.
                if (context.Session != null && context.Session.IsNewSession)
                {
                    // this is a new session or has timed out

                    // you can look at the http request headers for a cookie to see if the session timed out or if it was a 
                    // new session
                    // from http://support.microsoft.com/Default.aspx?scid=kb;en-us;306459

                    string sAuthCookie = context.Request.Headers["Cookie"];

                    if (!string.IsNullOrEmpty(sAuthCookie) && sAuthCookie.IndexOf("ASP.NET_SessionId") >= 0)
                    {
                        // session has timed out
                        return false;
                    }

                    // this is a new session
                }
                return true;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public bool HasDbConnection(string repoName)
        {
            try
            {
                // Without a session false is returned without asking ConnectionManager.
                if (context.Session == null)
                    return false;

                return WebAccess.Common.ConnectionManager.IsLoggedIn(repoName, context.Session);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// ideally you wouldn't pass this around and just let cleanup handler catch it but sadly because it's a false
        /// conflict due to .Net, we need to do it this way
        /// </summary>
        /// <param name="repoName"></param>
        /// <param name="folderId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> CreateNewDefDocumentByName(string repoName, int folderId, string name)
        {
            try
            {
                // Reads the user's import volume setting and defers to
                // CreateNewDefDocumentByNameByVolID. A missing setting becomes -1, which picks the
                // folder's default volume; a non-numeric one makes int.Parse throw.
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase repo = WASession.ConnectionManager.GetRepositoryByName(repoName);
                WebAccess.Common.UserSettings.UserSettings uls = WASession.ConnectionManager.GetUserSettings(repo);
                string importVolumeId = uls["[SETTINGS]ImportVolume"];
                if (importVolumeId == null) importVolumeId = "-1";
                return CreateNewDefDocumentByNameByVolID(repoName, folderId, name, int.Parse(importVolumeId));
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// ideally you wouldn't pass this around and just let cleanup handler catch it but sadly because it's a false
        /// conflict due to .Net, we need to do it this way
        /// </summary>
        /// <param name="repoName"></param>
        /// <param name="folderId"></param>
        /// <param name="name"></param>
        /// <param name="volumeId"></param>
        /// <returns></returns>
        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> CreateNewDefDocumentByNameByVolID(string repoName, int folderId, string name, int volumeId)
        {
            try
            {
                // Creates a document with the given name in the folder and assigns the user's
                // default template, reporting the outcome through the
                // DefaultCreateDocReturnDictionary keys. When the user lacks rights for the
                // default template, or the template can't be assigned, ShowMetadataDialog is true
                // and no document is left behind. A name conflict returns the folder's suggested
                // name with NewDocumentID null.
                System.Collections.Generic.Dictionary<string, object> ret = DefaultCreateDocReturnDictionary;

                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                WebAccess.Common.Repository repo = WASession.ConnectionManager.GetRepositoryByNameEx(repoName);
                LFSO91Lib.LFDatabase db = repo.DB;
                LFSO91Lib.LFConnection conn = repo.Conn;

                LFSO91Lib.LFFolder folder = (LFSO91Lib.LFFolder)WASession.OpenEntries.OpenEntry(repoName, folderId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                WebAccess.Common.UserSettings.UserSettings uls = WASession.ConnectionManager.GetUserSettings(db);

                // The dialog flag is stored first and read back to choose the path.
                ret["ShowMetadataDialog"] = !WebAccess.Common.MetadataUtility.HasRightsForDefaultTemplate(uls, db, folderId);
                if (!(bool)ret["ShowMetadataDialog"])
                {
                    LFSO91Lib.LFDocument lfdoc = new LFSO91Lib.LFDocumentClass();

                    LFSO91Lib.LFVolume vol = null;
                    // A positive volume ID selects that volume; 0 or a negative value uses the
                    // folder's default volume.
                    if (volumeId > 0)
                    {
                        vol = db.GetVolumeByID(volumeId);
                    }
                    else
                    {
                        vol = folder.DefaultVolume;
                    }

                    try
                    {
                        WebAccess.Common.TokenReplacer tokenReplacer = new WebAccess.Common.TokenReplacer(db);
                        name = tokenReplacer.ReplaceTokens(name);
                        // UpdateCount is called before Create, so it runs even when creation then
                        // fails on a name conflict.
                        tokenReplacer.UpdateCount();

                        lfdoc.Create(name, folder, vol, false);
                    }
                    catch (System.Runtime.InteropServices.COMException coe)
                    {
                        int error = WebAccess.Common.Util.ErrorHandler.ConvertToLfError(coe.ErrorCode);
                        // A name conflict is answered with the folder's suggestion for the
                        // token-replaced name; any other COM error is rethrown.
                        if (error == (int)WebAccess.Common.LfErrorEnum.LF_E_NAMECONFLICT)
                        {
                            ret["NewDocumentCreated"] = false;
                            ret["NewDocumentID"] = null;
                            ret["NewDocumentNameRequested"] = false;
                            ret["NewDocumentNameSuggestion"] = folder.GetNameSuggestion(name);
                            return ret;
                        }
                        else
                        {
                            throw coe;
                        }
                    }

                    // The new document takes the folder's classification level only when the two
                    // differ and the connection has the privilege to administer clearance.
                    if (lfdoc.ClassificationLevel != folder.ClassificationLevel && conn.get_HasPrivilege(LFSO91Lib.Privilege.LFSO_PRIV_ADMINISTER_CLEARANCE))
                    {
                        lfdoc.ClassificationLevel = folder.ClassificationLevel;
                    }


                    try
                    {
                        // Template assignment, update and unlock are grouped, so a failure in any
                        // of them deletes the new document and falls back to the metadata dialog.
                        WebAccess.Common.MetadataUtility.AssignDefaultTemplate(lfdoc, uls, db);
                        lfdoc.Update();
                        lfdoc.UnlockObject();
                        ret["NewDocumentCreated"] = true;
                        ret["NewDocumentID"] = lfdoc.ID;
                        ret["NewDocumentNameRequested"] = false;
                        ret["NewDocumentNameSuggestion"] = lfdoc.Name;

                        try
                        {
                            // GrandParentID is the ID of the folder above the target folder; when
                            // that can't be read, 1 is reported.
                            ret["GrandParentID"] = lfdoc.ParentFolder.ParentFolder.ID;
                        }
                        catch (System.Exception)
                        {
                            ret["GrandParentID"] = 1;
                        }
                    }
                    catch (System.Exception)
                    {
                        // we couldn't assign a template for some reason
                        // you can't just check if uls has a default template on
                        // checkin because if we're using an inheritable default template
                        // into a folder that can't use it, the uls would have a default template already defined

                        // so instead we default to using the metadata entry dialog & delete the doc
                        ret["ShowMetadataDialog"] = true;
                        lfdoc.Delete();
                    }
                    finally
                    {
                        // The document object is disposed whether or not creation completed.
                        lfdoc.Dispose();
                    }
                }
                return ret;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> CreateNewDefDocument(string repoName, int folderId)
        {
            try
            {
                System.Collections.Generic.Dictionary<string, object> ret = DefaultCreateDocReturnDictionary;

                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);
                // The folder is opened with Overwrite, so its cached copy is replaced first.
                LFSO91Lib.ILFFolder folder = WASession.OpenEntries.OpenEntry(repoName, folderId, WebAccess.Common.Util.OpenOption.Overwrite, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.ILFFolder;
                WebAccess.Common.UserSettings.UserSettings uls = WASession.ConnectionManager.GetUserSettings(db);

                string newName = string.Empty;
                ret["ShowMetadataDialog"] = !WebAccess.Common.MetadataUtility.HasRightsForDefaultTemplate(uls, db, folderId);
                if (!(bool)ret["ShowMetadataDialog"])
                {
                    newName = WebAccess.Resources.StringTable.GetString("NEW_DOCUMENT");
                    // An autoname is used only when AutonameBlanks is exactly "Yes", compared
                    // case-sensitively; the AutonameDefDocName setting then supplies the name.
                    string autoname = string.Equals(uls["[SETTINGS]AutonameBlanks"], "Yes") ? uls["[SETTINGS]AutonameDefDocName"] : null;
                    string nameSuggestion = folder.GetNameSuggestion(newName);
                    if (string.IsNullOrEmpty(autoname))
                    {
                        // Compared without regard to case.
                        if (string.Equals(newName, nameSuggestion, StringComparison.InvariantCultureIgnoreCase))
                        {
                            ret["NewDocumentNameRequested"] = true;
                            ret["NewDocumentNameSuggestion"] = nameSuggestion;
                            return ret;
                        }
                    }
                    else
                    {
                        newName = autoname;
                        WebAccess.Common.TokenReplacer tokenReplacer = new WebAccess.Common.TokenReplacer(db);
                        // Tokens in the autoname are replaced, and UpdateCount is called, before
                        // creation.
                        newName = tokenReplacer.ReplaceTokens(newName);
                        tokenReplacer.UpdateCount();
                    }

                    LFSO91Lib.LFVolume vol = null;
                    // Same import volume rule as CreateNewDefDocumentByName: a missing setting
                    // becomes -1, and positive values select a volume by ID.
                    string importVolumeId = uls["[SETTINGS]ImportVolume"];
                    if (importVolumeId == null) importVolumeId = "-1";
                    int importVolumeIdnum = int.Parse(importVolumeId);
                    if (importVolumeIdnum > 0)
                    {
                        vol = db.GetVolumeByID(importVolumeIdnum);
                    }
                    else
                    {
                        vol = folder.DefaultVolume;
                    }

                    LFSO91Lib.LFDocument lfdoc = new LFSO91Lib.LFDocumentClass();
                    bool createsuccess = false;

                    try
                    {
                        lfdoc.Create(newName, folder as LFSO91Lib.LFFolder, vol, false);
                        // createsuccess stays false on a name conflict, so the template step is
                        // skipped and the name request is returned.
                        createsuccess = true;
                    }
                    catch (System.Runtime.InteropServices.COMException coe)
                    {
                        int error = WebAccess.Common.Util.ErrorHandler.ConvertToLfError(coe.ErrorCode);
                        if (error == (int)WebAccess.Common.LfErrorEnum.LF_E_NAMECONFLICT)
                        {
                            nameSuggestion = folder.GetNameSuggestion(newName);
                            ret["NewDocumentNameRequested"] = true;
                            ret["NewDocumentNameSuggestion"] = nameSuggestion;
                        }
                        else
                        {
                            throw coe;
                        }
                    }

                    if (createsuccess)
                    {
                        try
                        {
                            // A template assignment failure deletes the new document and switches
                            // to the metadata dialog, as in CreateNewDefDocumentByNameByVolID.
                            WebAccess.Common.MetadataUtility.AssignDefaultTemplate(lfdoc, uls, db);
                            lfdoc.Update();
                            lfdoc.UnlockObject();
                            ret["NewDocumentCreated"] = true;
                            ret["NewDocumentID"] = lfdoc.ID;
                            ret["NewDocumentNameRequested"] = false;
                            ret["NewDocumentNameSuggestion"] = lfdoc.Name;

                            try
                            {
                                ret["GrandParentID"] = lfdoc.ParentFolder.ParentFolder.ID;
                            }
                            catch (System.Exception)
                            {
                                ret["GrandParentID"] = 1;
                            }
                        }
                        catch (System.Exception)
                        {
                            // we couldn't assign a template, so fall back to the metadata entry dialog & delete the doc
                            ret["ShowMetadataDialog"] = true;
                            lfdoc.Delete();
                        }
                        finally
                        {
                            lfdoc.Dispose();
                        }
                    }
                }
                return ret;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> CreateNewDefDocumentBySourceDocumentId(string repoName, int folderId
            , string srcDocumentId, string pageNums, string command)
        {
            // Creates a new document and fills it with pages cut or copied from a source document.
            // lfdoc is declared outside the try so the catch can unlock and delete a half-made
            // document, whichever step failed.
            LFSO91Lib.LFDocument lfdoc = null;
            try
            {
                System.Collections.Generic.Dictionary<string, object> ret = DefaultCreateDocReturnDictionary;

                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);
                LFSO91Lib.LFFolder folder = (LFSO91Lib.LFFolder)WASession.OpenEntries.OpenEntry(repoName, folderId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                WebAccess.Common.UserSettings.UserSettings uls = WASession.ConnectionManager.GetUserSettings(db);

                string newName = string.Empty;
                // The source ID string is parsed here, so an empty or non-numeric srcDocumentId
                // throws and is standardized.
                LFSO91Lib.LFDocument src = WASession.OpenEntries.GetEntry(repoName, int.Parse(srcDocumentId), WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.LFDocument;

                ret["ShowMetadataDialog"] = !WebAccess.Common.MetadataUtility.HasRightsForDefaultTemplate(uls, db, folderId);
                if (!(bool)ret["ShowMetadataDialog"])
                {
                    newName = WebAccess.Resources.StringTable.GetString("NEW_DOCUMENT");
                    string autoname = null;
                    if (string.IsNullOrEmpty(srcDocumentId))
                    {
                        autoname = string.Equals(uls["[SETTINGS]AutonameBlanks"], "Yes") ? uls["[SETTINGS]AutonameDefDocName"] : null;
                    }
                    else
                    {
                        // With a source document, the name is the AutonameDefDocName setting when
                        // AutonameThumbs is "Yes", and the source document's own name otherwise.
                        // An empty result keeps the NEW_DOCUMENT default.
                        autoname = string.Equals(uls["[SETTINGS]AutonameThumbs"], "Yes") ? uls["[SETTINGS]AutonameDefDocName"] : src.Name;
                    }
                    if (!string.IsNullOrEmpty(autoname))
                    {
                        newName = autoname;
                        WebAccess.Common.TokenReplacer tokenReplacer = new WebAccess.Common.TokenReplacer(db);
                        newName = tokenReplacer.ReplaceTokens(newName);
                        tokenReplacer.UpdateCount();
                    }

                    LFSO91Lib.LFVolume vol = null;
                    string importVolumeId = uls["[SETTINGS]ImportVolume"];
                    if (importVolumeId == null) importVolumeId = "-1";
                    int importVolumeIdnum = int.Parse(importVolumeId);
                    if (importVolumeIdnum > 0)
                    {
                        vol = db.GetVolumeByID(importVolumeIdnum);
                    }
                    else
                    {
                        vol = folder.DefaultVolume;
                    }

                    lfdoc = new LFSO91Lib.LFDocumentClass();
                    bool createsuccess = false;

                    try
                    {
                        lfdoc.Create(newName, folder, vol, false);
                        createsuccess = true;
                    }
                    catch (System.Runtime.InteropServices.COMException coe)
                    {
                        int error = WebAccess.Common.Util.ErrorHandler.ConvertToLfError(coe.ErrorCode);
                        // A name conflict is retried once with the folder's suggestion; if that
                        // also fails, the catch below cleans up.
                        if (error == (int)WebAccess.Common.LfErrorEnum.LF_E_NAMECONFLICT)
                        {
                            string nameSuggestion = folder.GetNameSuggestion(newName);
                            lfdoc.Create(nameSuggestion, folder, vol, false);
                            createsuccess = true;
                        }
                        else
                        {
                            throw coe;
                        }
                    }

                    if (createsuccess)
                    {
                        WebAccess.Common.MetadataUtility.AssignDefaultTemplate(lfdoc, uls, db);

                        if (!string.IsNullOrEmpty(pageNums))
                        {
                            LFSO91Lib.LFDocumentPages srcpages = src.Pages;
                            LFSO91Lib.LFDocumentPages destPages = lfdoc.Pages;


                            // pageNums is split on semicolons: "1;3;x" marks pages 1 and 3 and
                            // skips "x". Only numbers from 1 to the source page count add to
                            // numpagesmarked.
                            string[] nums = pageNums.Split(";".ToCharArray());
                            int numpagesmarked = 0;
                            bool sourceIsEmpty = false;
                            for (int i = 0; i < nums.Length; i++)
                            {
                                int j = 0;
                                if (int.TryParse(nums[i], out j))
                                {
                                    srcpages.MarkPageByIndex(j);
                                    if (j > 0 && j <= srcpages.Count) { numpagesmarked++; }
                                }
                            }

                            // SourceIsEmpty is true when the marked count equals the source page
                            // count, for example 3 marked pages out of 3.
                            sourceIsEmpty = (numpagesmarked == srcpages.Count);

                            // CUT moves the marked pages to the front of the new document, reports
                            // SourceIsEmpty, clears the session's active pages for the source and
                            // saves it. COPY copies them to the front. Any other command adds no
                            // pages.
                            if (command.Equals("CUT", StringComparison.InvariantCultureIgnoreCase))
                            {
                                srcpages.MoveMarkedPages(1, destPages);
                                ret["SourceIsEmpty"] = sourceIsEmpty;
                                WASession.ClearActivePages(repoName, src.ID);
                                src.Update();
                            }
                            else if (command.Equals("COPY", StringComparison.InvariantCultureIgnoreCase))
                            {
                                srcpages.CopyMarkedPages(1, destPages);
                            }
                        }

                        lfdoc.Update();
                        lfdoc.UnlockObject();
                        ret["NewDocumentCreated"] = true;
                        ret["NewDocumentID"] = lfdoc.ID;
                        ret["NewDocumentNameRequested"] = false;
                        ret["NewDocumentNameSuggestion"] = lfdoc.Name;
                        try
                        {
                            ret["GrandParentID"] = lfdoc.ParentFolder.ParentFolder.ID;
                        }
                        catch (System.Exception)
                        {
                            ret["GrandParentID"] = 1;
                        }
                        // The document object is disposed only on the success path; the catch
                        // below unlocks and deletes instead.
                        lfdoc.Dispose();
                    }
                }
                return ret;
            }
            catch (System.Exception e)
            {
                // On any failure after creation started, the new document is unlocked and deleted;
                // errors during this cleanup are swallowed.
                if (lfdoc != null)
                {
                    try
                    {
                        lfdoc.UnlockObject();
                        lfdoc.Delete();
                    }
                    catch (System.Exception) { }
                }
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public WebAccess.Common.Search.ContextHitLocation[] GetTextContextHitsByPage(string repoName, string searchHandle, int documentId, int pageNum)
        {
            // Returns the full-text hit locations of a cached search on one page of a document,
            // with two locations for a hit that has a second highlight. A missing handle or search
            // gives null, and a failed hit listing gives an empty array.
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            try
            {
                WASession.ConnectionManager.GetRepositoryByName(repoName);
                // The entry is opened before the handle check, so an unknown document ID fails
                // even when no search handle is given.
                LFSO91Lib.ILFEntry en = WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Default);

                WebAccess.Common.Search.SearchCache cache = WebAccess.Common.Search.SearchCache.GetCache(context.Session);
                if (string.IsNullOrEmpty(searchHandle))
                {
                    return null;
                }
                LFSO91Lib.LFSearch lfsearch = null;

                // hack to avoid accidentally reconstructing the search when it shouldn't be be reconstructed (scenario: checkout doc, set highlights, check it in - search recreated inadvertently, highlight padding settings become overwritten), makes unimportant assumptions
                if (en != null)
                {
                    // When the entry is known, its LastChanged is passed to the search cache along
                    // with the handle.
                    lfsearch = cache.GetSearch(searchHandle, en.LastChanged);
                }
                else
                {
                    lfsearch = cache.GetSearch(searchHandle);
                }

                if (lfsearch == null)
                {
                    return null;
                }

                LFSO91Lib.ILFContextHitListing ctxListing = null;
                try
                {
                    ctxListing = lfsearch.GetContextHitListing(documentId, 0);
                }
                catch (System.Exception)
                {
                    // the operation will rarely fail but we shouldn't throw up an error
                    return new WebAccess.Common.Search.ContextHitLocation[0];
                }

                // Hits are one-based, and a hit that can't be read is skipped.
                int rowCount = ctxListing.RowCount;

                System.Collections.Generic.List<WebAccess.Common.Search.ContextHitLocation> ctxList = new System.Collections.Generic.List<WebAccess.Common.Search.ContextHitLocation>();
                WebAccess.Common.Search.ContextHitLocation newHit = new WebAccess.Common.Search.ContextHitLocation();
                for (int i = 1; i <= rowCount; i++)
                {
                    LFSO91Lib.ILFContextHit hit = null;
                    try { hit = ctxListing.get_ContextHit(i); }
                    catch (System.Exception)
                    {
                        continue;
                    }
                    // Only full-text hits on the requested page count. Each gives its line offset
                    // within the page, the offset of the highlight within that line, and its
                    // length.
                    if (hit.HitType == LFSO91Lib.Hit_Type.LFS_HIT_FULLTEXT && hit.PageNumber == pageNum)
                    {
                        newHit = new WebAccess.Common.Search.ContextHitLocation();
                        newHit.offsetlineonpage = hit.OffsetOfOutputLineWithinPage;
                        newHit.offsetwordonline = hit.OffsetOfFirstHighlightWithinLine;
                        newHit.wordlength = hit.LengthOfFirstHighlight;
                        ctxList.Add(newHit);
                        if (hit.LengthOfSecondHighlight > 0)
                        {
                            newHit = new WebAccess.Common.Search.ContextHitLocation();
                            newHit.offsetlineonpage = hit.OffsetOfOutputLineWithinPage;
                            newHit.offsetwordonline = hit.OffsetOfSecondHighlightWithinLine;
                            newHit.wordlength = hit.LengthOfSecondHighlight;
                            ctxList.Add(newHit);
                        }
                    }
                }

                return ctxList.ToArray();
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public int GetParentFolderID(string repoName, int entryId)
        {
            try
            {
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                WASession.ConnectionManager.GetRepositoryByName(repoName);
                LFSO91Lib.ILFEntry en = WASession.OpenEntries.OpenEntry(repoName, entryId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                // The root folder, ID 1, is reported as its own parent.
                if (en.ID == 1)
                {
                    return 1;
                }
                return en.ParentFolder.ID;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public bool MoveDocumentPages(string repoName, int tgtDocumentId, int tgtPageNum, int[] srcDocumentIds)
        {
            try
            {
                // name of method is deceptive
                return CopyDocumentsToPage(repoName, tgtDocumentId, tgtPageNum, srcDocumentIds, true);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public bool CopyDocumentPages(string repoName, int tgtDocumentId, int tgtPageNum, int[] srcDocumentIds)
        {
            try
            {
                // CopyDocumentPages and MoveDocumentPages insert every page of each listed
                // document into the target; see CopyDocumentsToPage.
                return CopyDocumentsToPage(repoName, tgtDocumentId, tgtPageNum, srcDocumentIds, false);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public bool DeleteEntries(string repoName, int[] srcEntryIds)
        {
            try
            {
                // Deletes each entry in order, recording its ID and full path for undo first and
                // closing it in the session cache afterwards. The undo record is pushed only when
                // the repository uses a recycle bin. If a delete fails midway, earlier entries
                // stay deleted and no undo record is pushed.
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);

                WebAccess.Common.UndoEntry[] undoArgs = new WebAccess.Common.UndoEntry[srcEntryIds.Length];

                for (int idx = 0; idx < srcEntryIds.Length; ++idx)
                {
                    LFSO91Lib.ILFEntry entry = WASession.OpenEntries.GetEntry(repoName, srcEntryIds[idx], WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Default);
                    undoArgs[idx] = new WebAccess.Common.UndoEntry(srcEntryIds[idx], entry.FullPath);

                    entry.Delete();
                    WASession.OpenEntries.Close(repoName, srcEntryIds[idx]);
                }

                if (db.DatabaseOptions.UseRecycleBin)
                {
                    WASession.UndoManager.PushUndoEvent(repoName, new WebAccess.Common.UndoContents(WebAccess.Common.UndoCommand.Delete, undoArgs, WebAccess.Common.UndoItemType.Entry));
                }

                return true;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Inserts all pages of each source document into the target at one position, optionally
        /// deleting them from the source. A folder target returns false, and a source equal to the
        /// target throws ArgumentException.
        /// </summary>
        private bool CopyDocumentsToPage(string repoName, int tgtDocumentId, int tgtPageNum, int[] srcDocumentIds, bool deletePages)
        {
            try
            {
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                WASession.ConnectionManager.GetRepositoryByName(repoName);
                WASession.ClearActivePages();

                LFSO91Lib.LFDocument srcDoc = null;
                LFSO91Lib.LFDocumentPages srcPages = null;

                // check the target is not a folder
                LFSO91Lib.ILFEntry tgtEntry = WASession.OpenEntries.OpenEntry(repoName, tgtDocumentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                if (tgtEntry.EntryType == LFSO91Lib.Entry_Type.FT_FOLDER)
                {
                    return false;
                }


                LFSO91Lib.LFDocument tgtDoc = null;
                LFSO91Lib.LFDocumentPages tgtPages = null;
                bool succeeded = true;

                System.Collections.Generic.List<int> temp = new System.Collections.Generic.List<int>(srcDocumentIds);
                // Sources are processed in reverse so that inserting each at the same position
                // keeps the request order. With sources A and B and position 2, B's pages go in at
                // 2 and then A's at 2, giving A before B.
                temp.Reverse();

                foreach (int srcDocumentId in temp)
                {
                    try
                    {
                        if (srcDocumentId != tgtDocumentId)
                        {
                            srcPages = WASession.GetPages(repoName, srcDocumentId);
                            tgtPages = WASession.GetPages(repoName, tgtDocumentId);

                            // Every source page is marked for the copy.
                            srcPages.MarkAllPages();

                            // setup copying
                            int location = (tgtPageNum > 0 && tgtPageNum <= (tgtPages.Count + 1)) ?
                                tgtPageNum :
                                (tgtPages.Count + 1);

                            // The position is recomputed for each source against the target's
                            // current page count, which grows with every insertion.
                            srcPages.CopyMarkedPages(location, tgtPages);

                            if (deletePages)
                            {
                                // A move is done as copy plus delete: all source pages are marked
                                // again and deleted, then the source pages are saved.
                                srcPages.MarkAllPages();
                                srcPages.DeleteMarkedPages();
                                srcPages.Update();
                            }

                            tgtPages.Update();
                        }
                        else
                        {
                            throw new System.ArgumentException("Source and target document cannot be the same.");
                        }
                    }
                    catch (System.Exception e)
                    {
                        // The unlock calls on failure are guarded by null checks. The error is
                        // then rethrown and standardized by the outer catch.
                        if (srcDoc != null)
                        {
                            srcDoc.UnlockObject();
                        }
                        if (tgtDoc != null)
                        {
                            tgtDoc.UnlockObject();
                        }

                        succeeded = false;
                        throw e;
                    }
                }

                return succeeded;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public bool[] GetEffRightsArrayByUsername(string repoName, int entryId, string trusteeName)
        {
            try
            {
                // Returns one flag per access right in the server's list of valid entry rights, in
                // that list's order, telling whether the named trustee has that right on the
                // entry.
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);
                LFSO91Lib.ILFEntry en = WASession.OpenEntries.OpenEntry(repoName, entryId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);

                var eff = en.get_EffectiveRightsByName(trusteeName);

                LFSO91Lib.Access_Right[] validAccessRights = WebAccess.Common.AccessRightsHelpers.Instance.getValidEntryAccessRights(db.Server);
                bool[] results = new bool[validAccessRights.Length];
                for (int i = 0; i < validAccessRights.Length; i++)
                {
                    bool hasRight = eff.get_HasRight(validAccessRights[i]);
                    results[i] = hasRight;
                }

                return results;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        #region listing/search listing

        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> ListingGetNextPrevDoc(int listingId, int curRowNumber, string repoName, int folderId, int documentId, string[] sortColumnNames, bool[] sortIsAscs)
        {
            try
            {
                // arrange help for getting next/previous document in a listing relies on arrow buttons being named by column name, but does not find columns with &nbsp; in their names (the column name on the listing gets &nbsp;)
                sortColumnNames = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(sortColumnNames, x => string.IsNullOrEmpty(x) ? x : x.Replace("&nbsp;", " ")));
                return WebAccess.Common.Listings.GetNextPreviousDocument(listingId, curRowNumber, repoName, folderId, documentId, sortColumnNames, sortIsAscs);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> SearchListingGetNextPrevDoc(int searchListingId, int curSearchRowIndex, string searchHandle, string repoName, int documentId, string[] sortColumnNames, bool[] sortIsAscs)
        {
            try
            {
                // Sort column names get the same &nbsp;-to-space conversion as in
                // ListingGetNextPrevDoc before the search listing lookup.
                sortColumnNames = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(sortColumnNames, x => string.IsNullOrEmpty(x) ? x : x.Replace("&nbsp;", " ")));
                return WebAccess.Common.Listings.GetNextPreviousDocumentSearch(searchListingId, curSearchRowIndex, searchHandle, repoName, documentId, sortColumnNames, sortIsAscs);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public int GetListingRowNumberByName(int listingId, string entryName, string repoName, int rowHint)
        {
            try
            {
                // Listing names arrive with &nbsp; in place of spaces and are converted back
                // before matching: "My&nbsp;Doc" becomes "My Doc".
                entryName = entryName.Replace("&nbsp;", " ");
                return WebAccess.Common.Listings.GetListingRowNumberByName(listingId, entryName, repoName, rowHint);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public int GetListingRowNumberById(int listingId, int entryID, string repoName, int rowHint)
        {
            try
            {
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();

                // A clone of the repository is used for the ID lookup, and only the entry's name
                // is kept to find its row by name.
                WebAccess.Common.Repository repo = WASession.ConnectionManager.GetRepositoryByNameEx(repoName).Clone();

                LFSO91Lib.LFDatabase db = repo.DB;
                // while it may be possible for objects on a listing to be browsed to without being in the navigation cache, the listing is refreshed when you 
                // go to a symlink, and there's no reason to look up a database object when you're not in a selection/keyboard navigation
                string entryName = (db.GetEntryByID(entryID) as LFSO91Lib.ILFEntry).Name;
                return WebAccess.Common.Listings.GetListingRowNumberByName(listingId, entryName, repoName, rowHint);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public int GetSearchListingRowNumberByName(int listingId, string entryName, string repoName, int rowHint)
        {
            try
            {
                // Same &nbsp; conversion as GetListingRowNumberByName, for search listings.
                entryName = entryName.Replace("&nbsp;", " ");
                return WebAccess.Common.Listings.GetSearchListingRowNumberByName(listingId, entryName, repoName, rowHint);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }
        #endregion

        [WAWebMethod]
        public string GetDocumentUniqVal(string repoName, int documentId, int versionNum)
        {
            // Returns a value that changes whenever the document, its version, its change time,
            // the connection or its page statistics change. Shortcuts are resolved to their
            // target, and non-documents have no page statistics and use zeros.
            WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            try
            {
                WebAccess.Common.Repository repo = WASession.ConnectionManager.GetRepositoryByNameEx(repoName).Clone();

                LFSO91Lib.LFDatabase db = repo.DB;
                LFSO91Lib.ILFEntry en = db.GetEntryByID(documentId) as LFSO91Lib.ILFEntry;
                if (en.EntryType == LFSO91Lib.Entry_Type.FT_SHORTCUT)
                {
                    en = (en as LFSO91Lib.ILFShortcut).EntryReferenced as LFSO91Lib.ILFEntry;
                }

                LFSO91Lib.LFDocumentPageStats pageStats = null;
                var doc = en as LFSO91Lib.ILFDocument;
                if (doc != null)
                {
                    // Version 0 uses the current statistics. A positive version uses that
                    // version's statistics if the document is version controlled, and the current
                    // ones otherwise.
                    if (versionNum == 0)
                    {
                        // the version number is 0, but we might have opened this with a versioned or checkedout document while unauthenticated, and we don't want to update the cache.

                        pageStats = doc.PageStats;
                    }
                    else
                    {
                        LFSO91Lib.LFVersionControlInfo vci = doc.VersionControlInfo;
                        if (vci.IsVersionControlled)
                        {
                            LFSO91Lib.LFVersionHistory vh = vci.VersionHistory;
                            pageStats = vh[versionNum].PageStats;
                        }
                        else
                        {
                            pageStats = doc.PageStats;
                        }
                    }
                }

                return GetDocumentUniqVal(repo, versionNum, en, pageStats);
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        private string GetDocumentUniqVal(WebAccess.Common.Repository repo, int versionNum, LFSO91Lib.ILFEntry entry, LFSO91Lib.LFDocumentPageStats pageStats)
        {
            // Joins repository name, entry ID, version, last-change ticks, connection ID and the
            // three page counts with colons, e.g. "MAIN:42:0:<ticks>:7:0:3:3", and returns the
            // string's hash code as text. A change in any part almost always changes the value,
            // though two inputs can share a hash.
            int deletedCount = 0;
            int thumbCount = 0;
            int pageCount = 0;
            if (pageStats != null)
            {
                deletedCount = pageStats.DeletedPageCount;
                thumbCount = pageStats.ThumbnailCount;
                pageCount = pageStats.PageCount;
            }


            // The entry is fetched again from the database, so LastChanged is read fresh rather
            // than from a cached object.
            LFSO91Lib.ILFEntry en = repo.DB.GetEntryByID(entry.ID) as LFSO91Lib.ILFEntry;

            // prevent the cache from being invalidated based on changes checked out documents and video parts
            // unless this impacts the caching process too much
            // we could do a refresh after the user saves the document if this were a problem
            long lastchanged = entry != null ? en.LastChanged.Ticks : 0;

            return string.Format("{0}:{1}:{2}:{3}:{4}:{5}:{6}:{7}",
                repo.Name,
                entry.ID,
                versionNum,
                lastchanged,
                repo.Conn.ID,
                deletedCount,
                thumbCount,
                pageCount).GetHashCode().ToString();
        }


        /// <summary>
        /// Fetch properties corresponding to a specified document or folder ID.
        /// </summary>
        /// <param name="repoName">Name of repository</param>
        /// <param name="documentId">The ID of the requested document.</param>
        /// <returns>a dictionary of the properties associated with this document.</returns>
        /// <remarks>This function is helper for getting vital information from the selected entry and display it </remarks>
        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> getRecentDocInfo(string repoName, int documentId)
        {
            try
            {
                // Returns path, name, ID, and whether the document has an electronic file and any
                // page images; a non-document entry returns null.
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                WASession.ConnectionManager.GetRepositoryByName(repoName);                
                LFSO91Lib.LFDocument doc = WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.LFDocument;
                System.Collections.Generic.Dictionary<string, object> ret = null;
                if (doc != null)
                {
                    ret = new System.Collections.Generic.Dictionary<string, object>();
                    // path is the repository name followed directly by the full path, with nothing
                    // between them.
                    ret["path"] = (repoName + doc.FullPath); 
                    ret["name"] = (doc.Name);
                    ret["id"] = (doc.ID);
                    ret["hasElect"] = (!doc.ElectFile.IsEmpty);
                    try // If a document has no pages, this will crash
                    {
                        ret["hasImage"] = (doc.PageStats.ImageCount > 0 ? true : false);
                    }
                    catch
                    {
                        ret["hasImage"] = false;
                        // When PageStats can't be read, pages are checked one by one, and hasImage
                        // becomes true at the first page with an image object.
                        foreach (LFSO91Lib.LFPage page in (LFSO91Lib.LFDocumentPages)doc.Pages)
                        {
                            if (page.Image != null)
                            {
                                ret["hasImage"] = (true);
                                break;
                            }
                        }
                    }
                }

                return ret;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public string GetEntryNameById(string repoName, int entryId)
        {
            try
            {
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                // GetEntry with ShortcutOption.Default returns the name of the requested entry
                // itself.
                LFSO91Lib.ILFEntry en = WASession.OpenEntries.GetEntry(repoName, entryId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Default);
                return en.Name;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> RefreshEntryNoCheckin(string repoName, int documentId)
        {
            try
            {
                // Closes the entry, reopens it with Overwrite and returns the refreshed page count
                // under "pagecount"; a non-document returns an empty dictionary.
                CloseEntry(documentId, repoName);
                OpenEntry(documentId, repoName, true);

                System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDocument doc = null;
                doc = WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.LFDocument;
                if (doc != null)
                {
                    dict.Add("pagecount", doc.PageStats.PageCount);
                }

                return dict;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> RefreshEntry(string repoName, int documentId)
        {
            try
            {
                // Same close, reopen-with-Overwrite and page-count steps as RefreshEntryNoCheckin.
                CloseEntry(documentId, repoName);
                OpenEntry(documentId, repoName, true);

                System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDocument doc = null;
                doc = WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.LFDocument;
                if (doc != null)
                {
                    dict.Add("pagecount", doc.PageStats.PageCount);
                }

                return dict;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> GetOfficePluginParams(string repoName)
        {
            try
            {
                System.Collections.Generic.Dictionary<string, object> d = new System.Collections.Generic.Dictionary<string, object>();

                // Reports the current UI culture and a sharing key for the office plugin. Chinese
                // cultures are replaced by their parent culture's name, with "zh-CHS" as the
                // fallback when the parent is null or creating the culture fails.
                string curLang = System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;

                // remap Chinese cultures to their parent culture
                if (curLang.StartsWith("zh", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        var ci = System.Globalization.CultureInfo.CreateSpecificCulture(curLang);
                        if (ci.Parent != null)
                        {
                            curLang = ci.Parent.Name;
                        }
                        else
                        {
                            curLang = "zh-CHS";
                        }
                    }
                    catch (Exception)
                    {
                        curLang = "zh-CHS";
                    }
                }

                d.Add("CultureInfo", curLang);

                WebAccess.Common.ConnectionManager cm = WebAccess.Common.ConnectionManager.GetConnectionManager(context.Session);
                LFSO91Lib.LFDatabase db = cm.GetRepositoryByName(repoName);
                WebAccess.Common.UserSettings.UserSettings uls = cm.GetUserSettings(db);

                // The value from MakeAvailableForSharing is joined with the machine tag as
                // "value|tag"; GetMachineTag receives the current request and response.
                var guid = WebAccess.Common.ConnectionManager.GetConnectionManager(context.Session).MakeAvailableForSharing();
                var machinetag = WebAccess.Common.ConnectionManager.GetMachineTag(System.Web.HttpContext.Current.Request, System.Web.HttpContext.Current.Response);
                d.Add("SharingKey", string.Format("{0}|{1}", guid, machinetag));
                return d;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> GetScanningParams(string repoName)
        {
            try
            {
                System.Collections.Generic.Dictionary<string, object> d = new System.Collections.Generic.Dictionary<string, object>();

                // Same culture handling as GetOfficePluginParams.
                string curLang = System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;

                // remap Chinese cultures to their parent culture
                if (curLang.StartsWith("zh", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        var ci = System.Globalization.CultureInfo.CreateSpecificCulture(curLang);
                        if (ci.Parent != null)
                        {
                            curLang = ci.Parent.Name;
                        }
                        else
                        {
                            curLang = "zh-CHS";
                        }
                    }
                    catch (Exception)
                    {
                        curLang = "zh-CHS";
                    }
                }
                d.Add("CultureInfo", curLang);

                // Scan mode defaults to "b" and becomes "c" only when DefaultScanMode is "C" in
                // either case.
                string scanMode = "b";

                WebAccess.Common.ConnectionManager cm = WebAccess.Common.ConnectionManager.GetConnectionManager(context.Session);
                LFSO91Lib.LFDatabase db = cm.GetRepositoryByName(repoName);
                WebAccess.Common.UserSettings.UserSettings uls = cm.GetUserSettings(db);
                string defaultScanMode = uls["[WEBACCESS]DefaultScanMode"];
                if (System.String.Equals("C", defaultScanMode, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    scanMode = "c";
                }

                d.Add("ScanMode", scanMode);

                // Same "value|tag" sharing key as GetOfficePluginParams.
                var guid = WebAccess.Common.ConnectionManager.GetConnectionManager(context.Session).MakeAvailableForSharing();
                var machinetag = WebAccess.Common.ConnectionManager.GetMachineTag(System.Web.HttpContext.Current.Request, System.Web.HttpContext.Current.Response);
                d.Add("SharingKey", string.Format("{0}|{1}", guid, machinetag));
                return d;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public int CreateNewPage(string repoName, int documentId, int tgtPageNum)
        {
            // Inserts a blank page and returns the position used. The document is locked
            // pessimistically for the insert. An LF_E_NOENTRY error while locking is tolerated and
            // the page is added without the lock; any other lock error stops the call.
            LFSO91Lib.LFDocument doc = null;
            bool lockOpen = false;
            try
            {
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                doc = WASession.OpenEntries.OpenEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic) as LFSO91Lib.LFDocument;
                try
                {
                    doc.LockObject(LFSO91Lib.Lock_Type.LFSO_LOCK_TYPE_PESSIMISTIC);
                    // lockOpen records that this call took the lock, so the finally block releases
                    // only that lock.
                    lockOpen = true;
                }
                catch (System.Runtime.InteropServices.COMException coex)
                {
                    WebAccess.Common.LfErrorEnum error = (WebAccess.Common.LfErrorEnum)WebAccess.Common.Util.ErrorHandler.ConvertToLfError(coex.ErrorCode);
                    if (error != WebAccess.Common.LfErrorEnum.LF_E_NOENTRY)
                        throw;
                }

                // The position is tgtPageNum when it lies from 1 to one past the last page,
                // otherwise the end: with 4 pages, 2 stays 2 and 0 becomes 5.
                int location = (tgtPageNum > 0 && tgtPageNum <= (doc.Pages.Count + 1)) ?
                    tgtPageNum :
                    (doc.Pages.Count + 1);

                doc.Pages.CreateNewPage(location);

                return location;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
            finally
            {
                // if we locked the doc, unlock it
                if (lockOpen)
                    doc.UnlockObject();
            }
        }

        [WAWebMethod]
        public bool IsUnderEntry(int folderId, int entryId, string repoName)
        {
            try
            {
                // Reports whether the entry lies inside the folder by comparing full paths.
                // Connection errors are rethrown, and any other failure returns false.
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                WASession.ConnectionManager.GetRepositoryByName(repoName);
                LFSO91Lib.LFFolder folder = (LFSO91Lib.LFFolder)WASession.OpenEntries.GetEntry(repoName, folderId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                LFSO91Lib.ILFEntry entry = WASession.OpenEntries.GetEntry(repoName, entryId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Default);
                // Counts as under the folder when the entry's full path equals the folder's full
                // path or starts with it followed by a separator.
                string folderPrefix = folder.FullPath.EndsWith("\\") ? folder.FullPath : folder.FullPath + "\\";
                // For folder "\Docs", entry "\Docs\a" is inside while "\Docs2\a" is not, because
                // the prefix compared is "\Docs\".
                return entry.FullPath == folder.FullPath || entry.FullPath.IndexOf(folderPrefix) == 0;
            }
            catch (System.Runtime.InteropServices.COMException coex)
            {
                int hresult = WebAccess.Common.Util.ErrorHandler.ConvertToLfError(coex.ErrorCode);
                switch (hresult)
                {
                    case (int)WebAccess.Common.LfErrorEnum.LF_E_CONNNOTTHERE:
                    case (int)WebAccess.Common.LfErrorEnum.LF_E_NODATABASE:
                    case (int)WebAccess.Common.LfErrorEnum.LF_E_NOTLOGGEDIN:
                        throw WebAccess.Common.Util.ErrorHandler.Standardize(coex);
                    default: break;
                }
            }
            catch (System.Exception) { }
            return false;
        }

        [WAWebMethod]
        public string AreUnderEntry(int folderId, string entryIds, string repoName)
        {
            // entryIds must be digits separated by semicolons, such as "12;34". Anything else,
            // including an empty string, returns an empty string without touching the repository.
            string pattern = @"^[0-9]+(;[0-9]+)*$";
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(pattern);
            string result = string.Empty;
            if (rx.IsMatch(entryIds))
            {
                // formatting ok for sure
                try
                {
                    WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                    WASession.ConnectionManager.GetRepositoryByName(repoName);
                    LFSO91Lib.LFFolder folder = (LFSO91Lib.LFFolder)WASession.OpenEntries.GetEntry(repoName, folderId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                    // Each ID gets the same path-prefix test as in IsUnderEntry.
                    string folderPrefix = folder.FullPath.EndsWith("\\") ? folder.FullPath : folder.FullPath + "\\";

                    string[] ids = entryIds.Split(";".ToCharArray());
                    for (int i = 0; i < ids.Length; i++)
                    {
                        try
                        {
                            LFSO91Lib.ILFEntry entry = WASession.OpenEntries.GetEntry(repoName, int.Parse(ids[i]), WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Default);
                            if (entry.FullPath == folder.FullPath || entry.FullPath.IndexOf(folderPrefix) == 0)
                            {
                                // Matching IDs are collected as "12;34;", and the trailing
                                // semicolon is trimmed at the end; an ID that can't be read is
                                // left out.
                                result += ids[i] + ";";
                            }
                        }
                        catch (System.Exception) { }
                    }
                }
                catch (System.Exception e)
                {
                    // A failure before or during the loop is passed to Standardize but not thrown,
                    // so the IDs collected so far are still returned.
                    WebAccess.Common.Util.ErrorHandler.Standardize(e);
                }
            }

            return result.TrimEnd(";".ToCharArray());
        }

        /// <summary>
        /// Gets IDs of (excluding) tag watermarks for entryIds
        /// </summary>
        /// <param name="repoName"></param>
        /// <param name="entryIds"></param>
        /// <returns>int[0][...] if entryIds[0] don't have tags, [1][] if entryIds[1] has no tags</returns>
        [WAWebMethod]
        public int[][] GetTagWatermarkCounts(string repoName, int[] entryIds)
        {
            try
            {
                // Returns, for each entry ID in order, the IDs of the tag watermarks on that
                // document, or an empty array when the server lacks the Watermark feature. A
                // non-document entry throws InvalidDataException and fails the whole call.
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                WebAccess.Common.ConnectionManager connectionManager = WASession.ConnectionManager;
                LFSO91Lib.LFDatabase db = connectionManager.GetRepositoryByName(repoName, false);

                bool hasWatermarksFeature = db.Server.HasFeature("Watermark");

                System.Collections.Generic.List<int[]> res = new System.Collections.Generic.List<int[]>();
                for (int i = 0; i < entryIds.Length; i++)
                {
                    LFSO91Lib.ILFEntry en = WASession.OpenEntries.GetEntry(repoName, entryIds[i], WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                    if (en.EntryType == LFSO91Lib.Entry_Type.FT_DOCUMENT)
                    {
                        System.Collections.Generic.List<int> res2 = new System.Collections.Generic.List<int>();

                        if (hasWatermarksFeature)
                        {
                            LFSO91Lib.LFTagWatermarkListing watermarks = (en as LFSO91Lib.LFDocument).GetTagWatermarks();
                            // Listing rows are one-based.
                            for (int j = 1; j <= watermarks.RowCount; j++)
                            {
                                res2.Add((int)watermarks.get_DatumByColType(j, LFSO91Lib.Tag_Column.COL_TAR_ID));
                            }
                        }

                        res.Add(res2.ToArray());
                    }
                    else
                    {
                        throw new System.IO.InvalidDataException(""); // No Watermark
                    }
                }

                return res.ToArray();
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public object PPC_Callback(string repoName, int entryId, int versionNum, int rootid)
        {
            try
            {
                // Builds the preview properties for one entry. The root (ID 1) adds logged-in
                // state plus repository and server details, and stops there when not logged in.
                // The recycle bin (-1) returns fixed properties. Any other entry adds its display
                // name, and an entry the user may view also gets version or entry preview details.
                System.Collections.Generic.Dictionary<string, object> props = new System.Collections.Generic.Dictionary<string, object>();
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                WebAccess.Common.ConnectionManager connectionManager = WASession.ConnectionManager;
                LFSO91Lib.LFDatabase db = WebAccess.Common.UtilClass.CloneDatabase(connectionManager.GetRepositoryByName(repoName));
                LFSO91Lib.LFServer server = db.Server;

                // root entry
                if (entryId == 1)
                {
                    bool loggedin = WebAccess.Common.ConnectionManager.IsLoggedIn(db);
                    props["loggedin"] = loggedin;
                    props["name"] = db.Name;
                    props["type"] = WebAccess.Resources.StringTable.GetString("ROOT_FOLDER");
                    // add stats
                    props["serverName"] = (server.Name);
                    props["serverVersion"] = (server.Version);
                    if (!loggedin) return props;
                }
                else if (entryId == -1 /* recycle bin */ )
                {
                    props["path"] = db.Name + "\\" + WebAccess.Resources.StringTable.GetString("RECYCLE_BIN");
                    props["name"] = db.Name; ;
                    props["type"] = WebAccess.Resources.StringTable.GetString("RECYCLE_BIN");
                    return props;
                }

                // The entry is read with ShortcutOption.Default, so a shortcut is described as
                // itself here; AddEntryPreviewProps resolves it later for type and size.
                LFSO91Lib.ILFEntry en = WASession.OpenEntries.GetEntry(repoName, entryId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Default);

                // if the entry is not root, refetch everything - #NEW_USER
                if (en.ID != 1)
                {
                    props["name"] = en.DisplayName;
                    props["loggedin"] = true;
                }
                // Preview details are added only with the view right; without it only the name and
                // logged-in state are returned.
                if (en.EffectiveRights.get_HasRight(LFSO91Lib.Access_Right.LFSO_ACCESS_RIGHT_VIEW) == true)
                {
                    // A positive version number describes that version instead of the entry.
                    if (versionNum > 0)
                    {
                        LFSO91Lib.ILFDocument doc = en as LFSO91Lib.ILFDocument;
                        LFSO91Lib.LFDocumentVersion v = doc.VersionControlInfo.VersionHistory.get_VersionByNumber(versionNum);
                        AddVersionPreviewProps(props, v);
                    }
                    else
                    {
                        AddEntryPreviewProps(props, en, rootid);
                    }
                }

                return props;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Adds path, creator, modified date, a ticks hash, type and size to the preview. Path,
        /// creator and dates come from the entry itself, while type and size come from a shortcut's
        /// target.
        /// </summary>
        private void AddEntryPreviewProps(System.Collections.Generic.Dictionary<string, object> props, LFSO91Lib.ILFEntry entry, int rootid)
        {
            LFSO91Lib.ILFDatabase db = entry.Database;
            LFSO91Lib.Entry_Type entryType = entry.EntryType;

            string creatorName = entry.CreatorName;

            string path = null;
            // With rootid above 1, the path is built from breadcrumb labels, from the node whose
            // id equals rootid to the end of the array, each followed by a backslash. If no node
            // matches, k stays 0 and all nodes are used.
            if (rootid > 1)
            {
                path = "";
                BreadCrumbService fts = new BreadCrumbService();
                System.Collections.Generic.Dictionary<string, object>[] pnfts = fts.GetPathNodesToRoot(db.Name, entry.ID);
                int targetID = rootid;
                int k = 0;
                for (int i = 0; i < pnfts.Length; i++)
                {
                    if ((int)pnfts[i]["id"] == targetID)
                    {
                        k = i;
                        break;
                    }
                }
                for (int j = k; j < pnfts.Length; j++)
                {
                    path += (string)pnfts[j]["label"] + "\\";
                }
            }
            else
            {
                // Otherwise the path is the repository name followed directly by the entry's full
                // path.
                path = db.Name + entry.FullPath;
            }
            // Trailing backslashes are removed, so a built path "A\B\" becomes "A\B".
            path = path.TrimEnd('\\');

            props["path"] = path;
            // A missing creator is shown as "---".
            props["creator"] = (creatorName == null ? "---" : creatorName);
            props["modified"] = WebAccess.Common.Util.DateTimeUtil.GetLongDateTimeString(entry.LastChanged);
            // ticks is the hash code of the LastChanged tick count written as a string, not the
            // ticks themselves.
            props["ticks"] = entry.LastChanged.Ticks.ToString().GetHashCode();

            if (entryType == LFSO91Lib.Entry_Type.FT_SHORTCUT)
            {
                entry = (entry as LFSO91Lib.ILFShortcut).EntryReferenced as LFSO91Lib.ILFEntry;
                entryType = entry.EntryType;
            }

            props["type"] = WebAccess.Resources.StringTable.ColumnToString(entryType, LFSO91Lib.Column_Type.COL_TYPE);

            // add all aggregate information now
            switch (entryType)
            {
                case LFSO91Lib.Entry_Type.FT_DOCUMENT:
                    LFSO91Lib.ILFDocument doc = entry as LFSO91Lib.ILFDocument;
                    // Documents report their page count and, when they have pages, a thumbnail URL
                    // for page 1.
                    int pageCount = doc.PageCount;
                    props["size"] = string.Format(WebAccess.Resources.StringTable.GetString("X_PAGES_FORMATTER"), pageCount.ToString());

                    if (pageCount > 0)
                        props["image"] = string.Format("Thumbnail.aspx?repoName={0}&documentId={1}&pageNum=1", db.Name, entry.ID);

                    break;

                case LFSO91Lib.Entry_Type.FT_FOLDER:
                    int entryId = entry.ID;
                    LFSO91Lib.LFFolder folder = entry as LFSO91Lib.LFFolder;
                    // Folders and series report their folder and document counts from
                    // get_Stats(false).
                    LFSO91Lib.LFFolderStats folderStats = folder.get_Stats(false);
                    int numberOfFolders = folderStats.NumberOfFolders;
                    int numberOfDocuments = folderStats.NumberOfDocuments;

                    props["size"] = string.Format(WebAccess.Resources.StringTable.GetString("X_FOLDERS_Y_DOCUMENTS"), numberOfFolders.ToString(), numberOfDocuments.ToString());

                    break;

                case LFSO91Lib.Entry_Type.FT_SERIES:
                    LFSO91Lib.LFFolder series = entry as LFSO91Lib.LFFolder;
                    LFSO91Lib.LFFolderStats statsSeries = series.get_Stats(false);
                    int folderCount = statsSeries.NumberOfFolders;
                    int documentCount = statsSeries.NumberOfDocuments;

                    props["size"] = string.Format(WebAccess.Resources.StringTable.GetString("X_FOLDERS_Y_DOCUMENTS"), folderCount.ToString(), documentCount.ToString());

                    break;
            }
        }

        [WAWebMethod]
        public bool HasChanged(string repoName, int entryId, DateTime jsTicks)
        {
            try
            {
                // Compares the entry's LastChanged, in UTC, with the client's time shifted by the
                // browser offset and the repository offset kept in the session. Returns true when
                // the entry changed later.
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                WebAccess.Common.ConnectionManager connectionManager = WASession.ConnectionManager;
                LFSO91Lib.LFDatabase db = connectionManager.GetRepositoryByName(repoName, false);
                LFSO91Lib.ILFEntry en = db.GetEntryByID(entryId) as LFSO91Lib.ILFEntry;
                DateTime sqlTicks = en.LastChanged;
                sqlTicks = sqlTicks.ToUniversalTime();

                DateTime jsticks = jsTicks;

                // normalize the javascript time of last change for the time zone offset - 
                // timeOfLastChange = browserTimeZoneOffset + WebAccessOffset + LFSlifespanOfLastChangeInserver
                jsticks = jsticks.Add(WASession.WebAccess_Browser_TimeOffset);
                // The repository is looked up again to get the LFS-to-WA offset for this
                // connection.
                jsticks = jsticks.Add(WASession.GetLFS_WAOffset(connectionManager.GetRepositoryByName(repoName)));

                jsticks.ToUniversalTime();

                // Strictly later: equal times return false.
                return sqlTicks > jsticks;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        private void AddVersionPreviewProps(System.Collections.Generic.Dictionary<string, object> props, LFSO91Lib.ILFDocumentVersion version)
        {
            // Adds the version's type, creation date, creator, page-count size and change
            // description, plus a thumbnail URL for page 1 of that version when it has pages.
            LFSO91Lib.ILFDatabase db = version.Database;

            int versionNum = version.VersionNumber;
            LFSO91Lib.LFDocumentPageStats pageStats = version.PageStats;

            props["type"] = (WebAccess.Resources.StringTable.GetString("DOCUMENT_VERSION"));
            props["created"] = (WebAccess.Common.Util.DateTimeUtil.GetLongDateTimeString(version.CreateDate));
            props["creator"] = (version.CreatorName == null ? "---" : version.CreatorName);
            props["size"] = (string.Format(WebAccess.Resources.StringTable.GetString("X_PAGES_FORMATTER"), pageStats.PageCount));
            props["changes"] = (WebAccess.Common.VersioningManager.GetVersionChangesString(version));

            if (pageStats.PageCount > 0)
                props["image"] = (string.Format("Thumbnail.aspx?repoName={0}&documentId={1}&versionNum={2}&pageNum=1", db.Name, version.EntryID, version.VersionNumber));
        }

        private static void ReportAuditDeletePageRangeEvent(WebAccess.Common.Repository repo, LFSO91Lib.LFDocument doc,
            int auditReasonID, string auditComment, string pageRange)
        {
            // Same reason-matching pattern as ReportAuditViewPageUseLIGSEvent, for a deleted page
            // range.
            LFSO91Lib.Audit_Event eventType = LFSO91Lib.Audit_Event.LFSO_AUDIT_EVENT_DELETE_PAGE_RANGE;
            LFSO91Lib.LFAuditEvent a = new LFSO91Lib.LFAuditEventClass();

            LFSO91Lib.ILFCollection auditReasons = repo.Conn.GetAvailableAuditReasons(eventType);
            foreach (LFSO91Lib.LFAuditReason i in auditReasons)
            {
                if (i.ID == auditReasonID)
                {
                    a.SetAuditReason(i);
                    break;
                }
            }
            a.PageRange = pageRange;
            a.EventType = eventType;

            // this call will throw exceptions
            a.ReportAuditEvent(doc, auditComment);
        }
        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> CopyAsNewDocument(string repoName, int origDocumentId, string newDocPath, string newDocName)
        {
            try
            {
                // Copies a document, with its metadata and its parent's clearance level, into the
                // folder at newDocPath; the original name is kept when newDocName is null or
                // empty. Returns status 0 with the new ID, name and folder path. With no
                // newDocPath, folder stays null and newDocPath comes back as null.
                System.Collections.Generic.Dictionary<string, object> retval = new System.Collections.Generic.Dictionary<string, object>();
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDocument origDoc = (LFSO91Lib.LFDocument)WASession.OpenEntries.GetEntry(repoName, origDocumentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);
                LFSO91Lib.LFFolder folder = null;
                if (!string.IsNullOrEmpty(newDocPath))
                {
                    LFSO91Lib.LFDatabase db;
                    db = WASession.ConnectionManager.GetRepositoryByName(repoName);
                    folder = (LFSO91Lib.LFFolder)db.GetEntryByPath(newDocPath);
                }
                LFSO91Lib.LFDocument newDoc = new LFSO91Lib.LFDocumentClass();
                // The two copy options are combined with a bitwise OR.
                int copyOptions = (int)LFSO91Lib.Copy_Options.LFS_COPY_OPTION_COPY_PARENT_CLEARANCE_LEVEL | (int)LFSO91Lib.Copy_Options.LFS_COPY_OPTION_COPY_METADATA;
                newDoc.CreateCopyOfEx((LFSO91Lib.ILFEntry)origDoc, (newDocName == null || newDocName =="") ? origDoc.Name : newDocName, folder, copyOptions);
                int newDocID = newDoc.ID;
                string newDocname = newDoc.Name;
                // ID and name are read before the new document object is disposed.
                newDoc.Dispose();
                retval["status"] = 0;
                retval["newDocID"] = newDocID;
                retval["newDocName"] = newDocname;
                retval["newDocPath"] = folder == null ? null : folder.FullPath;
                if (folder != null)
                    folder.Dispose();
                return retval;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        #region GetThumbnailMethods
        [WAWebMethod]
        public System.Collections.Generic.Dictionary<string, object> TC_Callback(string repoName, int documentId, int verNum)
        {
            try
            {
                // Returns the page count, per-page image flags and a uniqVal for the thumbnail
                // strip of a document or one of its versions; returns null when the session has no
                // pages for it.
                WebAccess.Common.Util.WebAccessSession WASession = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                WebAccess.Common.Repository repo = WASession.ConnectionManager.GetRepositoryByNameEx(repoName);
                LFSO91Lib.LFDatabase db = repo.DB;

                // the document ID may be a shortcut
                documentId = WASession.OpenEntries.GetEntry(repoName, documentId, WebAccess.Common.Util.OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic).ID;

                // documentId now holds a shortcut target's ID, so pages and uniqVal refer to the
                // target.
                LFSO91Lib.LFDocumentPages pages = WASession.GetPages(repoName, documentId, verNum);

                if (pages == null)
                {
                    // playlists may not have pages
                    return null;
                }

                LFSO91Lib.LFDocument doc = pages.Document as LFSO91Lib.LFDocument;

                LFSO91Lib.LFDocumentPageStats pageStats = null;
                // For a positive version both pages and statistics come from that version;
                // otherwise they come from the current document.
                if (verNum > 0)
                {
                    LFSO91Lib.LFDocumentVersion v = doc.VersionControlInfo.VersionHistory.get_VersionByNumber(verNum);
                    pages = v.Pages;
                    pageStats = v.PageStats;
                }
                else
                {
                    pages = doc.Pages;
                    pageStats = doc.PageStats;
                }

                System.Collections.Generic.Dictionary<string, object> ret = this.ThumbnailCallbackHelper(pages, pageStats);
                ret.Add("uniqVal", GetDocumentUniqVal(repo, verNum, doc, pageStats));
                return ret;
            }
            catch (System.Exception e)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(e);
            }
        }

        private System.Collections.Generic.Dictionary<string, object> ThumbnailCallbackHelper(LFSO91Lib.LFDocumentPages pages, LFSO91Lib.LFDocumentPageStats pageStats)
        {
            // Builds "pagecount" as a string and "imageflags" as one bool per page. When every
            // page has an image, the flags are all true without touching the pages; otherwise each
            // page's ImageSize decides. With no statistics the count is "0" and the flags are
            // null.
            System.Collections.Generic.Dictionary<string, object> ret = new System.Collections.Generic.Dictionary<string, object>();

            if (pageStats != null)
            {
                int count = pageStats.PageCount;

                System.Collections.Generic.List<bool> imageFlags = new System.Collections.Generic.List<bool>(count);

                // faster way to check if all pages have images
                if (count == pageStats.ImageCount)
                {
                    for (int i = 0; i < count; i++)
                    {
                        imageFlags.Add(true);
                    }
                }
                else
                {
                    if (pages != null)
                    {
                        foreach (LFSO91Lib.LFPage page in pages)
                        {
                            // A page counts as having an image when its ImageSize is above 0.
                            imageFlags.Add(page.ImageSize > 0 ? true : false);
                        }
                    }
                }

                ret["pagecount"] = count.ToString();
                ret["imageflags"] = imageFlags.ToArray();
            }
            else
            {
                ret["pagecount"] = "0";
                ret["imageflags"] = null;
            }

            return ret;
        }

        #endregion

        /// <summary>
        /// Change sent by the client during a save. PerformGeneralChanges acts only on Property
        /// "rotation", whose Value must parse as an integer.
        /// </summary>
        public class GeneralChange
        {
            public string Property;
            public string Value;
        }

        /// <summary>
        /// Client hint for extending a linked annotation over newly typed words. annType must match
        /// the annotation's type, and start and end give the hinted character range in the new
        /// text. For highlights, color must also match byte by byte, with color[0] the lowest byte
        /// of the annotation's color.
        /// </summary>
        public class AnnotationHelpInfo
        {
            public LFSO91Lib.Annotation_Type annType;
            public int start;
            public int end;
            public int[] color;
            public bool disabled;
        }

        /// <summary>
        /// Page description returned by InitializePage, and by RenewToken with only the two token
        /// fields set. NextPageID "-1" means no usable next page, CalculatedZoomLevel is in
        /// hundredths of a percent, and the LIGS strings are empty when the bitmap cache is used.
        /// </summary>
        public class PageInfo
        {
            public int PageNum;
            public string PageID;
            public string NextPageID;
            /// <summary>
            /// ImageWidth and ImageHeight are the dpi-adjusted pixel sizes, swapped for 90 and 270
            /// degree rotations.
            /// </summary>
            public int ImageWidth;
            public int ImageHeight;
            public int Rotation;
            public int NextRotation;
            public int Xdpi;
            public int Ydpi;
            public bool Empty;
            public bool ImageChecksumInvalid;
            public int CalculatedZoomLevel;
            public bool OnLockedVolume;
            public bool UseLIGS;
            public string LIGSBaseURL;
            /// <summary>
            /// LIGSPassbook and LIGSImagePageInfo hold the encrypted tokens from
            /// GetPassbookInfoString and GetImagePageInfoString.
            /// </summary>
            public string LIGSPassbook;
            public string LIGSImagePageInfo;
            public int LIGSTimeoutMinutes;
            public bool LoadTestModeEnabled;
            public string RepoGuid;
            public string ImageETag;
            public string WX_LT_SeeThroughRedactions;
            public string WX_LT_Watermarks;
        }
    }
}
