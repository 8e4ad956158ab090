/*
 * Builds breadcrumb trails, each an array of node dictionaries with id, label, optional folder
 * flag and iconPath ordered from the repository root down to an entry, and caches them in the
 * caller's session. GetPathNodesToRoot passes enforced as false to GetPathNodesToRootEnforce,
 * which first checks the session cache under a reader lock. On a miss it walks upward one entry
 * listing per step and stops early when an ancestor's trail is already cached. It then reverses
 * the list and stores every prefix under a writer lock. Exceptions leaving the public methods are
 * rethrown through ErrorHandler.Standardize.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccessHandlers
{
    public class BreadCrumbService : BaseWAIHttpHandler, System.Web.SessionState.IReadOnlySessionState
    {
        [WAWebMethod]
        public string GetIconPathFromEntry(string repoName, int entryId)
        {
            try
            {
                // The repository is resolved by name through the session's connection manager, so
                // the icon lookup runs on the caller's own connection.
                var session = WebAccessSession.GetSessionObject();
                var db = session.ConnectionManager.GetRepositoryByName(repoName);
                return EntryHelper.GetIconPathFromEntry(entryId, db, context.Server, false, true);
            }
            catch (Exception exception)
            {
                throw ErrorHandler.Standardize(exception);
            }
        }

        [WAWebMethod]
        public Dictionary<string, object>[] GetPathNodesToRoot(string repoName, int entryId)
        {
            // The cache key holds only repository name and entry id, so a trail cached by this
            // call is also returned to enforced calls for the same entry, and the reverse.
            return this.GetPathNodesToRootEnforce(repoName, entryId, false);
        }

        [WAWebMethod]
        public Dictionary<string, object>[] GetPathNodesToRootEnforce(string repoName, int entryId, bool enforced)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
                Dictionary<string, Dictionary<string, object>[]> breadCrumbCache = session.BreadCrumbCache.Value;
                // The first call in a session creates the cache dictionary; later calls reuse the
                // same instance through session.BreadCrumbCache.
                if (breadCrumbCache == null)
                {
                    session.BreadCrumbCache.Value = breadCrumbCache = new Dictionary<string, Dictionary<string, object>[]>();
                }

                // For repository "R" and entry 42 the key is "R_42"; the same format is used for
                // every lookup and store below.
                string cacheKey = string.Format("{0}_{1}", repoName, entryId);
                using (Web.Util.Lock.GetReaderLock(session.BreadCrumbCacheLock))
                {
                    Dictionary<string, object>[] value = null;
                    if (breadCrumbCache.TryGetValue(cacheKey, out value))
                    {
                        // A hit returns the stored array itself, not a copy, and skips every
                        // repository call.
                        return value;
                    }
                }

                Repository repo = session.ConnectionManager.GetRepositoryByNameEx(repoName).Clone();
                LFConnection conn = repo.Conn;
                LFDatabase db = repo.DB;

                List<Dictionary<string, object>> breadCrumbNodes = new List<Dictionary<string, object>>();
                // An entry id of -1 yields a fixed two-node trail, the root and then the recycle
                // bin, with no listing lookups.
                if (entryId == -1)
                {
                    var node = new Dictionary<string, object>();
                    node.Add("id", 1);
                    node.Add("label", repoName);
                    node.Add("folder", true);
                    node.Add("iconPath", "Assets/images/icons/repository.gif");
                    breadCrumbNodes.Add(node);

                    node = new Dictionary<string, object>();
                    node.Add("id", -1);
                    node.Add("label", Obnevio.WebAccess.Resources.StringTable.GetString("RECYCLE_BIN"));
                    node.Add("iconPath", "Assets/images/icons/recycle.gif");
                    breadCrumbNodes.Add(node);
                }
                else if (entryId == (int)SpecialEntryNumber.RootFolder)
                {
                    var node = new Dictionary<string, object>();
                    node.Add("id", 1);
                    node.Add("label", repoName);
                    node.Add("folder", true);
                    string iconPath = "Assets/images/icons/repository.gif";
                    node.Add("iconPath", iconPath);
                    breadCrumbNodes.Add(node);
                }
                else
                {
                    // Without RepositoryAccess the listing also requests locator flags, which the
                    // walk checks at each step.
                    bool hasRepoPriv = conn.get_HasPrivilege(Privilege.RepositoryAccess);
                    LFSingleListingParams singleListingParams = new LFSO91Lib.LFSingleListingParamsClass();
                    singleListingParams.AddStandardColumn(Column_Type.ENTRY_Entry_Name);
                    singleListingParams.AddStandardColumn(Column_Type.ENTRY_ID);
                    singleListingParams.AddStandardColumn(Column_Type.ENTRY_Type);
                    singleListingParams.AddStandardColumn(Column_Type.ENTRY_Display_Path);
                    singleListingParams.AddStandardColumn(Column_Type.ENTRY_Shortcut_Target_ID);
                    singleListingParams.AddStandardColumn(Column_Type.ENTRY_Shortcut_Target_Repo);
                    singleListingParams.AddStandardColumn(Column_Type.ENTRY_Locator_Volume_ID);
                    if (!hasRepoPriv)
                    {
                        singleListingParams.AddStandardColumn(Column_Type.ENTRY_Locator_Flags);
                    }

                    bool nodesInCache = false;
                    // Nodes are gathered leaf first; each step's ENTRY_ID value becomes the next
                    // entry visited, and the loop ends when that value is 1.
                    while (entryId != 1)
                    {
                        try
                        {
                            // The enforced flag is passed to the session's listing call; each step
                            // reads only row 1 of the result.
                            LFSingleEntryListing singleEntryListing = session.RetrieveGenericEntryListing(db, entryId, singleListingParams, enforced);
                            int parentEntryId = (int)singleEntryListing.get_DatumByColType(1, Column_Type.ENTRY_ID);
                            Entry_Type entryType = (Entry_Type)singleEntryListing.get_DatumByColType(1, Column_Type.ENTRY_Type);
                            string entryName = singleEntryListing.get_DatumByColTypeAsString(1, Column_Type.ENTRY_Entry_Name);
                            if (!hasRepoPriv)
                            {
                                int flags = (int)singleEntryListing.get_DatumByColType(1, Column_Type.ENTRY_Locator_Flags);
                                // An entry whose flags have bit 1 clear ends the walk, so that
                                // entry and everything above it are left out of the trail.
                                if ((flags & 1) == 0)
                                {
                                    break;
                                }
                            }

                            var node = new Dictionary<string, object>();
                            node.Add("id", entryId);
                            node.Add("label", entryName);
                            node.Add("folder", entryType == Entry_Type.FOLDER);
                            string iconPath = EntryHelper.GetIconPathFromEntry(entryId, db, context.Server, null, false, false, false, singleEntryListing);
                            node.Add("iconPath", iconPath);
                            breadCrumbNodes.Add(node);

                            // Cached trails are stored root first, so a reversed copy is appended
                            // to keep the leaf-first order. With "R_5" holding [root, 5] and a
                            // walk from 9 whose next id is 5, the list becomes [9, 5, root] and
                            // later [root, 5, 9].
                            cacheKey = string.Format("{0}_{1}", repoName, parentEntryId);
                            using (Web.Util.Lock.GetReaderLock(session.BreadCrumbCacheLock))
                            {
                                Dictionary<string, object>[] value = null;
                                if (breadCrumbCache.TryGetValue(cacheKey, out value))
                                {
                                    List<Dictionary<string, object>> reversedValue = new List<Dictionary<string, object>>(value);
                                    reversedValue.Reverse();
                                    breadCrumbNodes.AddRange(reversedValue);
                                    nodesInCache = true;
                                    break;
                                }
                            }

                            entryId = parentEntryId;
                        }
                        catch (Exception)
                        {
                            // Any failure in a step just ends the walk and keeps the nodes already
                            // gathered.
                            break;
                        }
                    }

                    // The root node is added only when the walk reached it by itself. A cache hit
                    // already supplied the root, and an early stop leaves entryId on some other
                    // value, so that trail has no root node.
                    if (entryId == (int)SpecialEntryNumber.RootFolder && (!nodesInCache))
                    {
                        var node = new Dictionary<string, object>();
                        node.Add("id", 1);
                        node.Add("label", repoName);
                        node.Add("folder", true);
                        string iconPath = EntryHelper.GetIconPathFromEntry(entryId, db, context.Server);
                        node.Add("iconPath", iconPath);
                        breadCrumbNodes.Add(node);
                    }

                    // Reversing here gives the root-first order that both callers and the cache
                    // use.
                    breadCrumbNodes.Reverse();
                }

                // Each prefix is cached under its last node's id. For example, [root, 5, 9] stores
                // "R_1" as [root], "R_5" as [root, 5] and "R_9" as [root, 5, 9], so later requests
                // for any of those entries hit the cache. The recycle-bin case stores "R_-1" this
                // way too.
                for (int i = 0; i < breadCrumbNodes.Count; i++)
                {
                    Dictionary<string, object> node = breadCrumbNodes[i];
                    int nodeEntryId = (int)node["id"];
                    cacheKey = string.Format("{0}_{1}", repoName, nodeEntryId);
                    // The check runs under the writer's lock, so a key another request cached
                    // first is kept.
                    using (Web.Util.Lock.GetWriterLock(session.BreadCrumbCacheLock))
                    {
                        if (!breadCrumbCache.ContainsKey(cacheKey))
                        {
                            breadCrumbCache[cacheKey] = breadCrumbNodes.GetRange(0, i + 1).ToArray();
                        }
                    }
                }

                return breadCrumbNodes.ToArray();
            }
            catch (Exception exception)
            {
                // Standardize turns any failure, including a failed repository lookup or clone,
                // into the exception type the handler framework reports.
                throw ErrorHandler.Standardize(exception);
            }
        }
    }
}
