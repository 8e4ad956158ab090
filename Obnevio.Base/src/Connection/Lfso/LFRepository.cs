namespace Obnevio.Connection.Lfso
{
    /// <summary>
    /// The repository a connection is logged in to.
    /// </summary>
    public partial class LFRepository : LFObject
    {
        internal LFRepository(LFSO91Lib.LFDatabase database)
            : base(database)
        {
        }

        public override LFRepository Repository
        {
            get { return this; }
        }

        public string DatabaseName
        {
            get { return this.Database.Name; }
        }

        internal LFSO91Lib.LFDatabase Database
        {
            get { return (LFSO91Lib.LFDatabase)this.BackingObject; }
        }

        public ILFEntry GetEntryById(int entryId)
        {
            return LFEntry.Wrap(this, this.Database.GetEntryByID(entryId));
        }

        public ILFEntry GetEntryByPath(string path)
        {
            return LFEntry.Wrap(this, this.Database.GetEntryByPath(path));
        }

        /// <summary>
        /// Lets the user pick a folder (or an entry) of the repository.
        /// </summary>
        public FolderBrowserResults ShowFolderBrowser(FolderBrowserOptions options)
        {
            return FolderBrowserDialog.Show(this, options);
        }
    }
}
