using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    /// <summary>
    /// Full-text index and catalog operations.
    /// </summary>
    public interface IRepositoryIndex
    {
        IndexingInfo GetIndexStatus();
        IndexingStatusReportData GetIndexStatusReportData();
        CatalogDetails GetCatalogDetails();
        IndexingInfo PauseIndex();
        IndexingInfo ResumeIndex();
        /// <summary>
        /// isAll selects reindexing all entries rather than a subset.
        /// </summary>
        void Reindex(bool isAll);
        IndexingInfo ClearQueue();
        int GetDocumentCount();
        IndexProperty DeleteCatalog();
        IndexProperty DetachCatalog();
        IndexProperty AttachCatalog(string server, int port, bool isUsingSSL, string path, string language);
        /// <summary>
        /// overwrite decides whether an existing catalog at path is replaced.
        /// </summary>
        IndexProperty CreateCatalog(string server, int port, bool isUsingSSL, string path, string language,
            bool overwrite);

        bool GetIndexHasPriConfigSearch();
        IndexProperty GetIndexProperties();
        IndexProperty RestoreStopWord(string language);
        bool GetAutoIndex();
        void SetAutoIndex(bool isAuto);
        bool GetPepStatus();
        void SetPepStatus(bool enablePep);
        /// <summary>
        /// Gets the StopWord or throws an ERMWebAccess Error
        /// </summary>
        /// <param name="language">The language to retrieve</param>
        /// <returns>An array of strings representing the stop words</returns>
        string[] GetStopWords(string language);

        /// <summary>
        /// Sets the stop words based off of the words array passed in
        /// </summary>
        /// <param name="words">Array of all of the stop words</param>
        void SetStopWords(StopWords[] words);

        /// <summary>
        ///     Sets whether auto-indexing is enabled and sets the stop words
        /// </summary>
        /// <param name="isAuto">is auto indexing enabled</param>
        /// <param name="isPepEnabled">is pep index enabled</param>
        /// <param name="words">array of all stop words</param>
        /// <param name="changes">array of the languages that have the stop words modified</param>
        void SetIndex(bool isAuto, bool isPepEnabled, StopWords[] words, bool[] changes, string server,
            int port, bool connectWithSSL, string path, string defaultlang);

        /// <summary>
        /// Lists extensions for the index settings.
        /// </summary>
        ExtensionItem[] GetExtensions();
        bool ValidateStopWord(string language, string word);
    }
}
