namespace Obnevio.Connection.Utilities
{
    using System;
        using System.Runtime.InteropServices;
    using Obnevio.Connection.Lfso;

    /// <summary>
    /// What became of an entry a workflow recorded.
    /// </summary>
    public enum EntryResolverResult
    {
        /// <summary>Not looked for yet, and looking needs a query.</summary>
        UnresolvedNeedsQuery,

        /// <summary>Being looked for.</summary>
        Querying,

        /// <summary>Looking needs a login to its repository.</summary>
        LoginRequired,

        Found,

        /// <summary>The entry is in the recycle bin.</summary>
        Deleted,

        NotFound,

        Error,
    }

    /// <summary>
    /// An entry to look for: its id and GUID in a repository of a server.
    /// </summary>
    public class EntryResolverItem
    {
        public EntryResolverItem(int id, string guid, string repository, string server)
        {
            this.Id = id;
            this.Guid = guid;
            this.Repository = repository;
            this.Server = server;
        }

        public int Id { get; private set; }

        public string Guid { get; private set; }

        public string Repository { get; private set; }

        public string Server { get; private set; }
    }

    /// <summary>
    /// The outcome of looking for an entry.
    /// </summary>
    public class EntryResolverResults
    {
        public EntryResolverResults(EntryResolverResult result, string serverName)
        {
            this.Result = result;
            this.ServerName = serverName;
        }

        public EntryResolverResult Result { get; private set; }

        public string ServerName { get; private set; }
    }

    /// <summary>
    /// The entry is there: where, and what it is.
    /// </summary>
    public class EntryFoundResolverResult : EntryResolverResults
    {
        public EntryFoundResolverResult(string serverName, string entryPath, LFEntryType entryType, LFEntryType referencedType)
            : base(EntryResolverResult.Found, serverName)
        {
            this.EntryPath = entryPath;
            this.EntryType = entryType;
            this.ReferencedType = referencedType;
        }

        public string EntryPath { get; private set; }

        public LFEntryType EntryType { get; private set; }

        /// <summary>
        /// For a shortcut, the type of the entry it stands for.
        /// </summary>
        public LFEntryType ReferencedType { get; private set; }
    }

    /// <summary>
    /// The entry was deleted: its last path and who deleted it.
    /// </summary>
    public class EntryDeletedResolverResult : EntryResolverResults
    {
        public EntryDeletedResolverResult(string serverName, string lastPath, string user, LFEntryType entryType)
            : base(EntryResolverResult.Deleted, serverName)
        {
            this.LastPath = lastPath;
            this.User = user;
            this.EntryType = entryType;
        }

        public string LastPath { get; private set; }

        public string User { get; private set; }

        public LFEntryType EntryType { get; private set; }
    }

    /// <summary>
    /// Looking for the entry failed.
    /// </summary>
    public class ErrorResolverResult : EntryResolverResults
    {
        public ErrorResolverResult(string serverName, Exception error, bool isConnectionError)
            : base(EntryResolverResult.Error, serverName)
        {
            this.Error = error;
            this.IsConnectionError = isConnectionError;
        }

        public Exception Error { get; private set; }

        /// <summary>
        /// The repository could not be logged in to.
        /// </summary>
        public bool IsConnectionError { get; private set; }
    }

    /// <summary>
    /// Finds out what became of recorded entries.
    /// </summary>
    public static class EntryResolver
    {
        /// <summary>
        /// Looks for the entry by id; it is found when the entry with that id has the recorded
        /// GUID (an empty GUID matches any). Else the recycle bin tells whether it was deleted.
        /// </summary>
        public static EntryResolverResults ResolveEntry(ConnectionInfo information, EntryResolverItem item)
        {
            LFConnection connection;
            try
            {
                connection = LFConnection.OpenConnection(information);
            }
            catch (Exception ex) when (ex is COMException || ex is LFSOException)
            {
                return new ErrorResolverResult(item.Server, ex, true);
            }

            using (connection)
            {
                try
                {
                    LFSO91Lib.LFDatabase database = (LFSO91Lib.LFDatabase)connection.Repository.BackingObject;
                    LFSO91Lib.ILFEntry entry = null;
                    try
                    {
                        entry = database.GetEntryByID(item.Id);
                    }
                    catch (COMException ex) when ((ex.ErrorCode & 0xFFFF) == LFSO91Lib.LFError.ENTRY_NOT_FOUND)
                    {
                    }
                    if (entry != null && (string.IsNullOrEmpty(item.Guid) || SameGuid(entry.EntryGUID, item.Guid)))
                    {
                        LFSO91Lib.ILFShortcut shortcut = entry as LFSO91Lib.ILFShortcut;
                        LFEntryType referenced = shortcut != null ? (LFEntryType)(int)shortcut.EntryReferencedType : LFEntryType.Unknown;
                        return new EntryFoundResolverResult(connection.ServerName, entry.FullPath, (LFEntryType)(int)entry.EntryType, referenced);
                    }

                    LFSO91Lib.LFRecycleBinListing listing = database.GetRecycleBin(true).GetListing(0, LFSO91Lib.Recycle_Bin_Column.RCBCOL_RECYCLE_TIME, LFSO91Lib.Sort_Direction.SD_DESCENDING);
                    for (int row = 1; row <= listing.RowCount; row++)
                    {
                        LFSO91Lib.LFRecycleBinEntry deleted = listing.get_RecycleBinEntry(row);
                        if (deleted.Type == LFSO91Lib.Recycle_Bin_Type.RB_FULLENTRY
                            && (SameGuid(deleted.EntryGUID, item.Guid) || (string.IsNullOrEmpty(item.Guid) && deleted.ID == item.Id)))
                        {
                            LFEntryType type = (LFEntryType)(int)(LFSO91Lib.Entry_Type)listing.get_DatumByColType(row, LFSO91Lib.Recycle_Bin_Column.RB_COL_TYPE_ENTRY_TYPE);
                            return new EntryDeletedResolverResult(connection.ServerName, deleted.Path, deleted.DeletedBy, type);
                        }
                    }
                    return new EntryResolverResults(EntryResolverResult.NotFound, connection.ServerName);
                }
                catch (Exception ex) when (ex is COMException || ex is LFSOException)
                {
                    return new ErrorResolverResult(connection.ServerName, ex, false);
                }
            }
        }

        private static bool SameGuid(string left, string right)
        {
            Guid a;
            Guid b;
            return Guid.TryParse(left, out a) && Guid.TryParse(right, out b) && a == b;
        }
    }
}
