/*
 * Exposes web methods for the version features of repository documents: deleting versions, putting
 * documents under version control, check-in and check-out, reverting, editing a version's labels
 * and comment, reading history and diffs, and starting multi-step operations that are named by a
 * token. Most methods get the per-request WebAccessSession, open each entry by repository name and
 * id through its OpenEntries, and then act on the entry's LFVersionControlInfo. Exceptions that
 * reach a web method's outer handler go through ErrorHandler.Standardize before being rethrown.
 * Several methods label the newest version by reading the history at index Count and passing that
 * version to VersionDetailsUpdater. The version-all flow is StartVersionAll, which returns a
 * token, then repeated VersionNextDocument calls with it until no documents remain, at which point
 * the operation is disposed.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;


namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// Request handler whose WAWebMethod methods are the callable operations; it implements
    /// IReadOnlySessionState so ASP.NET provides read-only session state, which the session and
    /// connection-manager lookups read.
    /// </summary>
    public class VersioningService : BaseWAIHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        /// Deletes the given version of the document or version control package               
        [WAWebMethod]
        public bool DeleteVersion(string repoName, int documentId, int[] versionNums, string note, int auditReasonId, string auditComment)
        {

            // Returns true only when the entry opens and is already under version control; a
            // missing entry or an unversioned document returns false and deletes nothing, and an
            // empty versionNums array still returns true for a versioned document.
            try
            {
                WebAccessSession wa = WebAccessSession.GetSessionObject();

                // The result is cast to LFDocument, so an entry that is not a document makes the
                // cast throw, and the outer catch standardizes that exception.
                LFSO91Lib.LFDocument entry = (LFSO91Lib.LFDocument)wa.OpenEntries.OpenEntry(
                    repoName,
                    documentId,
                    OpenOption.Default,
                    ShortcutOption.Semantic);

                // The Repository wrapper is fetched only for the audit helper, which needs its
                // connection to list the available audit reasons.
                Repository repo = wa.ConnectionManager.GetRepositoryByNameEx(repoName);

                if (entry != null)
                {

                    LFSO91Lib.LFVersionControlInfo v = entry.VersionControlInfo;
                    if (v.IsVersionControlled)
                    {
                        foreach (int versionNum in versionNums)
                        {
                            // A reason id of zero or less reports no audit event. With a positive
                            // id, each version gets one event reported just before its deletion,
                            // so for versionNums {3, 5} the order is event 3, delete 3, event 5,
                            // delete 5, and a throw at any step leaves the earlier deletions in
                            // place.
                            if (auditReasonId > 0)
                            {
                                ReportAuditDeleteVersionEvent(repo, entry, auditReasonId,
                                    auditComment, versionNum);
                            }
                            v.DeleteRevision(versionNum, note);
                        }
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// Reports Version File Deletion event and adds the audit reason to the given document
        private static void ReportAuditDeleteVersionEvent(
            Repository repo,
            LFSO91Lib.LFDocument doc,
            int auditReasonId,
            string auditComment,
            int versionNum
            )
        {
            // Builds one version-file-delete audit event for a single version number and reports
            // it against the document with the given comment.
            LFSO91Lib.Audit_Event eventType = LFSO91Lib.Audit_Event.AET_Version_File_Delete;
            LFSO91Lib.LFAuditEvent auditEvent = new LFSO91Lib.LFAuditEventClass();
            // Only the reasons the connection offers for this event type are searched, so the id
            // is matched within that set.
            LFSO91Lib.ILFCollection auditReasons = repo.Conn.GetAvailableAuditReasons(eventType);

            // The first reason with a matching ID is attached; if none matches, the loop ends
            // without setting a reason and the event is still reported.
            foreach (LFSO91Lib.LFAuditReason reason in auditReasons)
            {
                if (reason.ID == auditReasonId)
                {
                    auditEvent.SetAuditReason(reason);
                    break;
                }
            }

            auditEvent.EventType = eventType;
            auditEvent.Version = versionNum;
            auditEvent.ReportAuditEvent(doc, auditComment);
        }


        /// Puts multiple entries under version control at once
        [WAWebMethod]
        public bool PutUnderVersionControl(string repoName, int[] documentIds, string comment, string[] labels)
        {

            // Handles documentIds in order and returns false at the first id that does not open;
            // documents handled before it keep their changes, and an empty array returns true.
            try
            {
                WebAccessSession wa = WebAccessSession.GetSessionObject();

                foreach (int documentId in documentIds)
                {

                    LFSO91Lib.LFDocument oper = (LFSO91Lib.LFDocument)wa.OpenEntries.OpenEntry(
                        repoName,
                        documentId,
                        OpenOption.Default,
                        ShortcutOption.Semantic);

                    if (oper != null)
                    {

                        // A null or empty comment leaves the field as it is. A non-empty comment
                        // is saved even on documents that are already versioned, because this step
                        // comes before the version-control test.
                        if (!string.IsNullOrEmpty(comment))
                        {
                            // if a comment was passed in, set the document's comment field
                            oper.Comment = comment;
                            oper.Update();
                        }
                        LFSO91Lib.LFVersionControlInfo v = oper.VersionControlInfo;
                        // Documents that are already under version control are skipped without an
                        // error and count as handled.
                        if (!v.IsVersionControlled)
                        {
                            v.PutUnderVersionControl();
                            LFSO91Lib.LFVersionHistory verHist = v.VersionHistory;
                            // The history is read after PutUnderVersionControl, so the labels go
                            // onto the version that call just made, found at index Count.
                            LFSO91Lib.LFDocumentVersion docVer = verHist[verHist.Count];
                            VersionDetailsUpdater vdu = new VersionDetailsUpdater(docVer);
                            vdu.Update(labels, null, true);
                        }

                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }


        /// <summary>
        /// Returns true only when the document opened and was not yet versioned; it is then put
        /// under version control and checked out, in that order. A missing entry or an already
        /// versioned one returns false and changes nothing.
        /// </summary>
        [WAWebMethod]
        public bool PutUnderVersionControlAndCheckOut(string repoName, int documentId)
        {

            try
            {
                WebAccessSession wa = WebAccessSession.GetSessionObject();

                LFSO91Lib.LFDocument oper = (LFSO91Lib.LFDocument)wa.OpenEntries.OpenEntry(
                    repoName,
                    documentId,
                    OpenOption.Default,
                    ShortcutOption.Semantic);

                if (oper != null)
                {
                    LFSO91Lib.LFVersionControlInfo v = oper.VersionControlInfo;
                    if (!v.IsVersionControlled)
                    {
                        v.PutUnderVersionControl();
                        v.CheckOut();

                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }

        }

        /// <summary>
        /// Checks in the document if it is checked out, after optionally writing the comment, and
        /// then labels its newest version.
        /// </summary>
        [WAWebMethod]
        public bool SaveNewVersion(string repoName, int documentId, string comment, string[] labels)
        {

            try
            {
                WebAccessSession wa = WebAccessSession.GetSessionObject(HttpContext.Current.Session);

                ConnectionManager conMgr = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);

                // GetEntry with ShortcutOption.Default is used here, where the methods above use
                // OpenEntry with ShortcutOption.Semantic.
                LFSO91Lib.LFDocument oper = (LFSO91Lib.LFDocument)wa.OpenEntries.GetEntry(
                    repoName,
                    documentId,
                    OpenOption.Default,
                    ShortcutOption.Default);

                // Nothing is changed while another user holds the document's persistent lock, yet
                // the method still returns true.
                if (!oper.PLockData.IsLocked || oper.PLockData.IsOwnedByMe)
                {

                    LFSO91Lib.LFVersionControlInfo v = oper.VersionControlInfo;
                    // Only null skips the write here, so an empty string clears the field;
                    // PutUnderVersionControl skips empty comments as well as null ones.
                    if (comment != null)
                    {
                        // if a comment was passed in, set the document's comment field
                        // so the new version shows the same comment.
                        oper.Comment = comment;
                        oper.Update();
                    }
                    // CheckIn runs only for a document that is checked out; otherwise the labels
                    // are still applied to the current newest version.
                    if (v.IsCheckedOut)
                    {
                        v.CheckIn(0);
                    }

                    if (labels != null && labels.Length > 0)
                    {
                        LFSO91Lib.LFVersionHistory verHist = v.VersionHistory;
                        LFSO91Lib.LFDocumentVersion docVer = verHist[verHist.Count];
                        VersionDetailsUpdater vdu = new VersionDetailsUpdater(docVer);
                        vdu.Update(labels, null, true);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }

            // True comes back from every path that does not throw, including a lock held by
            // another user and a document that was not checked out.
            return true;
        }


        /// <summary>
        /// Reverts a versioned document to versionNum by checking it out, replacing its content
        /// from that version and checking it in again, with a temporary comment naming the version.
        /// </summary>
        [WAWebMethod]
        public bool RevertToVersion(string repoName, int documentId, int versionNum, bool flag)
        {

            try
            {
                WebAccessSession wa = WebAccessSession.GetSessionObject();

                LFSO91Lib.LFDocument oper = (LFSO91Lib.LFDocument)wa.OpenEntries.OpenEntry(
                    repoName,
                    documentId,
                    OpenOption.Default,
                    ShortcutOption.Semantic);

                if (oper != null)
                {
                    LFSO91Lib.LFVersionControlInfo v = oper.VersionControlInfo;
                    // Reverting needs a versioned document that is not checked out; in any other
                    // state false is returned and nothing changes.
                    if (v.IsVersionControlled && !v.IsCheckedOut)
                    {
                        // The current comment is kept so the finally block can restore it once the
                        // temporary revert comment has been written and the check-in has run.
                        string origComment = oper.Comment;

                        try
                        {
                            v.CheckOut();
                            // string.Format fills the localized format with versionNum, so for
                            // versionNum 3 the number 3 is inserted where the format places its
                            // first argument.
                            string revertedComment = StringTable.GetString("REVERTED_TO_VERSION_X_FORMATTER");
                            oper.Comment = string.Format(revertedComment, versionNum);
                            oper.Update();

                            // flag selects the call: false uses RevertToRevision, and true uses
                            // RevertToRevisionEx with lRevertOverWriteTempFlag.
                            if (!flag)
                            {
                                v.RevertToRevision(versionNum);
                            }
                            else
                            {
                                v.RevertToRevisionEx(versionNum, (int)LFSO91Lib.RevertToRevision1Flags.lRevertOverWriteTempFlag);
                            }
                            v.CheckIn(0);
                        }
                        catch (Exception e)
                        {
                            // On any failure after the try starts, the check-out is undone before
                            // the exception is standardized and rethrown; the outer catch then
                            // standardizes it a second time.
                            v.UndoCheckOut();
                            throw ErrorHandler.Standardize(e);
                        }
                        finally
                        {
                            // Runs after the inner catch as well, so the saved comment is written
                            // back whether the revert succeeded or failed.
                            oper.Comment = origComment;
                            oper.Update();
                        }

                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }


        /// <summary>
        /// Checks in the specified entries, applying the given comment and labels.
        /// </summary>
        /// <param name="args">
        /// Repository, ids of the entries to check in, comment and labels.
        /// If the comment is null, entries keep their existing comment field.
        /// If no labels are given, no label will be applied.
        /// </param>
        [WAWebMethod]
        public int[] VersioningCheckIn(VersioningCheckInOutParameters args)
        {
            // Holds the ids that this session had checked out and then checked in; the returned
            // array keeps the order of args.EntryIds.
            List<int> entriesSuccessfullyCheckedIn = new List<int>();
            try
            {
                WebAccessSession wa = WebAccessSession.GetSessionObject();
                ConnectionManager conMgr = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);

                foreach (int entryId in args.EntryIds)
                {

                    LFSO91Lib.LFDocument oper = (LFSO91Lib.LFDocument)wa.OpenEntries.GetEntry(
                        args.Repository,
                        entryId,
                        OpenOption.Default,
                        ShortcutOption.Default);

                    // An entry with any persistent lock, including one held by this user, is
                    // skipped entirely and left out of the result; SaveNewVersion, by contrast,
                    // lets the owner through.
                    if (!oper.PLockData.IsLocked)
                    {
                        LFSO91Lib.LFVersionControlInfo v = oper.VersionControlInfo;
                        // The state is captured before CheckIn, so the comment write and the
                        // result both follow the state the entry had at the start of the call
                        // rather than after the check-in.
                        bool wasCheckedOutByMe = v.IsCheckedOutByMe;
                        if (wasCheckedOutByMe)
                        {
                            if (args.Comment != null)
                            {
                                // if a comment was passed in, set the document's comment field
                                // so the new version shows the same comment.
                                oper.Comment = args.Comment;
                                oper.Update();
                            }

                            v.CheckIn(0);
                        }

                        // Labels go onto the newest version even when this user had not checked
                        // the entry out, so an entry can receive labels yet be missing from the
                        // returned ids.
                        if (args.Labels != null && args.Labels.Length > 0)
                        {
                            LFSO91Lib.LFVersionHistory verHist = v.VersionHistory;
                            LFSO91Lib.LFDocumentVersion docVer = verHist[verHist.Count];
                            VersionDetailsUpdater vdu = new VersionDetailsUpdater(docVer);
                            vdu.Update(args.Labels, null, true);
                        }

                        if (wasCheckedOutByMe)
                        {
                            entriesSuccessfullyCheckedIn.Add(entryId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception on any entry aborts the whole call, so the collected ids are not
                // returned while the earlier check-ins stay in effect.
                throw ErrorHandler.Standardize(ex);
            }

            return entriesSuccessfullyCheckedIn.ToArray();
        }

        /// <summary>
        /// Unlocks, comments, versions and labels each entry. A failure on one entry is caught
        /// without any report and the loop moves to the next, and the method returns nothing that
        /// says which entries succeeded.
        /// </summary>
        [WAWebMethod()]
        public void VersioningCheckInWithUnlock(VersioningCheckInOutParameters args)
        {
            try
            {
                WebAccessSession wa = WebAccessSession.GetSessionObject();
                ConnectionManager conMgr = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);

                foreach (int entryId in args.EntryIds)
                {
                    try
                    {
                        LFSO91Lib.LFDocument oper = (LFSO91Lib.LFDocument)wa.OpenEntries.GetEntry(
                            args.Repository,
                            entryId,
                            OpenOption.Default,
                            ShortcutOption.Default);

                        // if pessimistically locked by current user, unlock it first
                        LFSO91Lib.LFPLockData pLockData = oper.PLockData;
                        // Only a persistent lock held by this user is released; a lock held by
                        // someone else stays set and the steps below still run.
                        if (pLockData.IsLocked && pLockData.IsOwnedByMe)
                        {
                            pLockData.IsLocked = false;
                            pLockData.Update();
                        }

                        string origComment = oper.Comment;

                        LFSO91Lib.LFVersionControlInfo v = oper.VersionControlInfo;

                        // args.Comment is written for every entry, including when it is null, and
                        // this happens before the version-control test below.
                        oper.Comment = args.Comment;
                        oper.Update();

                        // There are three cases. A versioned entry checked out by another user is
                        // skipped with continue, after its comment has already been changed. A
                        // versioned entry that is not checked out is checked out and immediately
                        // checked in. An unversioned entry is put under version control instead.
                        if (v.IsVersionControlled)
                        {
                            if (v.IsCheckedOut)
                            {
                                if (!v.IsCheckedOutByMe)
                                    continue;
                            }
                            else
                            {
                                v.CheckOut();
                            }
                            v.CheckIn(0);
                        }
                        else
                        {
                            v.PutUnderVersionControl();
                        }

                        // After either branch the newest version gets args.Labels, which are
                        // passed as given even when null or empty.
                        LFSO91Lib.LFVersionHistory verHist = v.VersionHistory;
                        LFSO91Lib.LFDocumentVersion docVer = verHist[verHist.Count];
                        VersionDetailsUpdater vdu = new VersionDetailsUpdater(docVer);
                        vdu.Update(args.Labels, null, true);

                        try
                        {
                            // The comment field is set to an empty string once the labels are
                            // applied; a failure here is ignored so it does not end this entry's
                            // processing.
                            oper.Comment = "";
                            oper.Update();
                        }
                        catch (Exception)
                        {
                            // ignore
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }
        // Checks out the specified entries
        [WAWebMethod]
        public int[] VersioningCheckOut(VersioningCheckInOutParameters args)
        {
            // Returns the ids that end up checked out by this session, including ones it already
            // held; entriesNeedCleanUp lists only the check-outs made by this call, so that they
            // can be undone on failure.
            List<int> entriesSuccessfullyCheckedOut = new List<int>();
            List<LFSO91Lib.LFVersionControlInfo> entriesNeedCleanUp = new List<LFSO91Lib.LFVersionControlInfo>();

            try
            {
                WebAccessSession wa = WebAccessSession.GetSessionObject();
                ConnectionManager conMgr = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
                LFSO91Lib.LFDatabase repos = conMgr.GetRepositoryByName(args.Repository);

                LFSO91Lib.LFDocument oper;
                foreach (int entryId in args.EntryIds)
                {
                    oper = (LFSO91Lib.LFDocument)wa.OpenEntries.GetEntry(
                        args.Repository,
                        entryId,
                        OpenOption.Default,
                        ShortcutOption.Semantic);

                    LFSO91Lib.LFVersionControlInfo v = oper.VersionControlInfo;
                    // CheckOut is tried only when this user does not hold the entry, and the
                    // second test confirms the result, so an entry that is still not held by this
                    // user is left out of the returned ids.
                    if (!v.IsCheckedOutByMe)
                    {
                        v.CheckOut();
                        entriesNeedCleanUp.Add(v);
                    }

                    if (v.IsCheckedOutByMe)
                    {
                        entriesSuccessfullyCheckedOut.Add(entryId);
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure, every check-out this call made is undone, each inside its own
                // try so that one failed undo does not stop the others. Entries that were checked
                // out before the call are untouched, and an entry whose CheckOut threw was never
                // added to the list.
                foreach (LFSO91Lib.LFVersionControlInfo info in entriesNeedCleanUp)
                {
                    try
                    {
                        info.UndoCheckOut();
                    }
                    catch
                    { }
                }

                throw ErrorHandler.Standardize(ex);
            }

            return entriesSuccessfullyCheckedOut.ToArray();
        }

        /// Undo check out the specified entries
        [WAWebMethod]
        public int[] VersioningUndoCheckOut(VersioningCheckInOutParameters args)
        {
            // The ids come back in request order; any exception aborts the call, and the
            // check-outs already undone stay undone.
            List<int> entriesSuccessfullyUndoCheckedOut = new List<int>();

            try
            {
                WebAccessSession wa = WebAccessSession.GetSessionObject();
                ConnectionManager conMgr = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);

                LFSO91Lib.LFDocument oper;
                foreach (int entryId in args.EntryIds)
                {
                    oper = (LFSO91Lib.LFDocument)wa.OpenEntries.GetEntry(
                        args.Repository,
                        entryId,
                        OpenOption.Default,
                        ShortcutOption.Semantic);

                    LFSO91Lib.LFVersionControlInfo v = oper.VersionControlInfo;

                    // Undo is done only for a checkout this user holds; one held by another
                    // user is left as it is.
                    bool wasCheckedOutByMe = v.IsCheckedOutByMe;
                    if (wasCheckedOutByMe)
                    {
                        v.UndoCheckOut();
                    }

                    if (wasCheckedOutByMe)
                    {
                        entriesSuccessfullyUndoCheckedOut.Add(entryId);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }

            return entriesSuccessfullyUndoCheckedOut.ToArray();
        }

        /// Set children's auto create version on when checkin document
        [WAWebMethod]
        public string SetAutoVersionChildren(string repoName, int[] folderIds, bool autoVersion, bool applySubfolders)
        {
            try
            {
                LFSO91Lib.LFDatabase repo = ConnectionManager.GetConnectionManager(HttpContext.Current.Session).GetRepositoryByName(repoName);
                // The work is handed to SetAutoVersionChildrenOperation, and only its Token string
                // is returned to the caller.
                SetAutoVersionChildrenOperation setAutoVersonChildrenOp = new SetAutoVersionChildrenOperation(repo, folderIds, autoVersion, applySubfolders);

                return setAutoVersonChildrenOp.Token;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }


        /// <summary>
        /// Argument object shared by the check-in, check-in-with-unlock, check-out and
        /// undo-check-out methods; only the two check-in methods read Comment and Labels.
        /// </summary>
        public class VersioningCheckInOutParameters
        {
            public int[] EntryIds { get; set; }
            public string Repository { get; set; }
            public string Comment { get; set; }
            public string[] Labels { get; set; }
        }

        /// <summary>
        /// State of a version-all operation sent back after each step: the token that resumes it,
        /// the id of the next document and a status message for the last one handled.
        /// </summary>
        public class VersionAllResponse
        {
            public string Token { get; set; }
            public int NextDocId { get; set; }
            public string StatusMsg { get; set; }

            /// <summary>
            /// The values are copied when the response is built, so a later step on the same
            /// operation does not change a response that already exists.
            /// </summary>
            public VersionAllResponse(VersionAllWithCommentOperation op)
            {
                NextDocId = op.NextDocumentId;
                StatusMsg = op.LastDocumentStatus;
                Token = op.Token;
            }
        }

        /// <summary>
        /// Public fields rather than properties, handed directly to VersionAllWithCommentOperation
        /// together with the repository found by name.
        /// </summary>
        public class StartVersionAllParams
        {
            public string Repository;
            public int[] FolderIds;
            public bool Recursive;
        }
        /// Starts a version all operation
        [WAWebMethod]
        public VersionAllResponse StartVersionAll(StartVersionAllParams args)
        {
            try
            {
                // Only the repository and folders are given at the start; the comment and labels
                // arrive later with each VersionNextDocument call.
                LFSO91Lib.LFDatabase repo = ConnectionManager.GetConnectionManager(HttpContext.Current.Session).GetRepositoryByName(args.Repository);

                VersionAllWithCommentOperation op = new VersionAllWithCommentOperation(repo, args.FolderIds, args.Recursive);
                return new VersionAllResponse(op);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Token must come from StartVersionAll or an earlier VersionNextDocument response;
        /// Comment, Labels and ApplyAll go together to SetCommentAndLabels.
        /// </summary>
        public class VersionNextDocumentParams
        {
            public string Token;
            public string Comment;
            public string[] Labels;
            public bool ApplyAll;
        }
        /// Resumes a version all operation. Checks in a document.
        [WAWebMethod]
        public VersionAllResponse VersionNextDocument(VersionNextDocumentParams args)
        {
            try
            {
                WebAccessSession wa = WebAccessSession.GetSessionObject();

                // The operation is looked up in this session by its token and cast with as to the
                // version-all type.
                VersionAllWithCommentOperation vwp = wa.GetAsynchronousOperation(args.Token) as VersionAllWithCommentOperation;
                vwp.SetCommentAndLabels(args.Comment, args.Labels, args.ApplyAll);

                // The response is built before Dispose, so it captures the final token, next id
                // and status while the operation is still live.
                VersionAllResponse response = new VersionAllResponse(vwp);

                if (!vwp.HasMoreDocuments)
                {
                    vwp.Dispose();
                }

                return response;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// Gathers version history
        [WAWebMethod]
        public VersionInformation[] VersioningHistory(string repoName, int documentId)
        {
            try
            {
                WebAccessSession wa = WebAccessSession.GetSessionObject();
                ConnectionManager conMgr = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);

                LFSO91Lib.LFDocument doc = (LFSO91Lib.LFDocument)wa.OpenEntries.GetEntry(
                    repoName,
                    documentId,
                    OpenOption.Default,
                    ShortcutOption.Default);

                // This method only opens the document; the static
                // VersioningManager.GetVersionHistories builds the history entries.
                return VersioningManager.GetVersionHistories(doc);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// Gets information on a specific revision
        [WAWebMethod]
        public VersionInformation[] SingleVersionInfo(string repoName, int documentId, int[] verNums)
        {
            try
            {
                WebAccessSession wa = WebAccessSession.GetSessionObject();
                ConnectionManager conMgr = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);

                LFSO91Lib.LFDocument doc = (LFSO91Lib.LFDocument)wa.OpenEntries.GetEntry(
                    repoName,
                    documentId,
                    OpenOption.Default,
                    ShortcutOption.Default);

                LFSO91Lib.LFVersionControlInfo vcInfo = doc.VersionControlInfo;
                LFSO91Lib.LFVersionHistory verHist = vcInfo.VersionHistory;

                // There is one slot for each requested number, so an empty verNums gives an empty
                // array.
                VersionInformation[] verInfos = new VersionInformation[verNums.Length];

                for (int i = 0; i < verNums.Length; i++)
                {
                    // Each requested number is looked up by version number in the history, and the
                    // result array keeps the order of verNums.
                    LFSO91Lib.LFDocumentVersion docVer = verHist.get_VersionByNumber(verNums[i]);
                    verInfos[i] = new VersionInformation(docVer, true);
                }
                return verInfos;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// Creates version diff report
        [WAWebMethod]
        public VersionDiffReport VersioningDiff(string repoName, int documentId, int previousVersionNum, int currentVersionNum)
        {
            try
            {
                WebAccessSession wa = WebAccessSession.GetSessionObject();
                ConnectionManager conMgr = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);

                LFSO91Lib.LFDocument doc = (LFSO91Lib.LFDocument)wa.OpenEntries.GetEntry(repoName,
                    documentId,
                    OpenOption.Default,
                    ShortcutOption.Default);

                // The two version numbers are passed in the order previous, current to the shared
                // VersioningManager instance, which builds the report.
                return VersioningManager.Instance.GetVersionDiffReport(doc, previousVersionNum, currentVersionNum);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Edits the labels and/or comment of one version. Failures that are handled are reported
        /// through the returned dictionary and do not throw; the label errors listed below are
        /// rethrown instead.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> EditDetails(string repoName, int documentId, int versionNum,
            bool labelChanged, string labelString, bool commentChanged, string commentString, bool forceChange)
        {
            try
            {
                // The dictionary always holds Success; a handled failure also adds ErrMsg, plus
                // ErrCode for COM errors, so a client reads Success first.
                var returnValue = new Dictionary<string, object>();

                WebAccessSession wa = WebAccessSession.GetSessionObject();
                ConnectionManager conMgr = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);

                LFSO91Lib.LFDocument doc = (LFSO91Lib.LFDocument)wa.OpenEntries.GetEntry(repoName,
                  documentId,
                  OpenOption.Default,
                  ShortcutOption.Default);

                LFSO91Lib.LFVersionControlInfo vcInfo = doc.VersionControlInfo;
                LFSO91Lib.LFVersionHistory verHist = vcInfo.VersionHistory;

                // The version is found by its version number, not by its position in the history.
                LFSO91Lib.LFDocumentVersion docVer = verHist.get_VersionByNumber(versionNum);

                // Success starts as true and any handled failure sets it to false; the label and
                // comment edits run independently, so one can fail while the other is still
                // applied.
                returnValue.Add("Success", true);

                if (labelChanged)
                {
                    // normalize return carriages
                    labelString = labelString.Replace("\r\n", "\n");
                    // Labels are one per line: \r\n is first turned into \n, then the string is
                    // split on \n with empty entries dropped, so "a\r\n\r\nb" yields the two
                    // labels a and b.
                    string[] labels = labelString.Split("\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                    try
                    {
                        // The existing labels are cleared before adding, so the list replaces them
                        // rather than merging; a failure partway leaves the version with only the
                        // labels added before it. forceChange goes to every AddLabel call.
                        docVer.ClearLabels();
                        foreach (var label in labels)
                        {
                            docVer.AddLabel(label, forceChange);
                        }

                    }
                    catch (System.Runtime.InteropServices.COMException ex)
                    {
                        // The COM error code is converted to the product error number. Label
                        // limit, truncation and length errors are rethrown to the outer catch,
                        // which standardizes them; any other COM error is logged and recorded in
                        // the dictionary.
                        int lfErrorCode = ErrorHandler.ConvertToLfError(ex.ErrorCode);
                        switch (lfErrorCode)
                        {
                            case (int)LFSO91Lib.LFErrorCode.AEC_LabelLimitReached:
                            case (int)LFSO91Lib.LFErrorCode.AEC_LabelTruncated:
                            case (int)LFSO91Lib.LFErrorCode.AEC_LabelTooLong:
                                throw ex;
                            default:
                                break;

                        }

                        Logger.LogMessage(Logger.LogLevel.Debug, ex.StackTrace);
                        Logger.LogException(ex);
                        returnValue["Success"] = false;
                        // ErrCode holds the same converted number, cast to LfErrorEnum.
                        LfErrorEnum errCode = (LfErrorEnum)ErrorHandler.ConvertToLfError(ex.ErrorCode);
                        returnValue.Add("ErrCode", errCode);
                        returnValue.Add("ErrMsg", ex.Message);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogMessage(Logger.LogLevel.Debug, ex.StackTrace);
                        Logger.LogException(ex);
                        returnValue["Success"] = false;
                        returnValue.Add("ErrMsg", ex.Message);
                    }
                }
                if (commentChanged)
                {
                    try
                    {
                        docVer.Comment = commentString;
                    }

                    catch (System.Runtime.InteropServices.COMException ex)
                    {
                        // The comment edit is checked against the same three label error codes as
                        // the label edit, and those are rethrown the same way.
                        int lfErrorCode = ErrorHandler.ConvertToLfError(ex.ErrorCode);
                        switch (lfErrorCode)
                        {
                            case (int)LFSO91Lib.LFErrorCode.AEC_LabelLimitReached:
                            case (int)LFSO91Lib.LFErrorCode.AEC_LabelTruncated:
                            case (int)LFSO91Lib.LFErrorCode.AEC_LabelTooLong:
                                throw ex;
                            default:
                                break;

                        }

                        Logger.LogMessage(Logger.LogLevel.Debug, ex.StackTrace);
                        Logger.LogException(ex);
                        returnValue["Success"] = false;
                        LfErrorEnum errCode = (LfErrorEnum)ErrorHandler.ConvertToLfError(ex.ErrorCode);
                        returnValue.Add("ErrCode", errCode);
                        returnValue.Add("ErrMsg", ex.Message);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogMessage(Logger.LogLevel.Debug, ex.StackTrace);
                        Logger.LogException(ex);
                        returnValue["Success"] = false;
                        returnValue.Add("ErrMsg", ex.Message);
                    }
                }

                return returnValue;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// returns true if labels in the array of label strings exist in other versions
        private static bool doesLabelExistsInOtherVersion(LFSO91Lib.LFVersionControlInfo versionControlInfo, LFSO91Lib.LFDocumentVersion docVersion, string[] labels)
        {
            // True when any given label appears somewhere in the history but not on docVersion.
            // For example, with labels {A, B}, A only on version 2, B nowhere and docVersion being
            // version 3, A makes the result true. A label found nowhere in the history is never
            // flagged.
            bool labelExists = false;
            List<string> allLabels = VersioningManager.GetAllLabels(versionControlInfo.VersionHistory);

            foreach (string label in labels)
            {
                if (allLabels.Contains(label))
                {
                    bool exist = IsLabelInVersion(docVersion, label);
                    if (!exist)
                    {
                        labelExists = true;
                    }
                }
            }
            return labelExists;
        }
        /// Check whether the given label in the current version
        private static bool IsLabelInVersion(LFSO91Lib.LFDocumentVersion docVersion, string curLabel)
        {
            bool success = false;
            // String.Equals with two strings compares ordinally and case-sensitively, so Final and
            // final count as different labels.
            foreach (string curVerLabel in docVersion.Labels)
            {
                if (String.Equals(curVerLabel, curLabel))
                {
                    success = true;
                    break;
                }
            }
            return success;
        }
    }
}
