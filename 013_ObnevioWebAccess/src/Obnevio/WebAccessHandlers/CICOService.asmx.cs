using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.Services;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;


namespace Obnevio.WebAccessHandlers
{
	/// <summary>
	/// Check-out and check-in web methods; a document counts as checked out when this user holds
	/// its physical lock and, if it is version controlled, its version control checkout.
	/// </summary>
	public class CICOService : BaseWAIHttpHandler, IReadOnlySessionState, IRequiresSessionState
	{
        /// <summary>
        /// This is what is returned in the GetCheckedOutDocuments function, as an array of CheckedOutDocClass objects
        /// </summary>
        public class CheckedOutDocClass
        {
            /// <summary>
            /// Entry Id of the document
            /// </summary>
            public int id;

            /// <summary>
            /// Name of the document
            /// </summary>
            public string name;

            /// <summary>
            /// Path of the document
            /// </summary>
            public string path;

            /// <summary>
            /// Current owner of the document
            /// </summary>
            public string owner;

            /// <summary>
            /// Check out date of the document
            /// </summary>
            public DateTime checkOutDate;

            /// <summary>
            /// Check out comment
            /// </summary>
            public string comment;

            /// <summary>
            /// Image url to the document's icon
            /// </summary>
            public string iconUrl;
        }

        /// <summary>
        /// Checksout a document from the repository.
        /// </summary>
        /// <param name="repoName">The name of the repository containing the document to checkout</param>
        /// <param name="documentId">The entryId of the document to checkout</param>
        /// <param name="comment">Checkout comment</param>
        /// <returns>True if document is checked out by user, false if not. </returns>
        [WAWebMethodAttribute]
        public bool CheckoutDocument(string repoName, int documentId, string comment)
        {
            try
            {
                WebAccessSession sessionObject = WebAccessSession.GetSessionObject(this.context.Session);

                LFSO91Lib.LFDocument objEntry =
                    (LFSO91Lib.LFDocument)
                    sessionObject.OpenEntries.GetEntry(repoName, documentId, OpenOption.Default,
                                                       WebAccess.Common.Util.ShortcutOption.Semantic);

                //If Physical Lock is not enabled on document then enable it
                LFSO91Lib.LFPLockData pldata = objEntry.PLockData;
                // An existing lock, including one held by another user, is left as it is and its
                // comment is not overwritten.
                if( !pldata.IsLocked)
                {
                    pldata.IsLocked = true;
                    pldata.Comment = comment;
                    pldata.Update();
                }

                //Get a fresh WebAccessSession instance
                WebAccessSession.GetSessionObject();

                // if already checked out just return true
                // otherwise, check it out and set the comment
                LFSO91Lib.LFVersionControlInfo objVersionControlInfo = objEntry.VersionControlInfo;
                // Only a document that is version controlled and not checked out by anyone is
                // checked out here; one checked out by another user is left alone and makes the
                // result false.
                if (objVersionControlInfo.IsVersionControlled == true &&
                    objVersionControlInfo.IsCheckedOut == false)
                {
                    objVersionControlInfo.CheckOut();
                    objEntry.Comment = comment;
                    objEntry.Update();
                }
                // True only when this user owns the lock and, for version controlled documents,
                // also holds the checkout, so an existing lock by someone else returns false
                // rather than throwing.
                return objEntry.PLockData.IsOwnedByMe && 
                    (!objVersionControlInfo.IsVersionControlled || objVersionControlInfo.IsCheckedOutByMe);
            }
            catch (Exception exc)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

        /// <summary>
        /// Change the comments of the the document checked out in repository marked by repoName
        /// and documentId
        /// </summary>
        /// <param name="repoName">name of the repository</param>
        /// <param name="documentId">id of the document</param>
        /// <param name="newComment">new comment</param>
        /// <returns>true iff comment gets changed</returns>
        [WAWebMethodAttribute]
        public bool ChangeCheckoutComment(string repoName, int documentId, string newComment)
        {
            try
            {
                WebAccessSession sessionObject = WebAccessSession.GetSessionObject(this.context.Session);

                LFSO91Lib.LFDocument objEntry =
                    (LFSO91Lib.LFDocument)
                    sessionObject.OpenEntries.GetEntry(repoName, documentId, OpenOption.Default,
                                                       WebAccess.Common.Util.ShortcutOption.Semantic);

                LFSO91Lib.ILFPLockData plock = objEntry.PLockData;
                // A lock held by another user blocks the change; an unlocked document falls
                // through and is locked below.
                if (plock.IsLocked && !plock.IsOwnedByMe)
                {
                    return false;
                }

                LFSO91Lib.LFVersionControlInfo objVersionControlInfo = objEntry.VersionControlInfo;
                // For a version controlled checkout the checkout owner decides, and the entry
                // comment is updated as well as any lock comment.
                if (objVersionControlInfo.IsVersionControlled &&
                    objVersionControlInfo.IsCheckedOut)
                {
                    if (objVersionControlInfo.IsCheckedOutByMe)
                    {
                        objEntry.Comment = newComment;
                        objEntry.Update();

                        if (plock.IsLocked)
                        {
                            plock.Comment = newComment;
                            plock.Update();
                        }

                        return true;
                    }
                    return false;
                }

                // Changing the comment of an unlocked, non-checked-out document also locks it for
                // this user.
                if (!plock.IsLocked)
                {
                    plock.IsLocked = true;
                }

                plock.Comment = newComment;
                plock.Update();

                return true;
            }
            catch (Exception exc)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

        /// <summary>
        /// Undo the checkout of the specified documents
        /// </summary>
        /// <param name="repoName">Name of the repository containing the document to undo checkout</param>
        /// <param name="documentIds">The entryIds of the document to undo the checkout</param>
        /// <returns>true iff all specified documents are successfully undo checked out. </returns>
        [WAWebMethodAttribute]
        public bool UndoCheckoutDocument(string repoName, int[] documentIds)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject(this.context.Session);
                bool bSuccess = true;

                // Every id is processed even after one fails, so one unlocked document does not
                // stop the rest; a null array throws and is reported as an error.
                foreach (int docId in documentIds)
                {
                    LFSO91Lib.LFDocument docEntry =
                        (LFSO91Lib.LFDocument)
                        session.OpenEntries.GetEntry(repoName, docId, OpenOption.Default, WebAccess.Common.Util.ShortcutOption.Semantic);

                    LFSO91Lib.ILFPLockData pLock = docEntry.PLockData;

                    // if the page cache file exists, we are in 'edit metadata' mode
                    // remove the cache file as we are going to undo all changes
                    string docPageCacheFilePath = MetadataSerializer.GetCacheFilePath(docEntry);
                    // The cached page metadata is discarded before the lock is released, so edits
                    // made in metadata mode are lost with the undo.
                    if (System.IO.File.Exists(docPageCacheFilePath))
                    {
                        System.IO.File.Delete(docPageCacheFilePath);
                    }

                    // The lock is released only when this user owns it; a document that is not
                    // locked, or is locked by another user, makes the result false.
                    if (pLock.IsLocked && pLock.IsOwnedByMe)
                    {
                        pLock.Comment = string.Empty;
                        pLock.IsLocked = false;
                        pLock.Update();
                    }
                    else
                    {
                        bSuccess = false;
                    }

                    // The version control checkout CheckoutDocument made is undone as well.
                    LFSO91Lib.LFVersionControlInfo objVersionControlInfo = docEntry.VersionControlInfo;
                    if (objVersionControlInfo.IsVersionControlled && objVersionControlInfo.IsCheckedOutByMe)
                    {
                        objVersionControlInfo.UndoCheckOut();
                    }
                }
                return bSuccess;
            }
            catch (Exception exc)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

        /// <summary>
        /// Get the currently checked out documents for a user
        /// </summary>
        /// <param name="repoName">Name of the repository containing the checked out documents</param>
        /// <returns>Table containing the currently checked out documents, including the name of the document,
        /// path of the document, comment, etc. </returns>
        [WAWebMethodAttribute]
        public CheckedOutDocClass[] GetCheckedOutDocuments(string repoName)
        {
            try
            {
                ConnectionManager cm = ConnectionManager.GetConnectionManager(this.context.Session);
                LFSO91Lib.LFDatabase repo = cm.GetRepositoryByName(repoName);
                LFSO91Lib.ILFPLockListing lPLockListing =
                    repo.GetPLockListing(0, LFSO91Lib.PLock_Column.PLock_PATH, LFSO91Lib.Sort_Direction.SortAscending, false);

                System.Collections.Generic.List<CheckedOutDocClass> checkedOutDocList = new System.Collections.Generic.List<CheckedOutDocClass>();
                // Listing rows are numbered from 1 up to and including RowCount.
                for (int i = 1; i <= lPLockListing.RowCount; i++)
                {
                    // A row whose path no longer resolves to a document, or which fails in any
                    // other way, is skipped so one bad row does not empty the whole result.
                    try
                    {
                        string strPath = (string)lPLockListing.get_DatumByColType(i, LFSO91Lib.PLock_Column.PLock_PATH);
                        LFSO91Lib.LFDocument doc = (LFSO91Lib.LFDocument)repo.GetEntryByPath(strPath);
                        LFSO91Lib.ILFPLockData plock = doc.PLockData;

                        // The listing may contain documents locked by other users,
                        // so only include those that are checked out by the user

                        if (!plock.IsOwnedByMe)
                        {
                            continue;
                        }

                        CheckedOutDocClass checkedOutDoc = new CheckedOutDocClass();
                        checkedOutDoc.id = doc.ID;
                        checkedOutDoc.name = doc.Name;
                        checkedOutDoc.path = strPath;
                        checkedOutDoc.owner = plock.OwnerName;
                        checkedOutDoc.checkOutDate = plock.DateLocked;
						checkedOutDoc.comment = plock.Comment;
						// The icon path is made relative to the parent directory, for example
						// "../" followed by the helper's path.
						checkedOutDoc.iconUrl = "../" + EntryHelper.GetIconPathFromEntry(doc.ID, repo, this.context.Server);
                        checkedOutDocList.Add(checkedOutDoc);
                    }
                    catch (Exception)
                    {
                        // Continue if exception
                    }
                }
                return checkedOutDocList.ToArray();
            }
            catch (Exception exc)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

        /// <summary>
        /// Checkin and replace the e-doc with the new doc from UploadManToken
        /// </summary>
        /// <param name="repoName">Name of the repository</param>
        /// <param name="documentId">EntryID to checkin and udpate</param>
        /// <param name="uploadManToken">uploadManToken</param>
        /// <returns>bool indicating success or failure</returns>
        [WAWebMethodAttribute]
        public bool CheckinReplaceEdoc(string repoName, int documentId, string uploadManToken)
        {
            try
            {
                UploadManager uploadMan = UploadManager.Instance;
                // Get paths of file
                string filePath = uploadMan.getFilePath(uploadManToken);
                string mimeType = uploadMan.getMimeType(uploadManToken);

                // With no file for the token nothing is checked in, so the document stays checked
                // out.
                if (String.IsNullOrEmpty(filePath))
                {
                    return false;
                }
                // Check in the document
                if (!DoCheckinDocument(repoName, documentId, 0 /* don't create new */))
                {
                    return false;
                }

                // Replace e-doc
                WebAccessSession sessionObject = WebAccessSession.GetSessionObject(this.context.Session);
                LFSO91Lib.LFDocument oEntry =
                    (LFSO91Lib.LFDocument)
                    sessionObject.OpenEntries.GetEntry(repoName, documentId, OpenOption.Default,
                                                       WebAccess.Common.Util.ShortcutOption.Semantic);

                LFSO91Lib.LFElectFile oElectFile = oEntry.ElectFile;
                // The extension includes its leading dot, for example ".pdf" for "a.pdf", and is
                // empty when the path has none.
                oElectFile.Extension = System.IO.Path.GetExtension(filePath);
                if (!String.IsNullOrEmpty(mimeType))
                {
                    oElectFile.MimeType = mimeType;
                }

                LFSO91Lib.LFElectFileWriteStream oElectFileWriteStream = oElectFile.WriteStream;
                oElectFileWriteStream.Import(filePath);
                // The stream is committed before the electronic file's own update so the new
                // content and its extension are saved together.
                oElectFileWriteStream.Update();

                oElectFile.Update();

                // three conditions must be met:
                // 1) the page cache file exists, i.e. we are in 'edit metadata' mode
                // 2) we have edited page metadata, and saved it in the cache file
                // 3) we are committing our edits
                string cacheFilePath = MetadataSerializer.GetCacheFilePath(oEntry);
                if (System.IO.File.Exists(cacheFilePath))
                {
                    // edit metadata mode

                    // load XmlDocument page metadata, and serialize it to the document
                    System.Xml.XmlDocument pageXml = new System.Xml.XmlDocument();
                    // If loading or applying the cached metadata fails, the cache file stays on
                    // disk and the entry is still updated with the new file.
                    try
                    {
                        pageXml.Load(cacheFilePath);
                        MetadataSerializer.Deserialize(pageXml, oEntry);

                        // delete cache file, because we are committing our edits
                        System.IO.File.Delete(cacheFilePath);
                    }
                    catch (Exception)
                    {                        
                        // in case of any exception, leave the cache file, and page metadata is ignored
                    }
                }

                // Saves the entry after metadata may have been applied; the check-in itself has
                // already happened even if this fails.
                oEntry.Update();

                return true;
            }
            catch (Exception exc)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

		/// <summary>
        /// Checks in the document. If newDocumentId is given, that entry is opened as well.
		/// </summary>
        /// <param name="repoName">Name of the repository</param>
        /// <param name="documentId">Entry to checkin</param>
        /// <param name="newDocumentId">The id of a newly created entry, or 0 if there is none</param>
        /// <returns>True if checkin has been successful, otherwise false</returns>
        [WAWebMethodAttribute]
        public bool CheckinDocument(string repoName, int documentId, int newDocumentId)
        {
            try
            {
                return DoCheckinDocument(repoName, documentId, newDocumentId);
            }
            catch (Exception exc)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

        /// <summary>
        /// The function does a checkin and adds a new version to the document being checked in
        /// </summary>
        /// <param name="repoName">Name of the repository</param>
        /// <param name="documentId">The entryId to check in and add a version</param>
        /// <param name="newVersionComment">The comment for the version.</param>
        [WAWebMethodAttribute]
        public bool CheckinDocNewVersion(string repoName, int documentId, int newDocumentId, string newVersionComment)
        {
            try
            {
                bool success = true;

                if (success)
                {
                    // A failed check-in skips adding the version, so no version is attached to a
                    // document still checked out.
                    success &= DoCheckinDocument(repoName, documentId, newDocumentId);
                }

                //Have to check again, because it's possible that the drag drop process failed
                if (success)
                {
                    success &= AddVersion(repoName, documentId, newDocumentId, newVersionComment);
                }

                return success;
            }
            catch (Exception exc)
            {
                throw WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

        /// <summary>
        /// Adds a new version to the document
        /// </summary>
        /// <param name="repoName"> repository name </param>
        /// <param name="documentId"> document id of the parent document</param>
        /// <param name="newDocumentId"> document id of the new child document </param>
        /// <param name="newVerComment"> new version comment</param>
        private bool AddVersion(string repoName, int documentId, int newDocumentId, string newVerComment)
        {
            String comment = newVerComment;

            WebAccessSession sessionObject = WebAccessSession.GetSessionObject(this.context.Session);

            LFSO91Lib.LFDocument parentEntry =
                (LFSO91Lib.LFDocument)
                sessionObject.OpenEntries.GetEntry(repoName, documentId, OpenOption.Default,
                                                   WebAccess.Common.Util.ShortcutOption.Semantic);

            LFSO91Lib.LFDocument childEntry =
                (LFSO91Lib.LFDocument)
                sessionObject.OpenEntries.GetEntry(repoName, newDocumentId, OpenOption.Default,
                                                   WebAccess.Common.Util.ShortcutOption.Default);

            //get version group
            LFSO91Lib.LFVersionData parentVerData = parentEntry.VersionData;
            LFSO91Lib.LFVersionGroup verGrp = parentVerData.VersionGroup;
            // A document without a version group gets a new group, so its first added child
            // becomes its latest number plus one.
            if (verGrp == null)
            {
                verGrp = parentVerData.AddToNewVersionGroup();
            }
            // For example, a group whose latest version is 3 gives the child version 4.
            int newVersionNumber = verGrp.LatestVersionNumber + 1;

            //set version information
            LFSO91Lib.LFVersionData childVerData = childEntry.VersionData;
            // A write lock is held while the version fields are set, and released also when
            // setting them throws.
            childVerData.LockObject(LFSO91Lib.Lock_Type.LockType_WRITE);
            try
            {
                childVerData.Version = newVersionNumber;
                childVerData.VersionGroup = verGrp;
                childVerData.VersionNotes = comment;
                childVerData.Update();
            }
            finally
            {
                childVerData.UnlockObject();
            }

            Obnevio.WebAccess.Common.LinkedGroupsWrapper.GetEntryVersionInfo(childEntry, childVerData);
            childEntry.Dispose();
            return true;
        }

        /// <summary>
        /// Checks in the document by releasing the user's lock and version control checkout.
        /// If newDocumentId is given, that entry is opened as well.
        /// </summary>
        /// <param name="repoName">Name of the repository</param>
        /// <param name="documentId">Entry to checkin</param>
        /// <param name="newDocumentId">The id of the new entry, if dragdrop copy was successful.</param>
        /// <returns>True if checkin has been successful, otherwise false</returns>
        private bool DoCheckinDocument(string repoName, int documentId, int newDocumentId)
        {
            WebAccessSession sessionObject = WebAccessSession.GetSessionObject(this.context.Session);

            LFSO91Lib.LFDocument entry =
                (LFSO91Lib.LFDocument)
                sessionObject.OpenEntries.GetEntry(repoName, documentId, OpenOption.Default,
                                                   WebAccess.Common.Util.ShortcutOption.Semantic);

            // Zero or a negative id means there is no new entry to open.
            if(newDocumentId > 0)
            {
                LFSO91Lib.LFDocument newEntry = (LFSO91Lib.LFDocument)
                sessionObject.OpenEntries.GetEntry(repoName, newDocumentId, OpenOption.Default,
                                                       WebAccess.Common.Util.ShortcutOption.Default);
            }

            bool success = false;

			LFSO91Lib.ILFPLockData plock = entry.PLockData;
			// Each step counts as success independently, so releasing only the lock or only the
			// checkout still returns true.
			if (plock.IsOwnedByMe)
			{
				plock.Comment = string.Empty;
				plock.IsLocked = false;
                plock.Update();
				success = true;
			}
			
			//Get a fresh WebAccessSession instance
			WebAccessSession.GetSessionObject();
			
			LFSO91Lib.ILFVersionControlInfo objVersionControlInfo = entry.VersionControlInfo;
			if (objVersionControlInfo.IsCheckedOutByMe)
			{
				// The document is checked in with 0 passed to CheckIn, after the physical lock has
				// been released.
				objVersionControlInfo.CheckIn(0);
				success = true;
			}

			return success;
        }
    }
}
