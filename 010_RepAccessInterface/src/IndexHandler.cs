using System;
using System.Collections.Generic;
using System.Linq;
using Obnevio.RepositoryAccess;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;

namespace RepAccessInterface
{
    class IndexHandler : IRepositoryIndex
    {

        /// <summary>
        /// Connection whose Session is passed to every repository call in this class; it is set
        /// once by the internal constructor.
        /// </summary>
        RepositoryConnection m_repConn = null;

        internal IndexHandler(RepositoryConnection repConn)
            : base()
        {
            this.m_repConn = repConn;
        }

        /// <summary>
        /// Only ObnevioRepositoryException is caught. On that error Status becomes
        /// CouldNotContactService with the exception message, and EmptyQueue keeps its default.
        /// </summary>
        public IndexingInfo GetIndexStatus()
        {
            IndexingInfo info = new IndexingInfo();
            try
            {
                // Fetching the configuration sits inside the try, so a failure to reach the
                // service here also maps to CouldNotContactService.
                IndexConfiguration ic = Repository.GetIndexConfiguration(this.m_repConn.Session);

                // The repository's status is cast by number to IndexStatus, so both enums must use
                // the same numeric values.
                info.Status = (IndexStatus)ic.GetIndexingStatus();
                info.ErrorMessage = "";
                info.EmptyQueue = ic.GetIndexingStatusReport().IsQueueEmpty;

            }
            catch (ObnevioRepositoryException e)
            {
                info.Status = IndexStatus.CouldNotContactService;
                info.ErrorMessage = e.Message;
            }

            return info;
        }

        public IndexingStatusReportData GetIndexStatusReportData()
        {
            IndexingStatusReportData myInfo = new IndexingStatusReportData();

            // Unlike in GetIndexStatus, this call is outside any try, so a repository exception
            // here reaches the caller.
            IndexConfiguration ic = Repository.GetIndexConfiguration(this.m_repConn.Session);

            //init
            myInfo.DocsIndexedLastMinute 
            = myInfo.PagesIndexedLastMinute 
            = myInfo.DocsIndexedFiveMinute 
            = myInfo.PagesIndexedFiveMinute 
            = 0;

            //extra additions
            myInfo.DocsIndexedLastFifteen = myInfo.PagesIndexedLastFifteen = 0;

            //init
            myInfo.IsMergingIndex = myInfo.IsOptimizingIndex = false;
            
            // Counters, flags and queue length are zeroed first, so an unreachable service still
            // yields a filled object with zeros and false.
            myInfo.QueueLength = 0;
            
            //get status
            IndexingInfo info = GetIndexStatus();
            myInfo.Status = info.Status;

            if (myInfo.Status != IndexStatus.CouldNotContactService)//else there is no report
            {
                //retrieve from repository
                IndexingStatusReport isr = ic.GetIndexingStatusReport();

                myInfo.Status = (IndexStatus)isr.Status;

                //let's populate everything now...

                myInfo.DocsIndexedLastMinute = isr.RecentDocumentIndexCounts[0];
                // Entries 0, 1 and 2 of the recent-count arrays fill the one-, five- and
                // fifteen-minute fields, so each array must hold at least three values.
                myInfo.PagesIndexedLastMinute = isr.RecentPageIndexCounts[0];

                myInfo.DocsIndexedFiveMinute = isr.RecentDocumentIndexCounts[1];
                myInfo.PagesIndexedFiveMinute = isr.RecentPageIndexCounts[1];

                myInfo.DocsIndexedLastFifteen = isr.RecentDocumentIndexCounts[2];
                myInfo.PagesIndexedLastFifteen = isr.RecentPageIndexCounts[2];

                myInfo.CurrentlyIndexingEntry = isr.CurrentlyIndexingEntry;

                myInfo.IsMergingIndex = isr.IsMergingIndex;
                myInfo.IsOptimizingIndex = isr.IsOptimizingIndex;

                bool qIsAccurate;

                // The queue length comes from the configuration rather than the report; the out
                // flag records whether the repository counted it exactly.
                myInfo.QueueLength = ic.GetIndexQueueLength(out qIsAccurate);

                myInfo.IsQueueLengthAccurate = qIsAccurate;
                myInfo.LastIndexedEntry = isr.LastIndexedEntry;

                myInfo.OptimizationProgress = isr.OptimizationProgress;
                myInfo.OptimizationPurpose = isr.OptimizationPurpose;

                // The entry name is looked up only for a positive entry id. Any failure is
                // swallowed, so LastIndexedName may stay unset while the other fields are filled.
                if (isr.LastIndexedEntry > 0)
                {
                    try
                    {
                        EntryInfo eInfo = Entry.GetEntryInfo(isr.LastIndexedEntry, this.m_repConn.Session);
                        myInfo.LastIndexedName = eInfo.Name;
                    }
                    catch (Exception)
                    {
                        //the name is optional
                    }

                }

            }
            else 
            {
                //there will be no report.. just copy the error message
                myInfo.ErrorMessage = info.ErrorMessage;            
            }

            return myInfo;
        }
        
        /// <summary>
        /// Copies the catalog's connection info field by field; the two ids become strings and the
        /// state becomes a resource key through ConvertCatalogConnStateToString.
        /// </summary>
        public CatalogDetails GetCatalogDetails()
        {
            CatalogDetails myInfo = new CatalogDetails();

            Catalog cat = Repository.GetCatalog(this.m_repConn.Session);

            CatalogConnectionInfo cinfo = cat.GetConnectionInfo();

            myInfo.CatalogId = cinfo.CatalogId.ToString();
            myInfo.CatalogName = cinfo.CatalogName;
            myInfo.LFSName = cinfo.LFSName;
            myInfo.LFSPort = cinfo.LFSPort;
            myInfo.LFSReturnError = cinfo.LFSReturnError;
            myInfo.LFSReturnMessage = cinfo.LFSReturnMessage;
            myInfo.RepositoryUuid = cinfo.RepositoryUuid.ToString();
            myInfo.State = ConvertCatalogConnStateToString(cinfo.State);
            
            return myInfo;
        }

        /// <summary>
        /// Maps a connection state to a resource string key. ConnectionFailure and
        /// LicenseUnavailable both give STR_FAILED, and any value not listed gives an empty string.
        /// </summary>
        public String ConvertCatalogConnStateToString(CatalogConnectionState ccs)
        {
            switch (ccs)
            {
                case CatalogConnectionState.Error:
                    return "STR_ERROR";
                case CatalogConnectionState.Unknown:
                    return "STR_UNKNOWN";
                case CatalogConnectionState.Connected:
                    return "STR_READY";
                case CatalogConnectionState.ConnectionFailure:
                    return "STR_FAILED";
                case CatalogConnectionState.LicenseUnavailable:
                    return "STR_FAILED";
                case CatalogConnectionState.ReadOnly:
                    return "STR_READ_ONLY";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Pauses, saves, then reads status and queue emptiness back from the same configuration,
        /// so the caller sees the state after the change. ResumeIndex and ClearQueue follow the
        /// same order.
        /// </summary>
        public IndexingInfo PauseIndex()
        {
            IndexConfiguration ic = Repository.GetIndexConfiguration(this.m_repConn.Session);

            ic.PauseIndexing();
            ic.Save();

            IndexingInfo info = new IndexingInfo();
            info.Status = (IndexStatus)ic.GetIndexingStatus();
            info.EmptyQueue = ic.GetIndexingStatusReport().IsQueueEmpty;

            return info;
        }

        /// <summary>
        /// Same pause pattern: resume and save first, then read the new status.
        /// </summary>
        public IndexingInfo ResumeIndex()
        {
            IndexConfiguration ic = Repository.GetIndexConfiguration(this.m_repConn.Session);

            ic.ResumeIndexing();
            ic.Save();

            IndexingInfo info = new IndexingInfo();
            info.Status = (IndexStatus)ic.GetIndexingStatus();
            info.EmptyQueue = ic.GetIndexingStatusReport().IsQueueEmpty;

            return info;
        }

        /// <summary>
        /// True asks for a full reindex (IndexOption.All), false for an incremental one; the
        /// request takes effect through Save.
        /// </summary>
        public void Reindex(Boolean isAll)
        {
            IndexConfiguration ic = Repository.GetIndexConfiguration(this.m_repConn.Session);

            if (isAll)
            {
                ic.Reindex(IndexOption.All);
            }
            else
            {
                ic.Reindex(IndexOption.Incremental);
            }

            ic.Save();
        }

        /// <summary>
        /// Empties the indexing queue and saves, then reports the resulting status and queue
        /// emptiness.
        /// </summary>
        public IndexingInfo ClearQueue()
        {
            IndexConfiguration ic = Repository.GetIndexConfiguration(this.m_repConn.Session);

            ic.ClearQueue();
            ic.Save();

            IndexingInfo info = new IndexingInfo();
            info.Status = (IndexStatus)ic.GetIndexingStatus();
            info.EmptyQueue = ic.GetIndexingStatusReport().IsQueueEmpty;

            return info;
        }

        //Delete catalog
        public IndexProperty DeleteCatalog()
        {
            // After Delete and Save, the same Catalog object is summarised by
            // RetrieveIndexPropertySubset, so the result shows the catalog after deletion.
            Catalog cat = Repository.GetCatalog(this.m_repConn.Session);

            cat.Delete();
            cat.Save();

            return RetrieveIndexPropertySubset(cat);
        }

        public IndexProperty DetachCatalog()
        {
            Catalog cat = Repository.GetCatalog(this.m_repConn.Session);

            cat.Detach();
            cat.Save();
            
            return RetrieveIndexPropertySubset(cat);
        }

        public IndexProperty AttachCatalog(String server, Int32 port, Boolean isUsingSSL, String path, String language)
        {

            Catalog cat = Repository.GetCatalog(this.m_repConn.Session);

            cat.Server = ReturnHTTPToName(server);
            cat.Port = port;
            cat.Path = path;

            CatalogAttachOptions options = CatalogAttachOptions.None;

            if (isUsingSSL)
            {
                options = CatalogAttachOptions.UsingSSL;
            }

            cat.Attach(path, options);

            return RetrieveIndexPropertySubset(cat);
        }

        /// <summary>
        /// Options are OR-ed together, so overwrite and SSL both true give Overwrite | UsingSSL.
        /// Server, port, path and default language are set before Create reads them.
        /// </summary>
        public IndexProperty CreateCatalog(String server, Int32 port, Boolean isUsingSSL, String path, String language, Boolean overwrite)
        {

            Catalog cat = Repository.GetCatalog(this.m_repConn.Session);

            CatalogCreationOptions options = CatalogCreationOptions.None;

            if (overwrite)
            {
                options = options | CatalogCreationOptions.Overwrite;
            }

            if (isUsingSSL)
            {
                options = options | CatalogCreationOptions.UsingSSL;
            }
            cat.Server = ReturnHTTPToName(server);
            cat.Port = port;
            cat.Path = path;
            cat.DefaultLanguage = language;
            cat.Create(options);            

            return RetrieveIndexPropertySubset(cat);
        }

        public Int32 GetDocumentCount()
        {
            // Reads statistics for the root folder path and returns its document count.
            FolderStatistics stats = Folder.GetStatistics("\\", this.m_repConn.Session);

            return stats.DocumentCount;

        }

        public Boolean GetAutoIndex()
        {
            IndexConfiguration ic = Repository.GetIndexConfiguration(this.m_repConn.Session);

            return ic.WillAutoIndex;
        }

        /// <summary>
        /// Reads whether PEP is on for the catalog; GetIndexProperties treats an exception here as
        /// the catalog not supporting PEP.
        /// </summary>
        public Boolean GetPepStatus()
        {
            Catalog cat = Repository.GetCatalog(this.m_repConn.Session);

            return cat.GetPEPEnabled();

        }

        public void SetPepStatus(Boolean enablePep)
        {
            Catalog cat = Repository.GetCatalog(this.m_repConn.Session);                        
            cat.SetPEPEnabled(enablePep);
        }

        /// <summary>
        /// Stores the auto-index flag and saves the configuration.
        /// </summary>
        public void SetAutoIndex(Boolean isAuto)
        {
            IndexConfiguration ic = Repository.GetIndexConfiguration(this.m_repConn.Session);

            ic.WillAutoIndex = isAuto;

            ic.Save();
        }

        /// <summary>
        /// changes works as a set of flags: [0] auto index, [1] PEP, [2] stopwords, [3] SSL, so it
        /// needs at least four entries. Server, port and path are written whatever the flags say,
        /// and a single Save at the end commits the catalog changes.
        /// </summary>
        public void SetIndex(Boolean isAuto, Boolean isPepEnabled, StopWords[] words, Boolean[] changes, String server, Int32 port, Boolean connectWithSSL, String path, String defaultlang)
        {

            if (changes[0])
            {
                SetAutoIndex(isAuto);
            }

            if (changes[1])
            {
                SetPepStatus(isPepEnabled);
            }

            if (changes[2])
            {
                SetStopWords(words);
            }

            Catalog cat = Repository.GetCatalog(this.m_repConn.Session);

            cat.Server = ReturnHTTPToName(server);
            cat.Port = port;
            cat.Path = path;

            if (changes[3])
            {
                cat.SetUseSSL(connectWithSSL);
            }

            // The default language is changed only when one is given and the index service
            // answers; a null defaultlang throws at Length.
            if (defaultlang.Length > 0)
            {
                if (GetIndexStatus().Status != IndexStatus.CouldNotContactService)
                {
                    cat.DefaultLanguage = defaultlang;
                }
            }

            cat.Save();
        }

        /// <summary>
        /// Copies the language's stopword collection into a new array.
        /// </summary>
        public String[] GetStopWords(String language)
        {
            List<String> myList = new List<String>();

            StopwordConfiguration swConfig = Repository.GetStopwordConfiguration(language, this.m_repConn.Session);
            foreach (String word in swConfig.Stopwords)
            {
                myList.Add(word);
            }

            return myList.ToArray();
        }

        /// <summary>
        /// Skips entries not marked Modified. Each modified language has its whole list replaced
        /// (clear, then add all words) and is saved on its own, so a failure part way leaves
        /// earlier languages saved.
        /// </summary>
        public void SetStopWords(StopWords[] words)
        {
            foreach (StopWords sw in words)
            {

                if (sw.Modified)
                {
                    StopwordConfiguration swConfig = Repository.GetStopwordConfiguration(sw.Language, this.m_repConn.Session);

                    swConfig.ClearStopwords();
                    swConfig.AddStopwords(sw.Words);
                    swConfig.Save();
                }
            }
        }

        /// <summary>
        /// IsCatalogExist starts false and becomes true only at the end, from IsAttached. Any
        /// exception sets IsBadCatalog and keeps whatever fields were already filled.
        /// </summary>
        public IndexProperty RetrieveIndexPropertySubset(Catalog catalog)
        {

            IndexProperty IndexProperties = new IndexProperty();
            IndexProperties.IsCatalogExist = false;
                
            try
            {
                IndexProperties.IndexServer = RemoveHTTPFromName(catalog.Server);
                IndexProperties.Path = catalog.Path;
                IndexProperties.Port = catalog.Port;

                if (catalog.IsAttached)
                {
                    IndexProperties.ConnectWithSSL = false;
                }                

                IndexStatus status = GetIndexStatus().Status;
                // Bad when the index service is in error, cannot be reached, or the server name is
                // empty after the prefix is stripped.
                IndexProperties.IsBadCatalog = 
                    status == IndexStatus.ErrorState
                    || status == IndexStatus.CouldNotContactService 
                    || IndexProperties.IndexServer.Length == 0;

                IndexProperties.LanguageCode = catalog.DefaultLanguage;

                IndexProperties.IsCatalogExist = catalog.IsAttached;
            }
            catch (Exception)
            {
                IndexProperties.IsBadCatalog = true;
            }

            return IndexProperties;
        }

        /// <summary>
        /// True when the session holds configuration permission; GetIndexProperties uses the same
        /// check.
        /// </summary>
        public Boolean GetIndexHasPriConfigSearch() 
        {
            return m_repConn.Session.HasAnyPrivileges(Privileges.ConfigurationPermission);
        
        }

        //this will retrieve a simplified list of properties
        //to perform the button validation
        public IndexProperty GetIndexProperties()
        {
            IndexProperty IndexProperties = new IndexProperty();

            // Without configuration permission only this flag is returned; every other property
            // keeps its default.
            IndexProperties.HasPriConfigSearch = m_repConn.Session.HasAnyPrivileges(Privileges.ConfigurationPermission);

            if (IndexProperties.HasPriConfigSearch)
            {
                IndexProperties.IsCatalogExist = false;
                

                IndexProperties.AutoIndex = GetAutoIndex();
                
                #region pep status

                // A PEP read that throws is taken as the catalog not supporting PEP, not as an
                // error of the whole call.
                try
                {
                    IndexProperties.PepEnabled = GetPepStatus();
                    IndexProperties.SupportPep = true;                    
                }
                catch (Exception)
                {
                    IndexProperties.SupportPep = false;
                }
                #endregion

                try
                {

                    Catalog cat = Repository.GetCatalog(this.m_repConn.Session);

                    // Stopwords are loaded only when the catalog has a default language; otherwise
                    // StopWordList is left unset.
                    if (cat.DefaultLanguage.Length > 0)
                    {
                        IndexProperties.StopWordList = GetStopWords(cat.DefaultLanguage);
                    }

                    IndexProperties.Path = cat.Path;
                    IndexProperties.Port = cat.Port;

                    IndexProperties.ConnectWithSSL = false;
                    
                    IndexProperties.IndexServer = RemoveHTTPFromName(cat.Server);
                    
                    IndexProperties.LanguageCode = cat.DefaultLanguage;

                    IndexStatus status = GetIndexStatus().Status;
                    IndexProperties.IsBadCatalog =
                        status == IndexStatus.ErrorState
                        || status == IndexStatus.CouldNotContactService
                        || IndexProperties.IndexServer.Length == 0;

                    // Whether the catalog exists is read from a freshly fetched Catalog instead of
                    // the cat variable above.
                    IndexProperties.IsCatalogExist = Repository.GetCatalog(this.m_repConn.Session).IsAttached;

                }
                catch (Exception)
                {
                    IndexProperties.IsBadCatalog = true;
                }

            }

            return IndexProperties;
        }

        public String RemoveHTTPFromName(String Name)
        {
            if (Name.Length > 7)
            {
                if (Name.Substring(0, 7) == "http://")
                {
                    Name = Name.Substring(7);
                }
            }
            return Name;
        }

        public String ReturnHTTPToName(String Name)
        {
            if (Name.Length > 5)
            {
                if (Name.Substring(0, 5) != "http:")
                {
                    Name = "http://" + Name;
                }
            }
            return Name;
        }

        /// <summary>
        /// Resets the language's stopwords to the repository defaults and saves. It returns an
        /// IndexProperty in which only StopWordList is filled with the restored words.
        /// </summary>
        public IndexProperty RestoreStopWord(String language)
        {
            IndexProperty IndexProperties = new IndexProperty();
            List<String> myList = new List<String>();

            StopwordConfiguration swConfig = Repository.GetStopwordConfiguration(language, this.m_repConn.Session);

            swConfig.ResetToDefault();

            swConfig.Save();

            foreach (String word in swConfig.Stopwords)
            {
                myList.Add(word);
            }

            IndexProperties.StopWordList = myList.ToArray();

            return IndexProperties;
        }

        /// <summary>
        /// Each indexable file type becomes one item, and its extension serves as both ID and name.
        /// </summary>
        public WebAdminShared.DataObjects.ExtensionItem[] GetExtensions()
        {
            List<WebAdminShared.DataObjects.ExtensionItem> exts = new List<ExtensionItem>();

            foreach (FileType fType in Repository.GetAllIndexableFileTypes(this.m_repConn.Session))
            {
                ExtensionItem itm = new ExtensionItem();
                itm.ID = fType.Extension;
                itm.ExtName = fType.Extension;
                itm.ExtDescription = fType.Description;
                exts.Add(itm);

            }

            return exts.ToArray();
        }

        /// <summary>
        /// Any exception, including one from fetching the language's configuration, is reported as
        /// an invalid word.
        /// </summary>
        public Boolean ValidateStopWord(String language, String word)
        {
            try
            {
                StopwordConfiguration swConfig = Repository.GetStopwordConfiguration(language, this.m_repConn.Session);
                return swConfig.ValidateStopword(word);
            }
            catch(Exception)
            {
                return false;
            }
        }
    }
}
