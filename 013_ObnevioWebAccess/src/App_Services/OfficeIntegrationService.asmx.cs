/*
 * Exposes repository operations as session-enabled ASMX web methods. Each method gets the caller's
 * ConnectionManager from the ASP.NET session, looks up the named repository, and hands off to OP*
 * helper types or LFSO91Lib objects. The repository comes back either as an LFDatabase or, through
 * GetRepositoryByNameEx, as a Repository. Every method runs inside a using block around an OPDebug
 * built from the repository name and some arguments, stores its reply in that object's Result, and
 * returns it cast back to the declared type. Exceptions raised inside each try are turned into the
 * same result type, so clients read failures from the result, not from a SOAP fault. The document
 * methods share OfficeIntegrationManager, which fetches documents and clears cached copies keyed
 * by repository name and entry ID.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using LFSO91Lib;
using System.IO;
using System.Xml.Serialization;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;

namespace Obnevio.WebAccess.App_Services
{
    public partial class OfficeIntegrationService : WebService
    {

        /// <summary>
        /// Resolves one entry from a repository path. OPEntry.Create receives the database and the
        /// raw path. A failure at any step (session lookup, repository name or path) is caught and
        /// returned as an error OPEntryResult.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPEntryResult GetEntryByPath(string repositoryName, string entryPath)
        {
            // The return expression is evaluated before OPDebug is disposed, so perf.Result is
            // read while the object is still live. The "as" cast yields null only if Result held
            // another type, and neither branch here assigns one.
            using (OPDebug perf = new OPDebug(repositoryName, entryPath))
            {
                try
                {
                    // EnableSession on the attribute is what makes Session usable here, so the
                    // repositories reachable in every method are those held by the caller's
                    // session state.
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);
                    perf.Result = new OPEntryResult(OPEntry.Create(database, entryPath));
                }
                catch (Exception e)
                {
                    perf.Result = new OPEntryResult(e);
                }
                return perf.Result as OPEntryResult;
            }
        }

        /// <summary>
        /// Copies the entry at origPath into destPath under newName. The integer options value is
        /// passed unchanged to OPEntry.CopyEntry, and the returned OPEntryResult wraps whatever
        /// entry that call produces.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPEntryResult CopyEntry(string repositoryName, string origPath, string destPath, string newName, int options)
        {
            // Only the repository and origPath go to OPDebug; destPath, newName and options do
            // not.
            using (OPDebug perf = new OPDebug(repositoryName, origPath))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);

                    perf.Result = new OPEntryResult(OPEntry.CopyEntry(database, origPath, destPath, newName, options));
                }
                catch (Exception e)
                {
                    perf.Result = new OPEntryResult(e);
                }
                return perf.Result as OPEntryResult;
            }
        }

        /// <summary>
        /// Same shape as CopyEntry, but it calls OPEntry.MoveEntryTo with the same five arguments
        /// and wraps its entry in the same result type.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPEntryResult MoveEntryTo(string repositoryName, string origPath, string destPath, string newName, int options)
        {
            using (OPDebug perf = new OPDebug(repositoryName, origPath))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);

                    perf.Result = new OPEntryResult(OPEntry.MoveEntryTo(database, origPath, destPath, newName, options));
                }
                catch (Exception e)
                {
                    perf.Result = new OPEntryResult(e);
                }
                return perf.Result as OPEntryResult;
            }
        }

        /// <summary>
        /// Deletes a document by ID, then drops the copy cached for this repository name and ID.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPResult DeleteEntryById(string repositoryName, int entryId)
        {
            using (OPDebug perf = new OPDebug(repositoryName, entryId))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);

                    // GetDocument returns an LFDocument, so this path works on documents only. The
                    // cache is cleared only after Delete returns; if Delete throws, the cached
                    // copy stays and the error result is returned.
                    LFDocument doc = OfficeIntegrationManager.GetDocument(database, entryId);
                    doc.Delete();
                    OfficeIntegrationManager.ClearCachedDocument(repositoryName, entryId);
                    perf.Result = new OPResult(true);
                }
                catch (Exception e)
                {
                    perf.Result = new OPResult(e);
                }
                return perf.Result;
            }
        }

        /// <summary>
        /// Links two entries by ID with the link type whose ID is linkId. The isSource flag decides
        /// which entry is passed first to the link's Create call.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPResult CreateEntryLink(string repositoryName, int entryId, int extEntryId, int linkId, bool isSource)
        {
            using (OPDebug perf = new OPDebug(repositoryName, entryId))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);


                    // The explicit casts throw InvalidCastException if an ID resolves to an object
                    // that does not implement ILFEntry. The catch turns that into an error
                    // OPResult.
                    ILFEntry curEntry = (ILFEntry)database.GetEntryByID(entryId);
                    ILFEntry extEntry = (ILFEntry)database.GetEntryByID(extEntryId);
                    ILFEntryLink newLink = new LFEntryLink();
                    LFLinkType linkType = database.GetLinkTypeByID(linkId);

                    // The two conditionals swap the endpoints. With isSource true the call is
                    // Create(extEntry, curEntry, linkType); with false it is Create(curEntry,
                    // extEntry, linkType). For example, with entryId 10, extEntryId 20 and
                    // isSource true, entry 20 goes first.
                    newLink.Create(isSource ? extEntry : curEntry, !isSource ? extEntry : curEntry, linkType);
                    // Update runs on the same link object after Create. Success is reported only
                    // if both return without throwing.
                    newLink.Update();


                    perf.Result = new OPResult(true);
                }
                catch (Exception e)
                {
                    perf.Result = new OPResult(e);
                }
                return perf.Result;
            }
        }

        /// <summary>
        /// Asks the folder at folderPath for a name suggestion based on name, and returns that
        /// string.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPStringResult GetSuggestedName(string repositoryName, string folderPath, string name)
        {
            using (OPDebug perf = new OPDebug(repositoryName, folderPath, name))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);

                    // The cast to LFFolder throws if the path resolves to a non-folder entry such
                    // as a document. The client then gets an error OPStringResult instead of a
                    // suggestion.
                    LFFolder lfNewParent = (LFFolder)database.GetEntryByPath(folderPath);

                    perf.Result = new OPStringResult(lfNewParent.GetNameSuggestion(name));
                }
                catch (Exception e)
                {
                    perf.Result = new OPStringResult(e);
                }
                return perf.Result as OPStringResult;
            }
        }

        /// <summary>
        /// Same as GetSuggestedName, except the folder is found by ID. The same folder cast applies
        /// to whatever folderId resolves to.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPStringResult GetSuggestedNameById(string repositoryName, int folderId, string name)
        {
            using (OPDebug perf = new OPDebug(repositoryName, folderId, name))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);

                    LFFolder lfNewParent = (LFFolder)database.GetEntryByID(folderId);

                    perf.Result = new OPStringResult(lfNewParent.GetNameSuggestion(name));
                }
                catch (Exception e)
                {
                    perf.Result = new OPStringResult(e);
                }
                return perf.Result as OPStringResult;
            }
        }

        /// <summary>
        /// The three listing methods use GetRepositoryByNameEx, which returns a Repository rather
        /// than an LFDatabase. They differ only in which OPEntryListing factory builds the rows for
        /// the requested columns.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPListingResult RetrieveEntryListing(string repositoryName, int entryId, string[] columns)
        {
            using (OPDebug perf = new OPDebug(repositoryName, entryId))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    Repository repository = connectionManager.GetRepositoryByNameEx(repositoryName);

                    // ToArray runs inside the try, so any exception raised while the listing is
                    // produced is caught here and returned as an error OPListingResult.
                    perf.Result = new OPListingResult(OPEntryListing.Create(repository, entryId, columns).ToArray());
                }
                catch (Exception e)
                {
                    perf.Result = new OPListingResult(e);
                }
                return perf.Result as OPListingResult;
            }
        }

        /// <summary>
        /// Builds the listing from a search on term. OPDebug receives the term but not the
        /// requested columns.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPListingResult RetrieveSearchListing(string repositoryName, string term, string[] columns)
        {
            using (OPDebug perf = new OPDebug(repositoryName, term))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    Repository repository = connectionManager.GetRepositoryByNameEx(repositoryName);

                    perf.Result = new OPListingResult(OPEntryListing.CreateSearch(repository, term, columns).ToArray());
                }
                catch (Exception e)
                {
                    perf.Result = new OPListingResult(e);
                }
                return perf.Result as OPListingResult;
            }
        }

        /// <summary>
        /// Lists one entry through CreateSingle, but still returns an array in the same
        /// OPListingResult shape as the other listings.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPListingResult RetrieveSingleEntry(string repositoryName, int entryId, string[] columns)
        {
            using (OPDebug perf = new OPDebug(repositoryName, entryId))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    Repository repository = connectionManager.GetRepositoryByNameEx(repositoryName);

                    perf.Result = new OPListingResult(OPEntryListing.CreateSingle(repository, entryId, columns).ToArray());
                }
                catch (Exception e)
                {
                    perf.Result = new OPListingResult(e);
                }
                return perf.Result as OPListingResult;
            }
        }

        /// <summary>
        /// Collects volumes through OPVolume.CreateVolumeCollection and copies them into an array
        /// inside the try, as the listings do.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPVolume[]> RetrieveWriteableVolumes(string repositoryName)
        {
            using (OPDebug perf = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);

                    perf.Result = new OPDataResult<OPVolume[]>(OPVolume.CreateVolumeCollection(database).ToArray());
                }
                catch (Exception e)
                {
                    perf.Result = new OPDataResult<OPVolume[]>(e);
                }
                return perf.Result as OPDataResult<OPVolume[]>;
            }
        }

        /// <summary>
        /// Collects classification levels from the LFDatabase and copies them into an array.
        /// Failures come back as an error result of the same generic type.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPClassificationLevel[]> RetrieveClassifcationLevels(string repositoryName)
        {
            using (OPDebug perf = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);

                    perf.Result = new OPDataResult<OPClassificationLevel[]>(OPClassificationLevel.CreateClassificationCollection(database).ToArray());
                }
                catch (Exception e)
                {
                    perf.Result = new OPDataResult<OPClassificationLevel[]>(e);
                }
                return perf.Result as OPDataResult<OPClassificationLevel[]>;
            }

        }

        /// <summary>
        /// Returns the result of OPAuditReason.CreateExportReasons. Although the local is named
        /// lfDatabase, it holds the Repository from GetRepositoryByNameEx, not an LFDatabase.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPAuditReason[]> RetrieveAuditReasons(string repositoryName)
        {
            using (OPDebug perf = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    Repository lfDatabase = connectionManager.GetRepositoryByNameEx(repositoryName);

                    perf.Result = new OPDataResult<OPAuditReason[]>(OPAuditReason.CreateExportReasons(lfDatabase).ToArray());
                }
                catch (Exception e)
                {
                    perf.Result = new OPDataResult<OPAuditReason[]>(e);
                }
                return perf.Result as OPDataResult<OPAuditReason[]>;
            }
        }

        /// <summary>
        /// The value from OPTemplate.RetrieveAllTemplates goes straight into the result with no
        /// ToArray step.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPTemplate[]> RetrieveAllTemplates(string repositoryName)
        {
            using (OPDebug perf = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);
                    perf.Result = new OPDataResult<OPTemplate[]>(OPTemplate.RetrieveAllTemplates(database));
                }
                catch (Exception e)
                {
                    perf.Result = new OPDataResult<OPTemplate[]>(e);
                }
                return perf.Result as OPDataResult<OPTemplate[]>;
            }
        }

        /// <summary>
        /// Like RetrieveAllTemplates: the value from OPField.RetrieveAllFields is passed straight
        /// into the result with no conversion.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPField[]> RetrieveAllFields(string repositoryName)
        {
            using (OPDebug perf = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);
                    perf.Result = new OPDataResult<OPField[]>(OPField.RetrieveAllFields(database));
                }
                catch (Exception e)
                {
                    perf.Result = new OPDataResult<OPField[]>(e);
                }
                return perf.Result as OPDataResult<OPField[]>;
            }
        }

        /// <summary>
        /// Reads tags through the Repository from GetRepositoryByNameEx rather than through an
        /// LFDatabase.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPTag[]> RetrieveAllTags(string repositoryName)
        {
            using (OPDebug perf = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    Repository repository = connectionManager.GetRepositoryByNameEx(repositoryName);
                    perf.Result = new OPDataResult<OPTag[]>(OPTag.RetrieveAllTags(repository));
                }
                catch (Exception e)
                {
                    perf.Result = new OPDataResult<OPTag[]>(e);
                }
                return perf.Result as OPDataResult<OPTag[]>;
            }
        }

        /// <summary>
        /// Builds email field maps from three inputs: the database, the user settings the
        /// connection manager returns for that database, and the requested field names. Only
        /// repositoryName reaches OPDebug.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPOutlookFieldMap[]> GetEmailFieldMap(string repositoryName, string[] fieldsNames)
        {
            using (OPDebug perf = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);
                    UserSettings settings = connectionManager.GetUserSettings(database);
                    perf.Result = new OPDataResult<OPOutlookFieldMap[]>(OPOutlookFieldMap.GetEmailFieldMap(database, settings, fieldsNames));
                }
                catch (Exception e)
                {
                    perf.Result = new OPDataResult<OPOutlookFieldMap[]>(e);
                }
                return perf.Result as OPDataResult<OPOutlookFieldMap[]>;
            }
        }



        /// <summary>
        /// Takes a read-write lock on a document. The cached copy for this repository name and ID
        /// is cleared first, then the document is fetched and locked. If the clear throws, no
        /// document is fetched or locked.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPResult Lock(string repositoryName, int entryId)
        {
            using (OPDebug perf = new OPDebug(repositoryName, entryId))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);

                    OfficeIntegrationManager.ClearCachedDocument(repositoryName, entryId);
                    LFDocument doc = OfficeIntegrationManager.GetDocument(database, entryId);
                    doc.LockObject(Lock_Type.LOCK_TYPE_READWRITE);
                    perf.Result = new OPResult(true);
                }
                catch (Exception e)
                {
                    perf.Result = new OPResult(e);
                }
                return perf.Result;
            }
        }

        /// <summary>
        /// Clears the cached document for this entry and reports success. It makes no call on the
        /// document itself, so the result is true whenever the connection lookups and
        /// ClearCachedDocument finish without throwing. Only repositoryName reaches OPDebug.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPResult Unlock(string repositoryName, int entryId)
        {
            using (OPDebug perf = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);

                    OfficeIntegrationManager.ClearCachedDocument(repositoryName, entryId);
                    perf.Result = new OPResult(true);
                }
                catch (Exception e)
                {
                    perf.Result = new OPResult(e);
                }
                return perf.Result;
            }
        }

        /// <summary>
        /// Reads neither the session nor any repository. It only clears the cached document for
        /// this repository name and ID, so the sole failure point inside the try is
        /// ClearCachedDocument.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPResult DisposeEntry(string repositoryName, int entryId)
        {
            using (OPDebug perf = new OPDebug(repositoryName, entryId))
            {
                try
                {
                    OfficeIntegrationManager.ClearCachedDocument(repositoryName, entryId);
                    perf.Result = new OPResult(true);
                }
                catch (Exception e)
                {
                    perf.Result = new OPResult(e);
                }
                return perf.Result;
            }
        }

        /// <summary>
        /// Sets IsLocked on the document's PLockData, saves it with Update, and returns the lock
        /// time rather than a plain success flag.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPPLockDataResult PersistentLock(string repositoryName, int entryId, string comment)
        {
            using (OPDebug perf = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);

                    // The cache is cleared before the document is fetched here, whereas
                    // PersistentUnlock clears it only after its Update.
                    OfficeIntegrationManager.ClearCachedDocument(repositoryName, entryId);
                    LFDocument doc = OfficeIntegrationManager.GetDocument(database, entryId);
                    LFPLockData lockData = doc.PLockData;
                    lockData.IsLocked = true;
                    // A null or empty comment leaves Comment as loaded from the document, so
                    // locking with "" keeps any earlier lock comment. Non-empty text replaces it.
                    if (!string.IsNullOrEmpty(comment))
                        lockData.Comment = comment;
                    lockData.Update();
                    // DateLocked is read after Update from the same lockData object. The result
                    // uses a property initializer rather than the success constructor the other
                    // methods use.
                    perf.Result = new OPPLockDataResult() { LockDateTime = lockData.DateLocked };
                }
                catch (Exception e)
                {
                    perf.Result = new OPPLockDataResult(e);
                }
                return perf.Result as OPPLockDataResult;
            }
        }

        /// <summary>
        /// Creates a tag, reads it back by name, and optionally adds a description before returning
        /// it.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPTag> CreateNewTag(string repositoryName, string tagName, string tagDescription)
        {
            using (OPDebug perf = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);
                    LFTag tag = new LFTag();
                    // Create runs on a fresh LFTag, and the tag returned to the client is then
                    // read back with GetTagByName. The same tagName both creates and locates the
                    // tag.
                    tag.Create(database, tagName);
                    LFTag createdTag = database.GetTagByName(tagName);
                    // With a null or empty description there is no second write. With text such as
                    // "Contracts", the description is set and saved with a second Update. Either
                    // way, the returned OPTag is built from createdTag.
                    if (!string.IsNullOrEmpty(tagDescription))
                    {
                        createdTag.Description = tagDescription;
                        createdTag.Update();
                    }
                    perf.Result = new OPDataResult<OPTag>(OPTag.Create(createdTag));
                }
                catch (Exception e)
                {
                    perf.Result = new OPDataResult<OPTag>(e);
                }
                return perf.Result as OPDataResult<OPTag>;
            }
        }

        /// <summary>
        /// Clears IsLocked on the document's PLockData, saves it, and then drops the cached copy.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPResult PersistentUnlock(string repositoryName, int entryId)
        {
            using (OPDebug perf = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);

                    LFDocument doc = OfficeIntegrationManager.GetDocument(database, entryId);
                    LFPLockData lockData = doc.PLockData;
                    lockData.IsLocked = false;
                    lockData.Update();
                    // The cache is cleared only after Update succeeds. If fetching or updating
                    // throws, the cached copy remains and an error OPResult is returned.
                    OfficeIntegrationManager.ClearCachedDocument(repositoryName, entryId);
                    perf.Result = new OPResult(true);
                }
                catch (Exception e)
                {
                    perf.Result = new OPResult(e);
                }
                return perf.Result;
            }
        }

        /// <summary>
        /// Gets the document through OfficeIntegrationManager and returns its links, built by
        /// OPEntryLink.GetEntryLinks, as an array.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPEntryLink[]> GetEntryLinks(string repositoryName, int entryId)
        {
            using (OPDebug perf = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);
                    LFDocument doc = OfficeIntegrationManager.GetDocument(database, entryId);
                    perf.Result = new OPDataResult<OPEntryLink[]>(OPEntryLink.GetEntryLinks(doc).ToArray());
                }
                catch (Exception e)
                {
                    perf.Result = new OPDataResult<OPEntryLink[]>(e);
                }
                return perf.Result as OPDataResult<OPEntryLink[]>;
            }
        }

        /// <summary>
        /// Builds the grouped version list from the database and entry ID, then copies it into an
        /// array inside the try.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPVersionGroup[]> GetGroupedVersions(string repositoryName, int entryId)
        {
            using (OPDebug perf = new OPDebug(repositoryName, entryId))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);

                    perf.Result = new OPDataResult<OPVersionGroup[]>(OPVersionGroup.GetVersionList(database, entryId).ToArray());
                }
                catch (Exception e)
                {
                    perf.Result = new OPDataResult<OPVersionGroup[]>(e);
                }
                return perf.Result as OPDataResult<OPVersionGroup[]>;
            }
        }

        /// <summary>
        /// Fetches the document straight from database.GetEntryByID and casts it to LFDocument,
        /// without going through OfficeIntegrationManager. No cache clear happens here.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPResult PutUnderVersionGroup(string repositoryName, int entryId, OPNewVersionGroupOptions options)
        {
            using (OPDebug perf = new OPDebug(repositoryName, entryId))
            {
                try
                {
                    ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase database = connectionManager.GetRepositoryByName(repositoryName);

                    LFDocument doc = (LFDocument)database.GetEntryByID(entryId);
                    LFVersionData data = doc.VersionData;

                    // Version is set to 1 and the notes are taken from options.Comment. If options
                    // is null, the NullReferenceException occurs after Version is assigned but
                    // before Update is called, and it is returned as an error OPResult.
                    data.Version = 1;
                    data.VersionNotes = options.Comment;
                    data.Update();

                    perf.Result = new OPResult(true);
                }
                catch (Exception e)
                {
                    perf.Result = new OPResult(e);
                }
                return perf.Result;
            }
        }
    }
}
