namespace Obnevio.Connection.Lfso
{
    using System;

    /// <summary>
    /// The kinds of repository entries.
    /// </summary>
    public enum LFEntryType
    {
        /// <summary>
        /// Zero is the default of an unset value, so an unset type reads as Unknown.
        /// </summary>
        Unknown = 0,
        Folder = 1,
        Document = 2,
        Shortcut = 3,
        RecordSeries = 4,
    }

    /// <summary>
    /// An entry (folder, document or shortcut) of a repository.
    /// </summary>
    public interface ILFEntry : IBackingObject, IDisposable
    {
        int ID { get; }

        string FullPath { get; }

        string EntryGUID { get; }

        bool IsShortcut { get; }
    }

    /// <summary>
    /// A shortcut: an entry that stands for another.
    /// </summary>
    public interface ILFShortcut : ILFEntry
    {
        /// <summary>
        /// The entry the shortcut stands for.
        /// </summary>
        ILFEntry EntryReferenced { get; }
    }

    /// <summary>
    /// Wraps an LFSO entry.
    /// </summary>
    public class LFEntry : LFObject, ILFEntry
    {
        private readonly LFRepository repository;

        /// <summary>
        /// The repository is kept so wrappers made from this entry, such as the target of a
        /// shortcut, belong to the same repository.
        /// </summary>
        internal LFEntry(LFRepository repository, LFSO91Lib.ILFEntry entry)
            : base(entry)
        {
            this.repository = repository;
        }

        public override LFRepository Repository
        {
            get { return this.repository; }
        }

        public int ID
        {
            get { return this.Entry.ID; }
        }

        public string FullPath
        {
            get { return this.Entry.FullPath; }
        }

        public string EntryGUID
        {
            get { return this.Entry.EntryGUID; }
        }

        public bool IsShortcut
        {
            get { return this.Entry.IsShortcut; }
        }

        private LFSO91Lib.ILFEntry Entry
        {
            get { return (LFSO91Lib.ILFEntry)this.BackingObject; }
        }

        /// <summary>
        /// An LFSO entry that is also a shortcut is wrapped as LFShortcut, so callers can test the
        /// wrapper for ILFShortcut; every other entry, folders included, gets a plain LFEntry.
        /// </summary>
        internal static LFEntry Wrap(LFRepository repository, LFSO91Lib.ILFEntry entry)
        {
            LFSO91Lib.ILFShortcut shortcut = entry as LFSO91Lib.ILFShortcut;
            return shortcut != null ? new LFShortcut(repository, shortcut) : new LFEntry(repository, entry);
        }
    }

    public class LFShortcut : LFEntry, ILFShortcut
    {
        internal LFShortcut(LFRepository repository, LFSO91Lib.ILFShortcut shortcut)
            : base(repository, shortcut)
        {
        }

        public ILFEntry EntryReferenced
        {
            // Each read builds a new wrapper for the referenced entry, so two reads return
            // different objects over the same repository.
            get { return Wrap(this.Repository, ((LFSO91Lib.ILFShortcut)this.BackingObject).EntryReferenced); }
        }
    }
}
