/*
 * Forwards search-index and catalog operations for a named server and repository to the index
 * handler of the session's cached connection. Each call fetches the connection again through
 * GetServerIndex. Catalog changes (create, attach, detach, delete, restore stop words) return the
 * resulting IndexProperty. Queue actions (pause, resume, clear, status) return an IndexingInfo.
 * Only GetExtensions adds work of its own, by paging the extension list for a jqGrid.
 */
using System.Linq;
using System.Web;

using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using WebAdminUtil;
using WebAdmin;

namespace WebAdmin.QuickRetrieval
{
    public class IndexService : QuickRetrievalType
    {
        public IndexService()
        { 
        }

        public IndexService(HttpContext c)
        {
            this.Context = c;
        }

        /// <summary>
        /// No handler is cached between calls, so each method works against whatever connection the
        /// session cache holds at that moment.
        /// </summary>
        private IRepositoryIndex GetServerIndex(string serverName, string repoName)
        {
            IRepositoryConnection conn = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName,Context.Session);
            return conn.ServerIndex();
        }

        public bool GetIndexHasPriConfigSearch(string serverName, string repoName)
        { 
            return GetServerIndex(serverName,repoName).GetIndexHasPriConfigSearch();
        }

        public IndexProperty GetIndexProperties(string serverName, string repoName)
        { 
            return  GetServerIndex(serverName,repoName).GetIndexProperties();
        }

        public JqGrid<ExtensionItem> GetExtensions(JqRequestData data, string serverName, string repoName)
        {
            ExtensionItem[] es = GetServerIndex(serverName, repoName).GetExtensions();
            // Paging and sorting are applied in memory to the full list of extensions.
            JqGrid<ExtensionItem> grid = new JqGridHandler().Process<ExtensionItem>(data, es.ToList());
            return grid;
        }

        public IndexProperty RestoreStopWord(string serverName, string repoName, string language)
        {
            // Returns the index properties as they stand after the restore.
            return GetServerIndex(serverName, repoName).RestoreStopWord(language);
        }

        public IndexProperty DeleteCatalog(string serverName, string repoName)
        {
            return GetServerIndex(serverName, repoName).DeleteCatalog();
        }

        public IndexProperty DetachCatalog(string serverName, string repoName)
        {
            return GetServerIndex(serverName, repoName).DetachCatalog();
        }

        public IndexProperty AttachCatalog(string serverName, string repoName, string indexserver, int port,
            bool isUsingSSl, string path, string language)
        {
            // The index server address, port, SSL flag, path and language are all passed through
            // unchanged.
            return GetServerIndex(serverName, repoName).AttachCatalog(indexserver, port, isUsingSSl, path, language);
        }

        public IndexProperty CreateCatalog(string serverName, string repoName, string indexserver, int port,
            bool isUsingSSL, string path, string language, bool overwrite)
        {
            // The overwrite flag is passed through to the handler along with the same connection
            // settings that AttachCatalog uses.
            return GetServerIndex(serverName, repoName).CreateCatalog(indexserver, port, isUsingSSL, path, language, overwrite);
        }

        public int GetDocumentCount(string serverName, string repoName)
        {
            return GetServerIndex(serverName, repoName).GetDocumentCount();
        }

        public void Reindex(string serverName, string repoName, bool isAll)
        {
            // The isAll flag is passed through and decides which reindex the handler runs.
            GetServerIndex(serverName, repoName).Reindex(isAll);
        }

        public IndexingInfo PauseIndex(string serverName, string repoName)
        {
            // Pause, resume and clear each return the indexing state reported by the handler after
            // the action.
            return GetServerIndex(serverName, repoName).PauseIndex();
        }

        public IndexingInfo ResumeIndex(string serverName, string repoName)
        {
            return GetServerIndex(serverName, repoName).ResumeIndex();
        }

        public IndexingInfo ClearQueue(string serverName, string repoName)
        {
            return GetServerIndex(serverName, repoName).ClearQueue();
        }

        public IndexingInfo GetIndexStatus(string serverName, string repoName)
        {
            return GetServerIndex(serverName, repoName).GetIndexStatus();
        }

        public IndexingStatusReportData GetIndexStatusReportData(string serverName, string repoName)
        {
            return GetServerIndex(serverName, repoName).GetIndexStatusReportData();
        }

        public CatalogDetails GetCatalogDetails(string serverName, string repoName)
        {
            return GetServerIndex(serverName, repoName).GetCatalogDetails();
        }

        public bool GetAutoIndex(string serverName, string repoName)
        {
            return GetServerIndex(serverName, repoName).GetAutoIndex();
        }

        public bool GetPepStatus(string serverName, string repoName)
        {
            return GetServerIndex(serverName, repoName).GetPepStatus();
        }

        public void SetPepStatus(string serverName, string repoName, bool enablePep)
        {
            // Writes only the PEP setting; SetIndex writes it as part of a larger set of values.
            GetServerIndex(serverName, repoName).SetPepStatus(enablePep);
        }

        public string[] GetStopWords(string serverName, string repoName, string language)
        {
            return GetServerIndex(serverName, repoName).GetStopWords(language);
        }

        public void SetIndex(string serverName, string repoName, bool isAuto, bool isPepEnabled, StopWords[] words, bool[] changes, 
            string indexserver, int port, bool connectWithSSL, string path, string defaultlang)
        {
            // Applies every index setting in one handler call. The stop-word arrays and the
            // changes flags are passed through together, without any checks here.
            GetServerIndex(serverName, repoName).SetIndex(isAuto, isPepEnabled, words,changes,indexserver, port,
                connectWithSSL, path, defaultlang);
        }

        public bool ValidateStopWords(string serverName, string repoName, string language, string word)
        {
            // Checks a single word against the given language and returns the handler's verdict.
            return GetServerIndex(serverName, repoName).ValidateStopWord(language, word);
        }
    }

}
