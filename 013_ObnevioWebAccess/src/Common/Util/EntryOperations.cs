using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web;
using DocumentProcessor91;
using LFSO91Lib;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>How far a delete, migration or recycle bin operation got (see <see cref="EntryOperationManager"/>).</summary>
    public class EntryOperationStatus
    {
        public int token;
        public int processed;
        public int total;
        /// <summary>No more entries will be handled (all done, or cancelled).</summary>
        public bool completed;
        public bool cancelled;
        /// <summary>The entries handled, by ID.</summary>
        public List<int> succeeded = new List<int>();
        /// <summary>One message for each entry that failed ("name: reason").</summary>
        public List<string> errors = new List<string>();
    }

    public class DeleteStatus : EntryOperationStatus { }

    public class MigrateReturnInfo : EntryOperationStatus { }

    public class RecycleBinItems : EntryOperationStatus { }

    /// <summary>
    /// Runs an action on each of a list of entries in the background, for the session's connection
    /// to the repository; the work is followed and stopped by the token it returns.
    /// </summary>
    public abstract class EntryOperationManager
    {
        static int s_lastToken;
        readonly Dictionary<int, EntryOperationStatus> m_operations = new Dictionary<int, EntryOperationStatus>();

        /// <summary>The IDs in a list such as "12;40;" or "12,40".</summary>
        protected static int[] Ids(string ids)
        {
            return (ids ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(i => int.Parse(i.Trim(), CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>Starts <paramref name="action"/> on each ID (with the session's database) and returns the token.</summary>
        protected int Start<TStatus>(string repositoryName, int[] ids, Action<LFDatabase, WebAccessSession, int> action) where TStatus : EntryOperationStatus, new()
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase database = session.ConnectionManager.GetRepositoryByName(repositoryName);
            TStatus status = new TStatus { token = Interlocked.Increment(ref s_lastToken), total = ids.Length };
            lock (m_operations)
            {
                m_operations[status.token] = status;
            }
            ThreadPool.QueueUserWorkItem(state =>
            {
                foreach (int id in ids)
                {
                    lock (status)
                    {
                        if (status.cancelled)
                        {
                            break;
                        }
                    }
                    string error = null;
                    try
                    {
                        action(database, session, id);
                    }
                    catch (Exception e)
                    {
                        error = string.Format(CultureInfo.CurrentCulture, "{0}: {1}", Name(database, id), ErrorHandler.Standardize(e).Message);
                    }
                    lock (status)
                    {
                        status.processed++;
                        if (error == null)
                        {
                            status.succeeded.Add(id);
                        }
                        else
                        {
                            status.errors.Add(error);
                        }
                    }
                }
                lock (status)
                {
                    status.completed = true;
                }
            });
            return status.token;
        }

        static string Name(LFDatabase database, int id)
        {
            try
            {
                return ((ILFEntry)database.GetEntryByID(id)).Name;
            }
            catch (Exception)
            {
                return id.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>The status so far (a copy); a finished operation is forgotten once it has been read.</summary>
        protected TStatus Progress<TStatus>(int token) where TStatus : EntryOperationStatus, new()
        {
            EntryOperationStatus status;
            lock (m_operations)
            {
                if (!m_operations.TryGetValue(token, out status))
                {
                    throw new ArgumentException("The operation has ended or is not known.", "token");
                }
            }
            lock (status)
            {
                if (status.completed)
                {
                    lock (m_operations)
                    {
                        m_operations.Remove(token);
                    }
                }
                return new TStatus
                {
                    token = status.token, processed = status.processed, total = status.total, completed = status.completed, cancelled = status.cancelled,
                    succeeded = status.succeeded.ToList(), errors = status.errors.ToList()
                };
            }
        }

        /// <summary>Stops the operation after the entry in hand.</summary>
        protected TStatus Cancel<TStatus>(int token) where TStatus : EntryOperationStatus, new()
        {
            EntryOperationStatus status;
            lock (m_operations)
            {
                m_operations.TryGetValue(token, out status);
            }
            if (status != null)
            {
                lock (status)
                {
                    status.cancelled = true;
                }
            }
            return status == null ? new TStatus { token = token, completed = true, cancelled = true } : Progress<TStatus>(token);
        }
    }

    /// <summary>Deletes entries (to the recycle bin) in the background.</summary>
    public class DeleteServiceManager : EntryOperationManager
    {
        public static readonly DeleteServiceManager Instance = new DeleteServiceManager();

        /// <param name="entryIds">IDs separated by ";" or ",".</param>
        /// <param name="auditReasonId">The reason given for the deletion (-1: none); the repository library records none.</param>
        public int StartDelete(string repositoryName, string entryIds, int auditReasonId, string comment)
        {
            return Start<DeleteStatus>(repositoryName, Ids(entryIds), (database, session, id) =>
            {
                session.OpenEntries.Close(repositoryName, id);
                ((ILFEntry)database.GetEntryByID(id)).Delete();
            });
        }

        public DeleteStatus GetDeleteProgress(int token)
        {
            return Progress<DeleteStatus>(token);
        }

        public DeleteStatus CancelDelete(int token)
        {
            return Cancel<DeleteStatus>(token);
        }
    }

    /// <summary>Moves entries' files to another volume in the background.</summary>
    public class MigrateServiceManager : EntryOperationManager
    {
        public static readonly MigrateServiceManager Instance = new MigrateServiceManager();

        /// <param name="entryCount">How many entries the list holds (as the browser counted them).</param>
        public int StartMigrate(string repositoryName, string entryIds, int entryCount, int volumeId)
        {
            return Start<MigrateReturnInfo>(repositoryName, Ids(entryIds), (database, session, id) =>
            {
                LFVolume volume = database.GetVolumeByID(volumeId);
                ILFEntry entry = (ILFEntry)database.GetEntryByID(id);
                ILFFolder folder = entry as ILFFolder;
                if (folder != null)
                {
                    folder.Migrate(volume);
                    return;
                }
                ILFDocument document = (ILFDocument)entry;
                document.Volume = volume;
                document.Update();
            });
        }

        public MigrateReturnInfo GetMigrateProgress(int token)
        {
            return Progress<MigrateReturnInfo>(token);
        }

        public MigrateReturnInfo CancelMigrate(int token)
        {
            return Cancel<MigrateReturnInfo>(token);
        }
    }

    public class DigSigValidationProgress : EntryOperationStatus { }

    /// <summary>
    /// Verifies the signatures of documents (those in folders too) in the background and lists them
    /// in the session as signed or unsigned, all valid or with invalid signatures; the session's
    /// <see cref="WebAccessSession.ValidationKey"/> names the lists.
    /// </summary>
    public class DigSigListValidationManager : EntryOperationManager
    {
        public static readonly DigSigListValidationManager Instance = new DigSigListValidationManager();

        public int StartGenerateList(string repositoryName, int[] entryIds, WebAccessSession session)
        {
            session.ClearValidationLists();
            int token = Start<DigSigValidationProgress>(repositoryName, entryIds, (database, s, id) => Validate(database, session, (ILFEntry)database.GetEntryByID(id)));
            lock (session.ValidationListCacheLock)
            {
                session.ValidationKey = token;
            }
            return token;
        }

        static void Validate(LFDatabase database, WebAccessSession session, ILFEntry entry)
        {
            if (entry.IsShortcut)
            {
                entry = ((ILFShortcut)entry).EntryReferenced;
            }
            ILFFolder folder = entry as ILFFolder;
            if (folder != null)
            {
                foreach (ILFEntry child in folder.GetChildren())
                {
                    Validate(database, session, child);
                }
                return;
            }
            LFDocument document = entry as LFDocument;
            if (document == null)
            {
                return;
            }
            bool versioned = document.VersionControlInfo.IsVersionControlled;
            int valid = 0, invalid = 0;
            foreach (LFDocumentSignature signature in document.GetSignatures(Document_Signature_Property.DSP_ALL_FIELDS))
            {
                if (WACertificateInfo.GetSignatureStatus(signature, database, false, versioned).IsSignatureValid)
                {
                    valid++;
                }
                else
                {
                    invalid++;
                }
            }
            ValidateDocumentGridItem item = new ValidateDocumentGridItem
            {
                ID = document.ID, DocumentName = document.Name, DocumentPath = document.ParentFolder.FullPath,
                ValidSignatureCount = valid, InvalidSignatureCount = invalid, ValidationTime = DateTime.Now
            };
            lock (session.ValidationListCacheLock)
            {
                session.ValidationAllDocumentsList.Add(item);
                if (valid + invalid == 0)
                {
                    session.ValidationUnsignedDocumentsList.Add(item);
                    return;
                }
                session.ValidationSignedDocumentsList.Add(item);
                (invalid == 0 ? session.ValidationValidSignedDocumentsList : session.ValidationInvalidSignedDocumentsList).Add(item);
            }
        }

        public DigSigValidationProgress GetProgress(int token)
        {
            return Progress<DigSigValidationProgress>(token);
        }

        public DigSigValidationProgress Cancel(int token)
        {
            return Cancel<DigSigValidationProgress>(token);
        }
    }

    /// <summary>Purges and restores what the recycle bin holds, in the background.</summary>
    public class RecycleBinServiceManager : EntryOperationManager
    {
        public static readonly RecycleBinServiceManager Instance = new RecycleBinServiceManager();

        /// <summary>Purges the entries (IDs separated by ";"), or everything the user may purge.</summary>
        public int StartPurgeEntries(string repositoryName, string entryIds, string rows, string pageIds, bool purgeAll)
        {
            if (purgeAll)
            {
                return Start<RecycleBinItems>(repositoryName, new[] { 0 }, (database, session, id) => database.GetRecycleBin(false).PurgeAll());
            }
            return Start<RecycleBinItems>(repositoryName, Ids(entryIds), (database, session, id) => database.GetRecycleBin(false).PurgeByID(id));
        }

        /// <summary>Puts deleted pages back into their documents (after the pages they have).</summary>
        public int StartRestorePages(string repositoryName, string entryIds, string rows, string pageIds, string howToHandle)
        {
            return Start<RecycleBinItems>(repositoryName, Ids(entryIds), (database, session, id) => database.GetRecycleBin(false).RestoreByID(id, null));
        }

        /// <summary>Restores the entries into the folder at <paramref name="targetPath"/>, or where they were when it is empty.</summary>
        public int StartRestoreEntriesByFullPath(string repositoryName, string entryIds, string rows, string pageIds, string targetPath)
        {
            return Start<RecycleBinItems>(repositoryName, Ids(entryIds), (database, session, id) =>
            {
                LFRecycleBin bin = database.GetRecycleBin(false);
                string path = null;
                if (!string.IsNullOrEmpty(targetPath))
                {
                    LFRecycleBinListing listing = bin.GetListing(0, Recycle_Bin_Column.RCBCOL_RECYCLE_TIME, Sort_Direction.SortAscending);
                    string name = Enumerable.Range(1, listing.RowCount).Select(listing.get_RecycleBinEntry).Where(e => e.ID == id).Select(e => e.Name).LastOrDefault();
                    path = targetPath.TrimEnd('\\') + "\\" + name;
                }
                bin.RestoreByID(id, path);
            });
        }

        public RecycleBinItems GetProgress(int token)
        {
            return Progress<RecycleBinItems>(token);
        }

        public RecycleBinItems Cancel(int token)
        {
            return Cancel<RecycleBinItems>(token);
        }
    }

    /// <summary>Puts the text of a document's electronic file on its pages.</summary>
    public class TextExtractionWrapper
    {
        /// <param name="overwrite">Replace the text of the pages from the first on (else pages are inserted).</param>
        public void Extract(LFDocument document, bool overwrite)
        {
            new TextExtractorClass().ExtractText(document, 1, overwrite ? Import_Page_Action.IPA_Overwrite : Import_Page_Action.IPA_Insert);
        }
    }
}
