/*
 * Exposes repository actions as web methods on an HTTP handler, and most of them report failures
 * by rethrowing through ErrorHandler.Standardize. Each call takes the per-request
 * WebAccessSession, resolves the repository by name, and opens entries through the session's
 * OpenEntries cache. The create methods share one sequence: an optional parent-path check, token
 * replacement in the name, creation, a name-suggestion reply on a naming conflict, metadata,
 * Update, UnlockObject, and an undo entry when the recycle bin is on. If a later step throws, they
 * delete the half-made entry. Delete, migrate and asynchronous operations go to singleton managers
 * or session-held objects, which hand back tokens that later progress and cancel calls must pass
 * back.
 */
using System;
using System.IO;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.Imaging;
using Obnevio.WebAccess.Controls;
using WebAccessCustomActions;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// Server web service for actions
    /// http://server/WebAccess/ActionsWebService(returns wsdl description) 
    /// data:text/x-wasdl,[WAWebMethod]public  TypeReturned MethodName(TypeInput, TypeInput)  ( all on one line )
    /// </summary>
    public class ActionsWebService :  BaseWAIHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        /// <summary>
        /// Opens each id with semantic shortcut resolution and stops at the first entry that
        /// qualifies, so later ids are never opened once one matches. A null entryIds array throws
        /// from the foreach, and this method has no Standardize wrapper.
        /// </summary>
        [WAWebMethod]
        public bool IsDeleteDocument(string repoName, int[] entryIds)
        {
            // returns true if:
            // 1. one of the entries is a document, or
            // 2. one of the entries is a folders that has documents
            // if all entries are folders with no documents, returns false
            // if there is an empty array of entryIds, returns false
            bool ret = false;
            // The session gives access to the OpenEntries cache that every id in the loop goes
            // through.
            WebAccessSession session = WebAccessSession.GetSessionObject();
            ILFEntry entry;

            foreach (int id in entryIds)
            {
                // 1. case 
                entry = session.OpenEntries.GetEntry(repoName, id, OpenOption.Default, ShortcutOption.Semantic);
                // Example: for ids [12, 40], where 12 is a folder holding no documents and 40 is a
                // document, the loop passes over 12 and breaks at 40 with ret true.
                if (entry.EntryType == Entry_Type.ET_Document)
                {
                    ret = true;
                    break;
                }

                // 2. case
                else if ((entry.EntryType == Entry_Type.ET_Folder) || (entry.EntryType == Entry_Type.ET_Volume))
                {
                    // The as-cast means a folder or volume entry that is not an LFFolder gives
                    // null and is passed over, which counts as having no documents.
                    LFFolder folder = entry as LFFolder;
                    if (folder != null)
                    {
                        // Only NumberOfDocuments from the returned stats decides the result, so a
                        // folder that holds only subfolders does not count.
                        LFFolderStats stats = folder.get_Stats(true);
                        if (stats.NumberOfDocuments > 0)
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returned to the client by CreateNewFolder. Id stays -1 and Created stays false unless
        /// creation runs to the end, and SuggestedFolderName is filled only on a naming-conflict
        /// error.
        /// </summary>
        public class NewFolderInfo
        {
            public string NewFolderName;
            public string SuggestedFolderName;
            public int Id;
            public bool Created;
        }

        /// <summary>
        /// Creates a folder under a path, records an undo event, copies the parent's classification
        /// level, and optionally assigns a template by name. The result is a NewFolderInfo, not an
        /// exception, when the name conflicts.
        /// </summary>
        [WAWebMethod]
        public NewFolderInfo CreateNewFolder(string repoName, string parentFolderPath, string newFolderName, string templateName)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase db = session.ConnectionManager.GetRepositoryByName(repoName);

                // These defaults are what the client receives when the conflict branch in the
                // inner catch returns without creating anything.
                NewFolderInfo info = new NewFolderInfo();
                info.NewFolderName = newFolderName;
                info.Created = false;
                info.Id = -1;
                // open parent folder
            LFFolder parentFolderEntry = (LFFolder)EntryHelper.getEntryHandle(parentFolderPath, LFDocHandleType.LFDocHandleType_Folder, db);
                LFFolder newFolderEntry = new LFFolderClass();

                // create folder
                try
                {
                // If this throws, info.Id keeps -1, and the inner catch decides whether a
                // suggestion is returned or the error propagates.
                newFolderEntry.Create(newFolderName, parentFolderEntry, false);
                    // The id is copied before the handle is disposed below, because the later
                    // steps reopen the folder by this id through OpenEntries.
                    info.Id = newFolderEntry.ID;

                    // push to undo history
                    if (db.DatabaseOptions.UseRecycleBin)
                    {
                        // An undo event is pushed only when the repository uses a recycle bin, so
                        // the creation can be reversed from the session's undo history.
                        UndoEntry[] undoEntry = new UndoEntry[1];
                        undoEntry[0] = new UndoEntry(newFolderEntry.ID, newFolderEntry.FullPath, newFolderEntry.Name);
                    session.UndoManager.PushUndoEvent(repoName, new UndoContents(UndoCommand.Create, undoEntry, UndoItemType.LfFolder));
                    }
                    // The creation handle is released here, and the rest of the method works on
                    // the copy reopened from the session cache.
                    newFolderEntry.Dispose();

                // set classification level
                    ILFFolder tempFolder = (ILFFolder)session.OpenEntries.GetEntry(repoName, info.Id, OpenOption.Default, ShortcutOption.Default);
                    // set classification level if the parent folder has a different level
                    if (tempFolder.ClassificationLevel != parentFolderEntry.ClassificationLevel)
                        tempFolder.ClassificationLevel = parentFolderEntry.ClassificationLevel;
                    // The parent's classification level has been read by this point, so its handle
                    // is no longer needed.
                    parentFolderEntry.Dispose();
                    // apply child template if it exists
                    if (tempFolder != null && !String.IsNullOrEmpty(templateName))
                    {
                        // The template is set through the folder's field data and committed by
                        // fData.Update. A template name that resolves to null is passed over
                        // without error.
                        ILFFieldData fData = tempFolder.get_FieldDataEx(true);
                        LFTemplate tempTemplate = db.GetTemplateByName(templateName);
                        if (tempTemplate != null)
                        {
                            fData.Template = tempTemplate;
                            fData.Update();
                        }
                    }
                    // Commits the classification-level change made above. Created becomes true
                    // only after this call succeeds.
                    tempFolder.Update();
                    info.Created = true;
                }
                catch (Exception e)
                {
                    // ConvertToLfError maps the COM HRESULT to an LfErrorEnum value. Only
                    // LF_E_PARENTNOAMECACHE is handled here. Every other error, COM or not, goes
                    // on to the outer catch.
                    if (e is COMException)
                    {
                        LfErrorEnum ret = (LfErrorEnum)ErrorHandler.ConvertToLfError(((COMException)e).ErrorCode);
                        switch (ret)
                        {
                            case LfErrorEnum.LF_E_PARENTNOAMECACHE:
                                {
                                    // the folder cannot be created
                                    // calculate a suggestion
                                    string suggestedName = parentFolderEntry.GetNameSuggestion(newFolderName);
                                info.SuggestedFolderName = suggestedName;
                                }
                                break;
                            default:
                                throw e;
                        }
                    }
                    else
                    {
                        throw e;
                    }
                }
                return info;
            }
            catch (Exception e)
        {
                // Every failure that is not handled above reaches the client in the standardized
                // error form.
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// ENG-36939: this method was created to facilitate the "Save As" action. Instead of calling multiple ajax requests, we consolidate them into a single ajax request.
        /// Note: not all calls in here are consolidated. Generally, newly created folders are not in use by other users so there is no need to take a lock and unlock on the folder.
        /// In those cases, we won't waste the lock-unlock ajax calls.
        /// </summary>
        /// <param name="repoName">Repository to look into.</param>
        /// <param name="parentFolderPath">Parent folder's entry path.</param>
        /// <param name="newFolderName">The folder name.</param>
        /// <param name="metadata">Metadata to add to the folder.</param>
        /// <param name="bCreateFol">If false, the parent folder's existence is verified first.</param>
        /// <returns>Returns the information of the folder that was created - namely, folderId, folderName, and the grandParent folder id.</returns>
        [WAWebMethod]
        public Dictionary<string, object> CreateNewFolderWithMetadata(string repoName, string parentFolderPath, string newFolderName, MetadataChanges metadata, bool bCreateFol)
        {
            // Declared outside the try so the outer catch can unlock and delete a folder that was
            // created before a later step failed.
            LFFolder folder = null;
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase db = session.ConnectionManager.GetRepositoryByName(repoName);
            
                Dictionary<string, object> returnInfo = new Dictionary<string, object>();

                // Default reply value. It is kept whenever the grandparent lookup below throws.
                returnInfo["GrandParentID"] = 1;

                try
                {
                    // When bCreateFol is true the check is skipped, and a missing parent then
                    // surfaces later from GetLFFolderEntry through the outer catch.
                    if (!bCreateFol)
                    {
                        // just verify the parent exists
                        db.GetEntryByPath(parentFolderPath);
                    }
                }
                catch (COMException)
                {
                    // A failed parent lookup is reported as Id -101 with Name "Undefined" rather
                    // than as an exception. Only COMException is mapped this way.
                    returnInfo["Id"] = -101;
                    returnInfo["Name"] = "Undefined";

                    return returnInfo;
                }

                Logger.LogMessage(Logger.LogLevel.Information, "Creating New Folder With Metadata: {0}", newFolderName);

                // The parent is opened only after the existence check, so a missing path under
                // bCreateFol false never reaches this call.
                LFFolder parentFolderEntry = EntryHelper.GetLFFolderEntry(db, parentFolderPath);
                folder = new LFFolderClass();
                // CreateMethod
                TokenReplacer t = new TokenReplacer(db);
                // Tokens in the requested name are replaced using the repository, and the result
                // is the name actually created and used for suggestions.
                string replacedFolderName = t.ReplaceTokens(newFolderName);

                try
                {
                    // UpdateCount runs before Create, so the token count advances even when Create
                    // then throws.
                    t.UpdateCount();
                folder.Create(replacedFolderName, parentFolderEntry, false);
                }
                catch (COMException ex)
                {
                    LfErrorEnum ret = (LfErrorEnum)ErrorHandler.ConvertToLfError(ex.ErrorCode);
                    if (ret == LfErrorEnum.LF_E_PARENTNOAMECACHE)
                    {
                        // On a naming conflict, Id holds the negated numeric value of
                        // LF_E_PARENTNOAMECACHE and Name holds a suggested free name. Returning
                        // here skips the cleanup in the outer catch.
                        returnInfo["Id"] = -(int)LfErrorEnum.LF_E_PARENTNOAMECACHE;
                        returnInfo["Name"] = parentFolderEntry.GetNameSuggestion(replacedFolderName);

                        return returnInfo;
                    }
                    else
                        throw ex;
                }

                // get the repositories of metadata fields available
                List<ILFHasTemplate> templateEntries = new List<ILFHasTemplate>(1);
                ILFHasTemplate eVar = folder as ILFHasTemplate;
                templateEntries.Add(eVar);

                // MetadataWrapper gets a one-element array holding just the new folder, so the
                // client's metadata changes apply only to it.
                MetadataWrapper m = new MetadataWrapper(templateEntries.ToArray());

                // SessionCountObj is built from the handler's HTTP session and passed along with
                // the changes.
                m.UpdateMetadata(metadata, new SessionCountObj(this.context.Session));

                returnInfo["Id"] = folder.ID;
                returnInfo["Name"] = folder.Name;
                try
                {
                    // Two ParentFolder hops. If either hop throws, including on a null parent, the
                    // catch leaves GrandParentID at 1.
                    returnInfo["GrandParentID"] = folder.ParentFolder.ParentFolder.ID;
                }
                catch (Exception)
                {
                    //stay the same as parentID
                }

                // Update commits the metadata first. UnlockObject then releases the lock on the
                // new entry, which the catch's cleanup comment refers to as checked out.
                folder.Update();
                folder.UnlockObject();

                // push to undo history
                if (db.DatabaseOptions.UseRecycleBin)
                {
                    UndoEntry[] undoEntry = new UndoEntry[1];
                    // Builds the undo entry from the folder's id and full path, before the handle
                    // is disposed.
                    undoEntry[0] = new UndoEntry(folder.ID, folder.FullPath);
                    session.UndoManager.PushUndoEvent(repoName, new UndoContents(UndoCommand.Create, undoEntry, UndoItemType.LfFolder));
                }

                // Handles are disposed only on the success path. On failure the catch deletes the
                // folder instead.
                folder.Dispose();
                parentFolderEntry.Dispose();

                return returnInfo;
            }
            catch (Exception e)
            {
                // folder is non-null as soon as the object is constructed, so this also runs when
                // Create itself threw. Errors from unlock or delete are swallowed so the original
                // exception is the one reported.
                if (folder != null)
                {
                    try
                    {
                        // so that the folder library doesn't show that this folder is checked out
                        folder.UnlockObject();
                        folder.Delete();
                    }
                    catch (Exception)
                    {
                    }
                }
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// ENG-36939: this method was created to facilitate the "Save As" action. Instead of calling multiple ajax requests, we consolidate them into a single ajax request.
        /// </summary>
        /// <param name="repoName">Repository to look into.</param>
        /// <param name="folderPath">Parent folder's entry path.</param>
        /// <param name="documentName">The document name.</param>
        /// <param name="volumeId">The volume id of where to place document.</param>
        /// <param name="metadata">Metadata to add to the document.</param>
        /// <param name="bCreateFol">If false, the parent folder's existence is verified first.</param>
        /// <param name="classificationLevel">The classification level of the new document.</param>
        /// <param name="settingsObj">A key-value pair of a setting and a setting value. Null if there is no setting values to update.</param>
        /// <returns>Returns the information of the document that was created - namely, documentId, documentName, and the grandParent folder id.</returns>
        [WAWebMethod]
        public Dictionary<string, object> CreateNewDocument(
                string repoName, string folderPath, string documentName, int volumeId, MetadataChanges metadata, bool bCreateFol,
                int classificationLevel, Dictionary<string, object> settingsObj
            )
        {
            // Declared outside the try so the catch can unlock and delete a document that was
            // partly built.
            LFDocument lfDoc = null;
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
                // GetRepositoryByNameEx returns both the database and the connection. The
                // connection is needed later for the privilege check on classification.
                Repository repo = session.ConnectionManager.GetRepositoryByNameEx(repoName);
                LFDatabase db = repo.DB;
                LFConnection conn = repo.Conn;
            
                Dictionary<string, object> returnInfo = new Dictionary<string, object>();

                // Default reply value, kept when the grandparent lookup below fails.
                returnInfo["GrandParentID"] = 1;

                try
                {
                    if (!bCreateFol)
                    {
                        // just verify the parent exists
                        db.GetEntryByPath(folderPath);
                    }
                }
                catch (COMException ex)
                {
                    // Only invalid-path, not-found and deleted errors become the -101/"Undefined"
                    // reply. Any other COM error is rethrown with throw;, which keeps its stack
                    // trace.
                    LfErrorEnum ret = (LfErrorEnum)ErrorHandler.ConvertToLfError(ex.ErrorCode);
                    switch (ret)
                    {
                        case LfErrorEnum.LF_E_PATH_INVALID:
                        case LfErrorEnum.LF_E_OBJECT_NOT_FOUND:
                        case LfErrorEnum.LF_E_OBJECT_DELETED:
                            returnInfo["Id"] = -101;
                            returnInfo["Name"] = "Undefined";
                            return returnInfo;
                    }
                    throw;
                }

                Logger.LogMessage(Logger.LogLevel.Information, "Creating New Document: {0}", documentName);

                LFFolder parentFolderEntry = EntryHelper.GetLFFolderEntry(db, folderPath);
                // A volumeId of -1 selects the parent folder's default volume, and any other value
                // is looked up by id. For example, -1 under a folder whose default volume is set
                // gives that volume.
                LFVolume volume = volumeId == -1 ? parentFolderEntry.DefaultVolume : db.GetVolumeByID(volumeId);

                // This throw happens while lfDoc is still null, so the catch standardizes it
                // without attempting any cleanup.
                if (volume == null)
                    throw new NullReferenceException("Default volume could not be found.");

                lfDoc = new LFDocumentClass();
                
                // CreateMethod
                TokenReplacer t = new TokenReplacer(db); 
                string replacedDocName = t.ReplaceTokens(documentName);
                // Takes a snapshot of the substitution counter before UpdateCount, so the conflict
                // path can restore it.
                int currNumberOfSubstitutions = t.CurrSubNumber;

                try
                {
                    t.UpdateCount();
                    lfDoc.Create(replacedDocName, parentFolderEntry, volume, false);
                }
                catch (COMException ex)
                {
                    LfErrorEnum ret = (LfErrorEnum)ErrorHandler.ConvertToLfError(ex.ErrorCode);
                    if (ret == LfErrorEnum.LF_E_PARENTNOAMECACHE)
                    {
                        // Unlike the folder method, Id here holds the unnegated numeric value of
                        // LF_E_PARENTNOAMECACHE, alongside the suggested name.
                        returnInfo["Id"] = (int)LfErrorEnum.LF_E_PARENTNOAMECACHE;
                        returnInfo["Name"] = parentFolderEntry.GetNameSuggestion(replacedDocName);

                        // Increment the currNumberOfSubs instance variable back to when before the tokenReplacer was called
                        if (t.Type == ETokenType.SubstitutionVariable)
                        {
                            // Trace: if the snapshot was 7 and UpdateCount moved CurrSubNumber to
                            // 8, then diff is 1 and CurrSubNumber is set back to 7. The restore
                            // runs only for substitution-variable tokens.
                            int diff = (t.CurrSubNumber - currNumberOfSubstitutions);

                            if (diff != 0)
                            {
                                t.CurrSubNumber = t.CurrSubNumber - diff;
                            }
                        }
                        return returnInfo;
                    }
                    else
                        throw ex;
                }

                //	get the repositories of metadata fields available
                List<ILFHasTemplate> templateEntries = new List<ILFHasTemplate>(1);
                ILFHasTemplate eVar = lfDoc as ILFHasTemplate;
                templateEntries.Add(eVar);

                // The metadata is applied to the new document only, through a single-element
                // MetadataWrapper array.
                MetadataWrapper m = new MetadataWrapper(templateEntries.ToArray());

                m.UpdateMetadata(metadata, new SessionCountObj(this.context.Session));

            returnInfo["Id"] = lfDoc.ID;
                returnInfo["Name"] = lfDoc.Name;
                try
                {
                    // Two ParentFolder hops, and any failure leaves the default GrandParentID of
                    // 1.
                    returnInfo["GrandParentID"] = lfDoc.ParentFolder.ParentFolder.ID;
                }
                catch (Exception)
                {
                    //stay the same as parentID
                }

                // set classification level of document if it differs from the requested level
                if (lfDoc.ClassificationLevel != classificationLevel && conn.get_HasPrivilege(Privilege.Privilege_ESD))
                    lfDoc.ClassificationLevel = classificationLevel;

                // Update commits the metadata and classification before UnlockObject releases the
                // new document.
                lfDoc.Update();
                lfDoc.UnlockObject();

                // push to undo history
                if (db.DatabaseOptions.UseRecycleBin)
                {
                    UndoEntry[] undoEntry = new UndoEntry[1];
                    // The undo entry needs the id and full path, so it is built before the handle
                    // is disposed below.
                    undoEntry[0] = new UndoEntry(lfDoc.ID, lfDoc.FullPath);
                    session.UndoManager.PushUndoEvent(repoName, new UndoContents(UndoCommand.Create, undoEntry, UndoItemType.LfDocument));
                }

                lfDoc.Dispose();
                parentFolderEntry.Dispose();

                // save user settings
                if (settingsObj != null)
                {
                    // Each value in settingsObj is cast to string, so the client must send only
                    // string values. Update persists all keys in one call after the loop.
                    UserSettings userSettings = session.ConnectionManager.GetUserSettings(db);
                    foreach (KeyValuePair<string, object> kvp in settingsObj)
                    {
                        userSettings[kvp.Key] = (string)kvp.Value;
                    }
                    userSettings.Update();
                }

                return returnInfo;
            }
            catch (Exception e)
        {
                // Any failure after the document object exists leads to unlock and delete. Cleanup
                // errors are swallowed so the original exception reaches Standardize.
                if (lfDoc != null)
                {
                    try
                    {
                        // so that the folder library doesn't show that this folder is checked out
                        lfDoc.UnlockObject();
                        lfDoc.Delete();
                    }
                    catch (Exception)
                    {
                    }
                }
            throw ErrorHandler.Standardize(e);
        }
        }
        
        /// <summary>
        /// Works like CreateNewDocument and then fills the new document from a source document. The
        /// source's links are copied, and the pages listed in pageIds are copied or moved according
        /// to command.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> CreateNewDocumentByPages(
            string repoName, string folderPath, string documentName, int volumeId, MetadataChanges metadata, bool bCreateFol,
            int srcDocumentId, string pageIds, string command, int classificationLevel, Dictionary<string, object> settingsObj
        )
        {
            LFDocument lfDoc = null;
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
                Repository repo = session.ConnectionManager.GetRepositoryByNameEx(repoName);
                LFDatabase db = repo.DB;
                LFConnection conn = repo.Conn;
                // The source document is opened before the parent check. If it fails to open, the
                // outer catch runs while lfDoc is still null.
                ILFDocument srcDocument = (ILFDocument)session.OpenEntries.OpenEntry(repoName,
                                                        srcDocumentId,
                                                        OpenOption.Default,
                                                        ShortcutOption.Semantic);
            
                Dictionary<string, object> returnInfo = new Dictionary<string, object>();
                returnInfo["GrandParentID"] = 1;

                try
                {
                    if (!bCreateFol)
                    {
                        // just verify the parent exists
                        db.GetEntryByPath(folderPath);
                    }
                }
                catch (COMException)
                {
                    returnInfo["Id"] = -101;
                    returnInfo["Name"] = "Undefined";

                    return returnInfo;
                }

                Logger.LogMessage(Logger.LogLevel.Information, "Creating New Document: {0}", documentName);

                LFFolder parentFolderEntry = EntryHelper.GetLFFolderEntry(db, folderPath);
                LFVolume volume = volumeId == -1 ? parentFolderEntry.DefaultVolume : db.GetVolumeByID(volumeId);
                if (volume == null)
                    throw new NullReferenceException("Default volume could not be found.");

                lfDoc = new LFDocumentClass();
                
                // CreateMethod
                TokenReplacer t = new TokenReplacer(db);
                string replacedDocName = t.ReplaceTokens(documentName);

                try
                {
                    t.UpdateCount();
                    lfDoc.Create(replacedDocName, parentFolderEntry, volume, false);
                }
                catch (COMException ex)
                {
                    LfErrorEnum ret = (LfErrorEnum)ErrorHandler.ConvertToLfError(ex.ErrorCode);
                    if (ret == LfErrorEnum.LF_E_PARENTNOAMECACHE)
                    {
                        // This conflict path returns the unnegated code with a suggestion, and it
                        // does not restore the substitution counter.
                        returnInfo["Id"] = (int)LfErrorEnum.LF_E_PARENTNOAMECACHE;
                        returnInfo["Name"] = parentFolderEntry.GetNameSuggestion(replacedDocName);
                        return returnInfo;
                    }
                    else
                        throw ex;
                }

                //	get the repositories of metadata fields available
                List<ILFHasTemplate> templateEntries = new List<ILFHasTemplate>(1);
                ILFHasTemplate eVar = lfDoc as ILFHasTemplate;
                templateEntries.Add(eVar);

                MetadataWrapper m = new MetadataWrapper(templateEntries.ToArray());

                // Replaces any link changes the client sent, so the new document gets the source's
                // links added through the same metadata update.
                metadata.linkChanges = GetLinkChangesFromSrcDoc((LFDocument)srcDocument);
                m.UpdateMetadata(metadata, new SessionCountObj(this.context.Session));

            returnInfo["Id"] = lfDoc.ID;
                returnInfo["Name"] = lfDoc.Name;
                try
                {
                    returnInfo["GrandParentID"] = lfDoc.ParentFolder.ParentFolder.ID;
                }
                catch (Exception)
                {
                    //stay the same as parentID
                }

                // copy or cut pages
                if (!String.IsNullOrEmpty(pageIds))
                {
                    // retrieve the pages from the source document
                    LFDocumentPages srcDocPages = srcDocument.Pages;
                    LFDocumentPages destDocPages = lfDoc.Pages;
                    // pageIds is a semicolon list such as "1;3;5". Empty segments and non-numeric
                    // segments fail TryParse and are passed over.
                    string[] pages = pageIds.Split(";".ToCharArray());
                    int selectedCount = 0;
                    bool srcIsEmpty = false;

                    // select the pages in the document to be copied/cut
                    for (int pageNdx = 0; pageNdx < pages.Length; pageNdx++)
                    {
                        int pageId = 0;
                        if (Int32.TryParse(pages[pageNdx], out pageId)) // it is important to use TryParse so a page that is out of range does not throw an exception and not copy the whole document
                        {
                            // Every parsed number is passed to MarkPageByIndex. Only numbers from
                            // 1 to Count add to selectedCount.
                            srcDocPages.MarkPageByIndex(pageId);
                            if ((pageId > 0) && (pageId <= srcDocPages.Count))
                            {
                                selectedCount += 1;
                            }
                        }
                    }
                    // Trace: with a 4-page source, "2;4;9" gives selectedCount 2 and srcIsEmpty
                    // false, while "1;2;3;4" gives 4, which equals Count, so srcIsEmpty is true.
                    srcIsEmpty = (selectedCount == srcDocPages.Count);

                    // copy or cut
                    if (command.Equals("CUT", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // After the move, the source's active pages are cleared from the session
                        // and the source is saved. Only a CUT reply carries SourceIsEmpty.
                        srcDocPages.MoveMarkedPages(1, destDocPages);
                        returnInfo["SourceIsEmpty"] = srcIsEmpty;
                        session.ClearActivePages(repoName, srcDocumentId);
                        srcDocument.Update();
                    }
                    else if (command.Equals("COPY", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // COPY leaves the source document untouched and adds no SourceIsEmpty key
                        // to the reply.
                        srcDocPages.CopyMarkedPages(1, destDocPages);
                    }
                }

                // set classification level of document if it differs from the requested level
                if (lfDoc.ClassificationLevel != classificationLevel && conn.get_HasPrivilege(Privilege.Privilege_ESD))
                    lfDoc.ClassificationLevel = classificationLevel;

                // Commits the new document's pages, metadata and classification, then releases it.
                lfDoc.Update();
                lfDoc.UnlockObject();

                // push to undo history
                if (db.DatabaseOptions.UseRecycleBin)
                {
                    UndoEntry[] undoEntry = new UndoEntry[1];
                    undoEntry[0] = new UndoEntry(lfDoc.ID, lfDoc.FullPath);
                    session.UndoManager.PushUndoEvent(repoName, new UndoContents(UndoCommand.Create, undoEntry, UndoItemType.LfDocument));
                }

                lfDoc.Dispose();
                parentFolderEntry.Dispose();

                // save user settings
                if (settingsObj != null)
                {
                    UserSettings userSettings = session.ConnectionManager.GetUserSettings(db);
                    foreach (KeyValuePair<string, object> kvp in settingsObj)
                    {
                        userSettings[kvp.Key] = (string)kvp.Value;
                    }
                    userSettings.Update();
                }

                return returnInfo;
            }
            catch (Exception e)
        {
                // Cleanup here also deletes the new document when a page transfer fails. Pages
                // already moved by a CUT have left the source by then.
                if (lfDoc != null)
                {
                    try
                    {
                        // so that the folder library doesn't show that this folder is checked out
                        lfDoc.UnlockObject();
                        lfDoc.Delete();
                    }
                    catch (Exception)
                    {
                    }
                }
            throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Converts every link on the source document into an add-type LinkChangeInfo (remove
        /// false), so applying the result recreates the links on another entry. It returns an empty
        /// array rather than null when there are no links.
        /// </summary>
        private static LinkChangeInfo[] GetLinkChangesFromSrcDoc(LFDocument srcDoc)
        {
            List<LinkChangeInfo> linkChanges = new List<LinkChangeInfo>();

            LinkWrapper linkWrapper = new LinkWrapper(null);

            // Process fills linkWrapper.Links from the source document, and Links may be null or
            // empty afterwards.
            linkWrapper.Process(srcDoc);

            if (linkWrapper.Links == null || linkWrapper.Links.Length == 0)
                return linkChanges.ToArray();

            foreach (EntryLinkInfo link in linkWrapper.Links)
            {
                LinkChangeInfo linkChange = new LinkChangeInfo();
                linkChange.isSource = link.isSource;
                linkChange.linkTypeId = link.linkTypeId;
                linkChange.notes = link.notes;
                linkChange.otherEntryId = link.otherEntryId;
                linkChange.remove = false;
                linkChanges.Add(linkChange);
            }

            return linkChanges.ToArray();
        }

        /// <summary>
        /// Creates one shortcut in the parent folder for each semicolon-separated id. It returns
        /// true only when every shortcut was made, and failures throw instead of returning false.
        /// </summary>
        [WAWebMethod]
        public bool NewShortcut( string repoName, string parentFolderId, string entryIds, int entryCount)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
                session.ConnectionManager.GetRepositoryByName(repoName);
                
            
                string delimeter = ";";
            string[] entryIdsParse = entryIds.Split(delimeter.ToCharArray());
            // parentFolderId arrives as a string and is parsed with int.Parse, so a non-numeric
            // value throws FormatException, which is then standardized.
            LFFolder parentFolder = (LFFolder)session.OpenEntries.GetEntry(repoName, int.Parse(parentFolderId), OpenOption.Default, ShortcutOption.Default);

                for (int i = 0; i < entryIdsParse.Length; i++)
                {
                    // Ids are handled in order. If one fails to parse or open, the shortcuts made
                    // before it remain.
                    ILFEntry source = session.OpenEntries.GetEntry(repoName, int.Parse(entryIdsParse[i]), OpenOption.Default, ShortcutOption.Default);
                    LFShortcut shortcut = new LFShortcutClass();
                    // ENG-44509: Creating "Shortcut to (target's folderName)" for shortcuts will leave no path for users to get a different name for a shortcut.
                    if (source.IsShortcut)
                        shortcut.CreateCopyOf(source, source.Name, (ILFFolder)parentFolder, true);
                    else
                        shortcut.Create(String.Format(Obnevio.WebAccess.Resources.StringTable.GetString("SHORTCUT_TO_X_FORMATTER"), source.Name), (ILFFolder)parentFolder, source, true);
                }
                return true;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Polls a deletion started by DeleteEntries or DeleteEntriesEx, using the token they
        /// returned.
        /// </summary>
        [WAWebMethod]
        public DeleteStatus GetDeleteProgress(int token)
        {
            try
        {
                DeleteServiceManager dsm = DeleteServiceManager.Instance;
                return dsm.GetDeleteProgress(token);
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Asks the delete manager to stop the deletion tied to the token and returns its status at
        /// that point.
        /// </summary>
        [WAWebMethod]
        public DeleteStatus CancelDelete(int token)
        {
            try
        {
                DeleteServiceManager dsm = DeleteServiceManager.Instance;
                return dsm.CancelDelete(token);
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public int DeleteEntries(string repoName, string entryIds)
        {
            try
        {
                // Starts a deletion in the manager and returns its token at once. It passes reason
                // -1 and an empty comment, the same as calling DeleteEntriesEx with those values.
                return DeleteServiceManager.Instance.StartDelete(repoName, entryIds, -1, "");
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public int DeleteEntriesEx(string repoName, string entryIds, int reasonID, string comment)
        {
            try
            {
                // Like DeleteEntries, but the audit reason id and comment come from the caller.
                // Progress is then read through GetDeleteProgress with the returned token.
                return DeleteServiceManager.Instance.StartDelete(repoName, entryIds, reasonID, comment);
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Replaces a document's electronic file with an uploaded file and returns the parent
        /// folder id. It returns -1 when the upload token has no file path. Version-controlled
        /// documents are checked out and checked in around the replacement, and labels are applied
        /// to the newest version.
        /// </summary>
        [WAWebMethod]
        public int ReplaceElect(string repoName, string entryId, string uploadManToken, string comment, string[] labels,
                int auditReasonID, string auditComment)
        {
            int folderId = -1;
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
                Repository repo = session.ConnectionManager.GetRepositoryByNameEx(repoName);
                LFDatabase db = repo.DB;
                LFConnection conn = repo.Conn;

                LFDocument lfDoc =
                    (LFDocument)session.OpenEntries.GetEntry(repoName, int.Parse(entryId), OpenOption.Default, ShortcutOption.Semantic);

                UploadManager upMan = UploadManager.Instance;
                // The upload manager maps the token to the saved file's path. An empty result
                // returns -1 before the document is changed.
                string targetFile = upMan.getFilePath(uploadManToken);
                if (string.IsNullOrEmpty(targetFile))
                    return folderId;
                LFVersionControlInfo versionInfo = lfDoc.VersionControlInfo;
                string mimeType = upMan.getMimeType(uploadManToken);

                bool bVersionControl = false;
                bool bCheckedOut = false;

                // The assignment inside the condition records version control for the later
                // branches. A document that is already checked out is not checked out again, and
                // bCheckedOut carries that fact into CheckIn.
                if (bVersionControl = versionInfo.IsVersionControlled)
                {
                    bCheckedOut = versionInfo.IsCheckedOut;
                    if (!bCheckedOut)
                    {
                        versionInfo.CheckOut();
                    }
                }

                ILFElectFile electFile = lfDoc.ElectFile;
                // The extension comes from the uploaded file path, so "scan.pdf" gives ".pdf". The
                // MIME type is changed only when the upload recorded one.
                electFile.Extension = Path.GetExtension(targetFile);
                if (!string.IsNullOrEmpty(mimeType))
                {
                    electFile.MimeType = mimeType;
                }

                if ( auditReasonID > 0 )
                {
                    // The audit event is reported before the content changes, and only for a
                    // positive reason id.
                    ReportAuditEvent(repo,lfDoc,auditReasonID,auditComment,Audit_Event.AE_REPLACE_DOCUMENT );
                }

                if (!bVersionControl)
                {
                    // Without version control the existing file is deleted before the import. A
                    // version-controlled document keeps it, and the check-in records the change as
                    // a new version.
                    electFile.Delete();
                }

                ILFElectFileWriteStream writeStream = electFile.WriteStream;
                // The uploaded file is imported into the write stream, and the stream, the file
                // and the document are each committed in turn.
                writeStream.Import(targetFile);
                writeStream.Update();

                electFile.Update();
                lfDoc.Update();

                if (bVersionControl)
                {
                    lfDoc.Comment = comment;
                    lfDoc.Update();
                    versionInfo.CheckIn(bCheckedOut ? 1 : 0);

                    LFVersionHistory versionHistory = versionInfo.VersionHistory;
                    // The history is indexed by Count to reach its last entry, which is the
                    // version just checked in, and the labels are applied to it.
                    LFDocumentVersion currentDocVersion = versionHistory[versionHistory.Count];
                    VersionDetailsUpdater updater = new VersionDetailsUpdater(currentDocVersion);
                    updater.Update(labels, null, true);
                }

                #region update Open Entries
                // Refreshes the session's cached copy so later reads through OpenEntries see the
                // replaced file.
                session.OpenEntries.Refresh(repoName, lfDoc.ID);
                #endregion

                LFFolder parentFolder = lfDoc.ParentFolder;
                folderId = parentFolder.ID;
                return folderId;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public int DeleteAssociatedElec(string repoName, string entryIds, int entryCount, string comment, string[] labels)
        {
            // Forwards with reason -1 and an empty comment, so the auditReasonId > 0 test below
            // never reports an audit event.
            return DeleteAssociatedElecEx(repoName, entryIds, entryCount, comment, labels, -1, "");
        }

        /// <summary>
        /// Removes the electronic file from each document in a semicolon-separated id list and
        /// returns the parent id of the last document whose file was removed. It returns -1 if none
        /// was removed, and ids of non-documents are passed over.
        /// </summary>
        [WAWebMethod]
        public int DeleteAssociatedElecEx(string repoName, string entryIds, int entryCount, string comment, string[] labels, int auditReasonId, string auditComment)
        {
            try
            {
                int folderId = -1;
                WebAccessSession session = WebAccessSession.GetSessionObject();
                Repository repo = session.ConnectionManager.GetRepositoryByNameEx(repoName);
                LFDatabase db = repo.DB;
                LFConnection conn = repo.Conn;

                string delimeter = ";";
                string[] ids = entryIds.Split(delimeter.ToCharArray());

                for (int i = 0; i < ids.Length; i++)
                {
                    ILFEntry item = session.OpenEntries.GetEntry(repoName, int.Parse(ids[i]), OpenOption.Default, ShortcutOption.Semantic);
                    if (item.EntryType == Entry_Type.ET_Document)
                    {
                        LFDocument lfDoc = (LFDocument)item;

                        // For version-controlled documents, the comment is saved before the file
                        // is deleted.
                        if (lfDoc.VersionControlInfo.IsVersionControlled)
                        {
                            lfDoc.Comment = comment;
                            lfDoc.Update();
                        }
                        try
                        {
                            ILFElectFile elecFile = lfDoc.ElectFile;
                            // Documents with no electronic file are left alone and do not change
                            // folderId.
                            if (!elecFile.IsEmpty)
                            {
                                if ( auditReasonId > 0 )
                                {
                                    ReportAuditEvent(repo, lfDoc,auditReasonId,auditComment,Audit_Event.AE_REMOVE_ELEC_DOCUMENT);
                                }

                                elecFile.Delete();
                                #region update Open Entries
                                // Refreshes the session's cached entry so it no longer shows the
                                // removed file.
                                session.OpenEntries.Refresh(repoName, lfDoc.ID);
                                #endregion

                                LFFolder parentFolder = lfDoc.ParentFolder;
                                folderId = parentFolder.ID;
                            }
                        }
                        finally
                        {
                            // The finally block applies labels to the newest version even when the
                            // file was empty or its deletion threw. The exception still propagates
                            // after that.
                            if (lfDoc.VersionControlInfo.IsVersionControlled)
                            {
                                LFVersionControlInfo versionInfo = lfDoc.VersionControlInfo;
                                LFVersionHistory versionHistory = versionInfo.VersionHistory;
                                LFDocumentVersion currentDocVersion = versionHistory[versionHistory.Count];
                                VersionDetailsUpdater updater = new VersionDetailsUpdater(currentDocVersion);
                                updater.Update(labels, null, true);
                            }
                        }
                    }
                }
                return folderId;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Looks up the caller's reason id among the reasons the connection offers for this event
        /// type. If none matches, the event is still reported, just without a reason set.
        /// </summary>
        private static void ReportAuditEvent(Repository repo, 
                                            LFDocument doc, 
                                            int auditReasonId, 
                                            string auditComment, 
                                            Audit_Event eventType)
        {
            LFAuditEvent auditEvent = new LFAuditEventClass();
            ILFCollection auditReasons = repo.Conn.GetAvailableAuditReasons( eventType );
            foreach (LFAuditReason reason in auditReasons)
            {
                if (reason.ID == auditReasonId)
                {
                    auditEvent.SetAuditReason(reason);
                    break;
                }
            }

            auditEvent.EventType = eventType;
            auditEvent.ReportAuditEvent(doc, auditComment);
        }

        [WAWebMethod]
        public void ExtractText(string repoName, int documentId)
        {
            try
            {
                // Uses the overload that takes the handler's HTTP session, unlike the other
                // methods in this class.
                WebAccessSession session = WebAccessSession.GetSessionObject(this.context.Session);
                LFDocument lfDoc = (LFDocument)session.OpenEntries.GetEntry(repoName, documentId, OpenOption.Default, ShortcutOption.Default);
                TextExtractionWrapper tWrapper = new TextExtractionWrapper();
                // Text extraction is delegated to TextExtractionWrapper, and this method returns
                // nothing on success.
                tWrapper.Extract(lfDoc, true);
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        #region migration
        [WAWebMethod]
        public MigrateReturnInfo GetMigrateProgress(int token)
        {
            try
        {
                MigrateServiceManager msm = MigrateServiceManager.Instance;
                // Polls a migration started by MigrateEntries, using the token that call returned.
                MigrateReturnInfo retInfo = msm.GetMigrateProgress(token);
                return retInfo;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public MigrateReturnInfo CancelMigrate(int token)
        {
            try
        {
                MigrateServiceManager msm = MigrateServiceManager.Instance;
                // Asks the migrate manager to stop the migration tied to the token and returns its
                // status.
                return msm.CancelMigrate(token);
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public int MigrateEntries(string repoName, string entryIds, int entryCount, int volID)
        {
            try
        {
                // Starts a migration of the listed entries to volume volID and returns the token
                // for the progress and cancel calls.
                return MigrateServiceManager.Instance.StartMigrate(repoName, entryIds, entryCount, volID);
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        #endregion
        #region AsynchronousOperations
        [WAWebMethod]
        public AsynchronousBaseClassResult GetOperationStatus(string token)
        {
            // Neither asynchronous-operation method is wrapped in Standardize, so exceptions leave
            // them unchanged.
            WebAccessSession session = WebAccessSession.GetSessionObject();

            // An unknown token gives null from the session, and null is returned to the client.
            AsynchronousBaseClass asyncOp = session.GetAsynchronousOperation(token);
            if (asyncOp!=null)
            {
                AsynchronousBaseClassResult ret = asyncOp.Result;
                //WA-44: goes into the end's state, which will be cancelled, complete or error, we need to dispose it.

                if(ret.State == AsynchronousBaseClass_State.AsynchronousBaseClass_State_Cancelled || ret.State == AsynchronousBaseClass_State.AsynchronousBaseClass_State_Completed || ret.State == AsynchronousBaseClass_State.AsynchronousBaseClass_State_Error)
                { 
                    // The operation is disposed once it reports Cancelled, Completed or Error. The
                    // result object read above is still returned afterwards.
                    asyncOp.Dispose();
                }
                return ret;
            }
            return null;
        }


        [WAWebMethod]
        public AsynchronousBaseClassResult CancelOperation(string token)
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();

            AsynchronousBaseClass asyncOp = session.GetAsynchronousOperation(token);
            if (asyncOp!=null)
            {
                // Cancel is requested and the current result returned. Disposal happens later,
                // when GetOperationStatus sees the Cancelled state.
                asyncOp.Cancel();
                return asyncOp.Result;
            }
            return null;
        }

        #endregion

        #region Custom Actions
        /// <summary>
        /// Executes the designated Web Access action and returns the values derived from the action.
        /// </summary>
        /// <param name="actionID">Identifier for the action to be performed</param>
        /// <param name="args">Action Arguments</param>
        /// <remarks>System specific actions must pass this as null</remarks>
        [WAWebMethod]
        public IDictionary<string, object> PerformCustomAction(string actionID, IDictionary<string, object> args)
        {
            try {
            // Hands the action id and arguments to CustomActions.PerformAction and returns its
            // dictionary unchanged. Only errors are standardized.
            return WebAccessCustomActions.CustomActions.PerformAction(actionID, args);
        }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
        }
        }

        #endregion

    } // end of public class ActionsWebService
}
