/*
 * Exposes records-management operations on a repository as web methods. Lookup methods list
 * locations, retention schedules, cutoff instructions, cycles and event types; other methods read
 * an entry's retention status and allowed actions, or change its state (close, reopen, cutoff,
 * event dates, final disposition, transfer, property dialogs). Most methods get the session
 * object, resolve the repository by name and open the entry through the session's OpenEntries.
 * GetPropertyObj then yields either record-folder properties or record properties, and callers
 * branch on which type came back. Writes assign properties and then call Update, and most methods
 * pass any exception through ErrorHandler.Standardize before rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using Web.Util;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using Util = Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// Handler class whose WAWebMethod-tagged public methods are the callable operations; the
    /// private and protected helpers only serve them. The two marker interfaces ask ASP.NET for
    /// session state, with IReadOnlySessionState marking that access as read-only.
    /// </summary>
    public class RecordsManagementService : BaseWAIHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        /// <summary>
        /// Returns "HasRM" plus "Locations", an array of location names. When the server lacks the
        /// "Records Management" feature, "Locations" is still present as an empty array, so the
        /// client can read both keys on either path.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> GetAllLocation(string repoName)
        {
            // Created outside the try so the same instance is returned after the try block
            // completes.
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);
                List<string> locations = new List<string>();

                // The feature is checked on the server object behind the database; none of the
                // records-management collections are touched unless it reports the feature.
                if (((ILFServer)(db.Server)).HasFeature("Records Management"))
                {
                    data["HasRM"] = true;
                    ILFRecordMgrProperties rmProp = ((ILFDatabase)db).RecordMgrProperties;
                    ILFCollection collection = rmProp.GetAllLocations();
                    foreach (ILFLocation location in collection)
                    {
                        locations.Add(location.Name);
                    }
                }
                else data["HasRM"] = false;
                // Assigned after the if/else so the key exists in both branches.
                data["Locations"] = locations.ToArray();
            }
            catch (Exception ex)
            {
                // Every failure, including an unknown repository name, leaves as a standardized
                // exception rather than a partly filled dictionary.
                throw Util.ErrorHandler.Standardize(ex);
            }
            return data;
        }

        /// <summary>
        /// Returns "HasRM" and two parallel arrays, "Ids" and "Names". Index i in both refers to
        /// the same retention schedule, so the client must keep them aligned.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> GetAllRetentionSchedule(string repoName)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);
                List<string> ids = new List<string>();
                List<string> names = new List<string>();

                if (((ILFServer)(db.Server)).HasFeature("Records Management"))
                {
                    data["HasRM"] = true;
                    ILFRecordMgrProperties rmProp = ((ILFDatabase)db).RecordMgrProperties;
                    ILFCollection retSchedCollection = rmProp.GetAllRetentionSchedules();
                    foreach (ILFRetentionSchedule retSched in retSchedCollection)
                    {
                        // IDs are sent as strings; RecordPropertiesDialog_Callback and
                        // RecordSeriesPropertiesDialog_Callback read "RetentionSchedule" back as a
                        // string and Int32.TryParse it, so a value taken from this list
                        // round-trips to GetRetentionScheduleByID.
                        ids.Add(retSched.ID.ToString());
                        names.Add(retSched.Name);
                    }
                }
                else data["HasRM"] = false;
                data["Ids"] = ids.ToArray();
                data["Names"] = names.ToArray();
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
            return data;
        }

        /// <summary>
        /// Lists cutoff criteria as parallel "Ids" and "Names" arrays. The dialog callbacks send a
        /// chosen ID back under "CutoffInstruction" and resolve it with GetCutoffCriterionByID.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> GetAllCutoffInstruction(string repoName)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);
                List<string> ids = new List<string>();
                List<string> names = new List<string>();

                if (((ILFServer)(db.Server)).HasFeature("Records Management"))
                {
                    data["HasRM"] = true;
                    ILFRecordMgrProperties rmProp = ((ILFDatabase)db).RecordMgrProperties;
                    ILFCollection collection = rmProp.GetAllCutoffCriteria();
                    foreach (ILFCutoffCriterion cutoff in collection)
                    {
                        // Stringified for the same round trip as retention schedule IDs: the
                        // callbacks parse it with Int32.TryParse.
                        ids.Add(cutoff.ID.ToString());
                        names.Add(cutoff.Name);
                    }
                }
                else data["HasRM"] = false;
                data["Ids"] = ids.ToArray();
                data["Names"] = names.ToArray();
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
            return data;
        }

        /// <summary>
        /// Returns parallel "Codes" and "Descriptions" arrays. A cycle is later looked up by its
        /// code (GetCycleByCode on dict["ReviewCycle"]), not by an ID, so the code is the value the
        /// client must send back.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> GetAllCycles(string repoName)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);
                List<string> codes = new List<string>();
                List<string> descriptions = new List<string>();
                if (((ILFServer)(db.Server)).HasFeature("Records Management"))
                {
                    data["HasRM"] = true;
                    ILFRecordMgrProperties rmProp = ((ILFDatabase)db).RecordMgrProperties;
                    ILFCollection collection = rmProp.GetAllCycles();
                    foreach (ILFCycle cycle in collection)
                    {
                        codes.Add(cycle.Code);
                        descriptions.Add(cycle.Description);
                    }
                }
                else data["HasRM"] = false;
                data["Codes"] = codes.ToArray();
                data["Descriptions"] = descriptions.ToArray();
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
            return data;
        }

        /// <summary>
        /// Returns only event names under "Names", with no IDs, alongside the usual "HasRM" flag.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> GetAllEventTypes(string repoName)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);
                List<string> names = new List<string>();
                if (((ILFServer)(db.Server)).HasFeature("Records Management"))
                {
                    data["HasRM"] = true;
                    ILFRecordMgrProperties rmProp = ((ILFDatabase)db).RecordMgrProperties;
                    ILFCollection collection = rmProp.GetAllEvents();
                    foreach (ILFEvent evt in collection)
                    {
                        names.Add(evt.Name);
                    }
                }
                else data["HasRM"] = false;
                data["Names"] = names.ToArray();
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
            return data;
        }

        /// <summary>
        /// Builds one flat dictionary describing a record folder or record: which UI sections to
        /// show, which actions are allowed, current status, locations, key dates, event and
        /// transfer data. Every value comes from a RecordFolderHelper call on the properties object
        /// returned by GetPropertyObj.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> GetRecordManagementData(string repoName, int entryId)
        {
            try
            {
                Dictionary<string, object> data = new Dictionary<string, object>();

                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);

                // If the entry is neither a record folder nor a record, an empty dictionary is
                // returned; the client can detect this by the missing keys.
                object rmEntity = GetPropertyObj(entryId, WASession, repoName);
                if (rmEntity == null) return data;
                data.Add("ShowAltRetentionSection", RecordFolderHelper.ShowAltRetentionSection(rmEntity));
                data.Add("ShowSetEventDate", RecordFolderHelper.ShowSetEventDate(rmEntity));
                data.Add("ShowRetentionTransfer", RecordFolderHelper.ShowRetentionTransfer(rmEntity));
                data.Add("ShowRetentionAccession", RecordFolderHelper.ShowRetentionAccession(rmEntity));
                data.Add("ShowRetentionDestroy", RecordFolderHelper.ShowRetentionDestroy(rmEntity));
                data.Add("AllowClose", RecordFolderHelper.AllowClose(rmEntity));
                data.Add("AllowReopen", RecordFolderHelper.AllowReopen(rmEntity));
                data.Add("AllowModifyEventDates", RecordFolderHelper.AllowModifyEventDates(rmEntity));
                data.Add("AllowCutoff", RecordFolderHelper.AllowCutoff(rmEntity));
                data.Add("AllowUncutoff", RecordFolderHelper.AllowUncutoff(rmEntity));
                data.Add("AllowExportForTransfer", RecordFolderHelper.AllowExportForTransfer(rmEntity));
                data.Add("AllowConfirmTransfer", RecordFolderHelper.AllowConfirmTransfer(rmEntity));
                data.Add("AllowDestroy", RecordFolderHelper.AllowDestroy(rmEntity));
                data.Add("AllowExportForAccession", RecordFolderHelper.AllowExportForAccession(rmEntity));
                data.Add("AllowConfirmAccession", RecordFolderHelper.AllowConfirmAccession(rmEntity));
                data.Add("AllowAltRetentionSetEvent", RecordFolderHelper.AllowAltRetentionSetEvent(rmEntity));
                data.Add("AllowAltRetentionUnsetEvent", RecordFolderHelper.AllowAltRetentionUnsetEvent(rmEntity));
                // The path is read from the entry fetched directly by ID from the database and is
                // appended to the repository name with no separator in between. For example,
                // "Repo" plus a FullPath of "\Records\F1" gives "Repo\Records\F1".
                data.Add("CurrentPath", string.Format("{0}{1}", repoName, ((ILFEntry)db.GetEntryByID(entryId)).FullPath));
                data.Add("CurrentStatus", RecordFolderHelper.GetStatusString(rmEntity));
                data.Add("CurrentLocation", RecordFolderHelper.GetCurrentLocation(rmEntity));
                data.Add("CriticalEventDate", RecordFolderHelper.CriticalEventDate(rmEntity));
                data.Add("CutoffEligibilityDate", RecordFolderHelper.GetCutoffEligDate(rmEntity));
                data.Add("FinalDispositionEligibilityDate", RecordFolderHelper.GetFinalDispEligDate(rmEntity));
                data.Add("CurTransferLocation", RecordFolderHelper.GetCurrentTransferLocation(rmEntity));
                data.Add("CurTransferInstruction", RecordFolderHelper.GetCurrentTransferInstruction(rmEntity));
                data.Add("AccessionLocation", RecordFolderHelper.GetAccessionLocation(rmEntity));
                data.Add("AltRetentionEvent", RecordFolderHelper.GetAltRetentionEvent(rmEntity));
                data.Add("AltEventDateString", RecordFolderHelper.GetAltEventDateString(rmEntity));
                data.Add("Events", RecordFolderHelper.GetEventDateData(rmEntity));
                data.Add("Transfers", RecordFolderHelper.GetTransferLocationData(rmEntity));
                data.Add("IsCutoff", RecordFolderHelper.IsCutoff(rmEntity));
                data.Add("HasRetSched", RecordFolderHelper.HasRetentionSchedule(rmEntity));
                return data;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Maps an entry ID to its records-management properties. A record folder yields
        /// RecordFolderProperties, an entry whose IsRecord is true yields RecordProperties, and
        /// anything else yields null. The folder test runs first, so a record folder is always
        /// returned as folder properties; callers use "is" checks to tell the two result types
        /// apart.
        /// </summary>
        private static object GetPropertyObj(int entryId, WebAccessSession WASession, string repoName)
        {
            object rmEntity = null;
            // Opened read-only with the Semantic shortcut option, the same way most callers open
            // the entry themselves.
            ILFEntry entry = WASession.OpenEntries.GetEntry(repoName, entryId, OpenOption.ReadOnly, ShortcutOption.Semantic);
            // The && short-circuits, so the folder cast runs only for folder entries. The cast
            // through object defers the type check to run time.
            if (entry.EntryType == Entry_Type.ENTRY_TYPE_FOLDER && ((ILFFolder)(object)entry).IsRecordFolder)
            {
                ILFFolder rf = (LFFolder)(object)entry;
                rmEntity = (rf.IsRecordFolder) ? rf.RecordFolderProperties : null;
            }
            else if (entry.IsRecord)
            {
                rmEntity = (entry.IsRecord) ? entry.RecordProperties : null;
            }
            return rmEntity;
        }

        /// <summary>
        /// Marks a record folder closed and returns "parentId", the ID of its parent folder. For a
        /// folder that is not a record folder, nothing is written, but parentId is still returned.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> CloseFolder(string repoName, int folderId)
        {
            try
            {
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);

                // Fetched directly from the database rather than through OpenEntries, and the cast
                // assumes folderId names a folder.
                ILFFolder folder = (LFFolder)(object)db.GetEntryByID(folderId);
                ILFRecordFolderProperties rfProps = (folder.IsRecordFolder) ? folder.RecordFolderProperties : null;

                Dictionary<string, object> data = new Dictionary<string, object>();

                // Read before the update and independent of it, so the client gets a parent to
                // navigate to even when no change is made.
                data["parentId"] = ((ILFFolder)folder.ParentFolder).ID;
                if (rfProps != null)
                {
                    // The flag change is not persisted until Update on the next line runs.
                    rfProps.IsClosed = true;
                    rfProps.Update();
                }
                return data;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Mirror of CloseFolder that clears IsClosed. It returns the same "parentId" key and does
        /// nothing for a folder that is not a record folder.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> ReopenFolder(string repoName, int folderId)
        {
            try
            {
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);

                ILFFolder folder = (LFFolder)(object)db.GetEntryByID(folderId);
                ILFRecordFolderProperties rfProps = (folder.IsRecordFolder) ? folder.RecordFolderProperties : null;

                Dictionary<string, object> data = new Dictionary<string, object>();
                data["parentId"] = ((ILFFolder)folder.ParentFolder).ID;
                if (rfProps != null)
                {
                    rfProps.IsClosed = false;
                    rfProps.Update();
                }

                return data;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Cuts off a record folder or a record and returns "parentId" and "performedCutoff". For a
        /// record backed by a document, check-out and the persistent lock are cleared first, so the
        /// cutoff runs on a document that is neither checked out nor locked.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> PerformCutoff(string repoName, int entryId)
        {
            try
            {
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);
                object cp = GetPropertyObj(entryId, WASession, repoName);

                Dictionary<string, object> data = new Dictionary<string, object>();
                // The parent is resolved with ShortcutOption.Default, while GetPropertyObj opened
                // the same ID with ShortcutOption.Semantic.
                data["parentId"] = ((ILFFolder)WASession.OpenEntries.GetEntry(repoName, entryId, OpenOption.ReadOnly, ShortcutOption.Default).ParentFolder).ID;
                // The type test chooses between the folder and record paths; a null from
                // GetPropertyObj matches neither branch.
                if (cp is ILFRecordFolderProperties)
                {
                    (cp as ILFRecordFolderProperties).Cutoff();
                    (cp as ILFRecordFolderProperties).Update();
                } 
                else if (cp is ILFRecordProperties) 
                {
                    ILFRecordProperties rp = cp as ILFRecordProperties;

                    // The as-cast gives null when the record is not a document, which skips the
                    // check-out and lock handling entirely.
                    ILFDocument doc = rp.Record as ILFDocument;
                    if (doc != null)
                    {
                        LFVersionControlInfo versionInfo = doc.VersionControlInfo;
                        // Any pending check-out is undone, which discards it, before cutoff.
                        if (versionInfo.IsCheckedOut)
                        {
                            versionInfo.UndoCheckOut();
                        }
                        LFPLockData lockData = doc.PLockData;
                        if (lockData.IsLocked)
                        {
                            // The lock object has its own Update, separate from the record
                            // properties' Update below.
                            lockData.IsLocked = false;
                            lockData.Update();
                        }
                    }

                    // Cutoff followed by Update; the cutoff state is stored only when Update
                    // succeeds.
                    rp.Cutoff();
                    rp.Update();
                }

                // Set on every path that returns normally, including when the entry was neither
                // kind.
                data["performedCutoff"] = true;
                return data;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Reverses a cutoff on a record folder or record. There is no check-out or lock handling
        /// on this path. The success flag reuses the key "performedCutoff", so the client reads the
        /// same key for both operations.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> PerformUncutoff(string repoName, int entryId)
        {
            try
            {
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);
                object cp = GetPropertyObj(entryId, WASession, repoName);

                Dictionary<string, object> data = new Dictionary<string, object>();
                data["parentId"] = ((ILFFolder)WASession.OpenEntries.GetEntry(repoName, entryId, OpenOption.ReadOnly, ShortcutOption.Default).ParentFolder).ID;
                if (cp is ILFRecordFolderProperties)
                {
                    (cp as ILFRecordFolderProperties).UnCutoff();
                    (cp as ILFRecordFolderProperties).Update();
                }
                else if (cp is ILFRecordProperties) 
                {
                    (cp as ILFRecordProperties).UnCutoff();
                    (cp as ILFRecordProperties).Update();
                }

                data["performedCutoff"] = true;
                return data;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Clears the date of one event in a record folder's cutoff criterion. Returns true
        /// whenever no exception occurs, including when the entry is not a record folder or has no
        /// event at that index.
        /// </summary>
        [WAWebMethod]
        public bool UnsetEventDate(string repoName, int folderId, int eventIndex)
        {
            try
            {
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);
                ILFFolder folder = (LFFolder)(object)WASession.OpenEntries.GetEntry(repoName, folderId, OpenOption.ReadOnly, ShortcutOption.Semantic);
                ILFRecordFolderProperties rfProps = (folder.IsRecordFolder) ? folder.RecordFolderProperties : null;
                if (rfProps != null)
                {
                    // EP_GetCalculatedRetention walks this same indexer from 1 to Count, so
                    // eventIndex follows that 1-based numbering.
                    ILFEvent evt = rfProps.CutoffCriterion[eventIndex];
                    if (evt != null)
                    {
                        // Passing null as the date clears the event date instead of setting one.
                        rfProps.set_EventDate(evt, null);
                        rfProps.Update();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Sets one cutoff-criterion event date on a record folder. The index follows the same
        /// 1-based numbering as UnsetEventDate.
        /// </summary>
        [WAWebMethod]
        public bool SetEventDate(string repoName, int folderId, int eventIndex, DateTime newEventDate)
        {
            try
            {
                WebAccessSession WASession = WebAccessSession.GetSessionObject();

                ILFFolder folder = (LFFolder)(object)WASession.OpenEntries.GetEntry(repoName, folderId, OpenOption.ReadOnly, ShortcutOption.Semantic);
                ILFRecordFolderProperties rfProps = (folder.IsRecordFolder) ? folder.RecordFolderProperties : null;
                if (rfProps != null)
                {
                    ILFEvent evt = rfProps.CutoffCriterion[eventIndex];
                    if (evt != null)
                    {
                        // Only the date part is stored: a value at 15:30 on some day is saved as
                        // midnight of that day.
                        rfProps.set_EventDate(evt, newEventDate.Date);
                        rfProps.Update();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Sets the trigger date on either a record folder or a record. Unlike SetEventDate, the
        /// full DateTime is assigned, including any time of day.
        /// </summary>
        [WAWebMethod]
        public bool SetAltEventDate(string repoName, int entryId, DateTime newEventDate)
        {
            try
            {
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                // The return value is discarded; the entry itself is opened by repository name
                // inside GetPropertyObj.
                WASession.ConnectionManager.GetRepositoryByName(repoName);
                object rmEntity = GetPropertyObj(entryId, WASession, repoName);
                if (rmEntity is ILFRecordFolderProperties)
                {
                    ((ILFRecordFolderProperties)rmEntity).TriggerDate = newEventDate;
                    ((ILFRecordFolderProperties)rmEntity).Update();
                }
                else if (rmEntity is ILFRecordProperties)
                {
                    ((ILFRecordProperties)rmEntity).TriggerDate = newEventDate;
                    ((ILFRecordProperties)rmEntity).Update();
                }
                // True is returned even when the entry is neither kind and nothing was changed.
                return true;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Clears the trigger date by assigning null, using the same folder/record branching as
        /// SetAltEventDate.
        /// </summary>
        [WAWebMethod]
        public bool UnsetAltEventDate(string repoName, int entryId)
        {
            try
            {
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                WASession.ConnectionManager.GetRepositoryByName(repoName);
                object rmEntity = GetPropertyObj(entryId, WASession, repoName);
                if (rmEntity is ILFRecordFolderProperties)
                {
                    ((ILFRecordFolderProperties)rmEntity).TriggerDate = null;
                    ((ILFRecordFolderProperties)rmEntity).Update();
                }
                else if (rmEntity is ILFRecordProperties)
                {
                    ((ILFRecordProperties)rmEntity).TriggerDate = null;
                    ((ILFRecordProperties)rmEntity).Update();
                }
                return true;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
        }




        /// <summary>
        /// Confirms final disposition and reports "parentID" (capital D, unlike "parentId"
        /// elsewhere) and "rfDestroyed". A record folder that is not itself eligible but holds
        /// eligible records has those records disposed one by one. Otherwise the folder or record
        /// itself is disposed, and afterwards the method checks whether the entry still opens.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> ConfirmFinalDisposition(string repoName, int entryId)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);

                // Properties are looked up before any change, because after disposition the entry
                // may no longer exist.
                object recordObj = GetPropertyObj(entryId, WASession, repoName);
                ILFEntry entry = WASession.OpenEntries.GetEntry(repoName, entryId, OpenOption.ReadOnly, ShortcutOption.Semantic);

                // The parent ID is captured now, because the entry may be gone once disposition
                // runs and its parent could no longer be read.
                int parentId = ((ILFFolder)entry.ParentFolder).ID;

                if (recordObj is ILFRecordFolderProperties)
                {
                    LFRecordFolderProperties folderProps = (LFRecordFolderProperties)recordObj;
                    // This branch runs only when the folder is not eligible but some records
                    // inside it are. An eligible folder, or one with no eligible records, goes to
                    // the else branch.
                    if (!folderProps.IsEligibleForFinalDisposition && folderProps.AreRecordsEligibleForDisp())
                    {
                        ILFCollection eligCollection = folderProps.GetRecordsEligibleForDisp();
                        foreach (LFRecordProperties r in eligCollection)
                        {
                            // Each record has its own try, so one record that fails does not stop
                            // the rest of the collection from being processed.
                            try
                            {
                                r.ConfirmFinalDisposition();
                                r.Update();
                            }
                            catch (Exception) { }
                        }

                        // Here the folder itself is reported as the "parent", so the client stays
                        // in the folder whose contents changed. The folder is not destroyed on
                        // this path.
                        data["parentID"] = entry.ID;
                        data["rfDestroyed"] = false;
                        return data;
                    }
                    else
                    {
                        // Disposition is confirmed on the folder as a whole.
                        folderProps.ConfirmFinalDisposition();
                        try
                        {
                            folderProps.Update();
                        }
                        catch (System.Runtime.InteropServices.COMException ex)
                        {
                            // The COM HRESULT is mapped to an LfErrorEnum value so that one
                            // specific outcome can be recognised.
                            LfErrorEnum lfError = (LfErrorEnum)Obnevio.WebAccess.Common.Util.ErrorHandler.ConvertToLfError(ex.ErrorCode);
                            // An "entry destroyed" error from Update counts as success, because
                            // destruction is the expected result of final disposition; any other
                            // COM error goes on to the outer catch.
                            if (lfError != LfErrorEnum.LFERR_RM_ENTRY_DESTROYED)
                            {
                                throw ex;
                            }
                        }
                    }
                }
                else if (recordObj is ILFRecordProperties)
                {
                    ((ILFRecordProperties)recordObj).ConfirmFinalDisposition();
                    ((ILFRecordProperties)recordObj).Update();
                }

                try
                {
                    // The entry is reopened to learn whether it still exists after disposition.
                    entry = WASession.OpenEntries.GetEntry(repoName, entryId, OpenOption.ReadOnly, ShortcutOption.Semantic);
                }
                catch (Exception) 
                {
                    // Any failure to open is treated as the entry having been destroyed.
                    entry = null;
                }
                data["parentID"] = parentId;
                // True exactly when the reopen above failed; for a record that still exists after
                // disposition, it stays false.
                data["rfDestroyed"] = entry == null;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
            return data;
        }
        /// <summary>
        /// Does the folder, or any folder below it, contain a PDF document?
        /// </summary>
        [WAWebMethod]
        public bool FolderContainsPDF(string repoName, int folderId)
        {
            try
            {
                bool containsPDF = false;
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                LFDatabase db = WASession.ConnectionManager.GetRepositoryByName(repoName);

                ILFFolder folder = (LFFolder)(object)WASession.OpenEntries.GetEntry(repoName, folderId, OpenOption.ReadOnly, ShortcutOption.Default);
                LFQuery query = (LFQuery)db.CreateQuery();
                // Single quotes in the path are doubled because the path is placed inside a quoted
                // string in the query text; a path of \A's becomes \A''s. Only entries whose
                // extension equals 'pdf' and whose path the query function reports as below the
                // folder are selected.
                query.Command = String.Format("select e.entry_id from lf.entry e " + "where e.extension = 'pdf' and " + "is_descendantof(e.path, '{0}') = 1", folder.FullPath.Replace("'", "''"));
                query.BeginSearch(true);
                LFQueryResult result = (LFQueryResult)query.GetResult();
                // Only whether a first row exists matters, so the result is not read any further.
                if (result.Next())
                {
                    containsPDF = true;
                }
                // The query is disposed before the result is returned.
                query.Dispose();

                return containsPDF;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Computes projected retention for the first ID in entryIds only. It returns
        /// "FinalDispEligibilityDate" as a short date string and, when the entry is a record folder
        /// or record, "Transfers" projected from the given date. An empty array, or a first item
        /// that is not an integer, throws before anything is opened.
        /// </summary>
        private Dictionary<string, object> COP_GetCalculatedRetention(WebAccessSession WASession,
            string repoName, string[] entryIds, DateTime date)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            // The result is not kept; the entry below is opened through WASession.OpenEntries.
            ConnectionManager.GetConnectionManager(context.Session).GetRepositoryByName(repoName);

            int id = Int32.Parse(entryIds[0]);
            string dispEligDate = "";
            object rfP = null;
            ILFEntry rmEntity = WASession.OpenEntries.GetEntry(repoName, id, OpenOption.ReadOnly, ShortcutOption.Semantic);
            if (rmEntity.EntryType == Entry_Type.ENTRY_TYPE_FOLDER && ((ILFFolder)rmEntity).IsRecordFolder)
            {
                ILFFolder rf = (LFFolder)(object)rmEntity;
                LFRecordFolderProperties rfProp = rf.RecordFolderProperties;
                // The calculated value is unboxed to DateTime, so this path expects a date back
                // from CalcDispEligDate.
                dispEligDate = Util.DateTimeUtil.GetShortDateString((DateTime)rfProp.CalcDispEligDate(date));
                rfP = (rf.IsRecordFolder) ? rfProp : null;
            } 
            else if (rmEntity.IsRecord)
            {
                LFRecordProperties recProp = rmEntity.RecordProperties;
                dispEligDate = Util.DateTimeUtil.GetShortDateString((DateTime)recProp.CalcDispEligDate(date));
                rfP = (rmEntity.IsRecord) ? recProp : null;
            }
            // For entries that are neither kind, only the empty "FinalDispEligibilityDate" string
            // is returned.
            if (rfP != null)
                data.Add("Transfers", RecordFolderHelper.GetProjectedTransferLocationData(rfP, date));
            data.Add("FinalDispEligibilityDate", dispEligDate);
            return data;
        }

        /// <summary>
        /// Acts only when calcRetention equals the literal "calcRetention" and returns null for any
        /// other value. The date string is parsed with the repository locale, optionally using the
        /// client-supplied format.
        /// </summary>
        [WAWebMethod]
        public object COP_Callback(string calcRetention, string dateString, string dateFormat, string repoName, string[] entryIds)
        {
            try
            {
                if (calcRetention == "calcRetention")
                {
                    // A null or empty dateFormat keeps the repository's own short-date pattern
                    // (see RMHijriDateHelper).
                    DateTime cutOffDate = RMHijriDateHelper(dateString, dateFormat);
                    return COP_GetCalculatedRetention(WebAccessSession.GetSessionObject(), repoName, entryIds, cutOffDate);
                }

                return null;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// GetCalculatedRetention
        /// </summary>
        /// <returns>
        /// "CutoffEligibilityDate" and "FinalDispEligibilityDate" as short date strings,
        /// and "Transfers" when a cutoff eligibility date could be calculated.
        /// </returns>
        private Dictionary<string, object> EP_GetCalculatedRetention(WebAccessSession WASession,
            string repoName, string[] ids, LFEventDate[] eventDates)
        {
            // Only the first ID is used.
            Dictionary<string, object> data = new Dictionary<string, object>();
            int recordId = Int32.Parse(ids[0]);
            // Stays null when the cutoff calculation fails or the entry is not a record folder;
            // the Transfers block below depends on that.
            DateTime? cutoffEligDate = null;
            string cutoffString = "";
            string recDispEligDate = "";
            object recordObj = null;
            ILFEntry rmEntity = WASession.OpenEntries.GetEntry(repoName, recordId, OpenOption.ReadOnly, ShortcutOption.Semantic);
            
            if (rmEntity.EntryType == Entry_Type.ENTRY_TYPE_FOLDER && ((ILFFolder)rmEntity).IsRecordFolder)
            {
                ILFFolder rf = (LFFolder)(object)rmEntity;
                LFRecordFolderProperties rfProp = rf.RecordFolderProperties;
                LFCutoffCriterion lfc = rfProp.CutoffCriterion;
                // Event IDs are filled in criterion order: criterion item i (1-based) goes to
                // eventDates[i - 1]. With Count 3, slots 0, 1 and 2 get the IDs of events 1, 2 and
                // 3. The client's date strings must therefore follow the criterion's event order,
                // and there must be at least Count of them or the indexer throws.
                for (int i = 1; i <= ((ILFCutoffCriterion)lfc).Count; ++i)
                {
                    eventDates[i - 1].EventID = ((ILFEvent)((ILFCutoffCriterion)lfc)[i]).ID;
                }
                
                object ceDate = null;
                try
                {
                    // Any calculation failure is treated as "no date yet" instead of failing the
                    // request.
                    ceDate = rfProp.CalcCutoffEligDateByEv((eventDates));
                }
                catch (System.Exception)
                {
                    ceDate = null;
                }
                if (ceDate != null)
                    cutoffEligDate = (DateTime)ceDate;

                object dispDate = null;
                try
                {
                    // Same tolerance for the final-disposition date: a failure leaves the string
                    // empty.
                    dispDate = rfProp.CalcDispEligDateByEv((eventDates));
                }
                catch (System.Exception)
                {
                    dispDate = null;
                }
                if (dispDate != null)
                    recDispEligDate = Util.DateTimeUtil.GetShortDateString((DateTime)dispDate);

                bool hasFlexibleTrigger = ((ILFCutoffCriterion)rfProp.CutoffCriterion).IsTriggerWithAnyEvent;
                recordObj = (rf.IsRecordFolder) ? rfProp : null;
            }
            else if (rmEntity.IsRecord)
            {
            }

            // Transfers are projected only when the folder produced a cutoff eligibility date, and
            // they start from that date.
            if (recordObj != null && cutoffEligDate != null)
            {
                cutoffString = Util.DateTimeUtil.GetShortDateString((DateTime)cutoffEligDate);
                data.Add("Transfers", RecordFolderHelper.GetProjectedTransferLocationData(recordObj, ((DateTime)cutoffEligDate)));
            }
            // Both date keys are always present, as empty strings when nothing could be
            // calculated.
            data.Add("CutoffEligibilityDate", cutoffString);
            data.Add("FinalDispEligibilityDate", recDispEligDate);
            return data;
        }

        /// <summary>
        /// This is a callback function used for pages that contains
        /// the cutoff control and handles the user's request for
        /// calculated retention.
        /// </summary>
        [WAWebMethod]
        public object EP_Callback(string calcRetention, string[] dateStrings, string repoName, string[] ids)
        {
            // The session is fetched outside the try, so a failure here is not passed through
            // Standardize.
            WebAccessSession WASession = WebAccessSession.GetSessionObject();
            try
            {
                // Acts only for the literal "calcRetention"; a null dateStrings array also returns
                // null.
                if (calcRetention == "calcRetention")
                {
                    if (dateStrings == null)
                        return null;
                    // One LFEventDate per input string, in the same order, so that
                    // EP_GetCalculatedRetention can attach event IDs by position.
                    LFEventDate[] eventDates = new LFEventDate[dateStrings.Length];
                    for (int i = 0; i < dateStrings.Length; i++)
                    {
                        LFEventDate eventDate = new LFEventDate();

                        string curRepo = dateStrings[i];
                        // An empty string leaves that event without a date, and null is passed on
                        // to the calculation in its place.
                        if (string.IsNullOrEmpty(curRepo))
                        {
                            eventDate.Date = null;
                        }
                        else
                            eventDate.Date = RMHijriDateHelper(curRepo);
                        eventDates[i] = eventDate;
                    }
                    return EP_GetCalculatedRetention(WASession, repoName, ids, eventDates);
                }
                return null;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Parses a date with the repository locale's short date pattern; formatOverride,
        /// if given, replaces that pattern while parsing.
        /// </summary>
        public static DateTime RMHijriDateHelper (string dateString)
        {
            return RMHijriDateHelper(dateString, null);
        }
        /// <summary>
        /// Parses dateString with the locale of the logged-in repository, not one chosen by name.
        /// The locale object belongs to the connection, so a temporary pattern override must be
        /// undone before returning.
        /// </summary>
        public static DateTime RMHijriDateHelper (string dateString, string formatOverride)
        {
            WebAccessSession WASession = WebAccessSession.GetSessionObject();
            // Because the logged-in repository is used, the repoName passed to the callers plays
            // no part in which locale is used for parsing.
            Repository repo = WASession.ConnectionManager.GetLoggedInRepositoryEx();

            ILFLocale locale = repo.Conn.Locale;

            // Override the format from the repository, if desired
            string savedPattern = locale.get_Pattern(Locale_Format.ShortDateFormat);
            try
            {
                if (!string.IsNullOrEmpty(formatOverride))
                {
                    locale.set_Pattern(Locale_Format.ShortDateFormat, formatOverride);
                }
                // The parsed value is unboxed to DateTime, so the call expects Parse to return a
                // date.
                return (DateTime)locale.Parse(dateString, Locale_Format.ShortDateFormat);
            }
            finally
            {
                // Runs even when Parse throws, so a bad date string never leaves the connection's
                // locale with the override pattern.
                locale.set_Pattern(Locale_Format.ShortDateFormat, savedPattern);
            }
        }

        /// <summary>
        /// Computes the next review date of each listed document from one starting date and returns
        /// the distinct results as sorted short-date strings. If three documents give dates D2, D1
        /// and D2, the result is D1 then D2.
        /// </summary>
        protected string[] VRRDP_GetCalculatedDates(WebAccessSession WASession, 
            string repoName, string[] entryIds, DateTime date)
        {
            List<DateTime> dates = new List<DateTime>();
            for (int i = 0; i < entryIds.Length; i++)
            {
                // Each ID is assumed to name a document, because of the cast to LFDocument.
                LFDocument doc = (LFDocument)(object)WASession.OpenEntries.GetEntry(repoName, Int32.Parse(entryIds[i]), OpenOption.ReadOnly, ShortcutOption.Semantic);
                LFRecordProperties recProp = doc.RecordProperties;
                DateTime nextDate = (DateTime)recProp.CalcNextReviewDate(date);
                // Duplicates are removed by DateTime equality, so two dates that differ only in
                // time of day are both kept.
                if (!dates.Contains(nextDate))
                {
                    dates.Add(nextDate);
                }
                // Each document is disposed once its date has been read.
                doc.Dispose();
            }
            // Sorted as DateTime values before formatting, because sorting the formatted strings
            // would order them by text rather than by date.
            dates.Sort();
            List<string> ds = new List<string>();
            foreach (DateTime d in dates)
                ds.Add(Util.DateTimeUtil.GetShortDateString(d));
            return ds.ToArray();
        }

        /// <summary>
        /// Acts only for the literal "calcNext" and returns null otherwise.
        /// </summary>
        [WAWebMethod]
        public object VRRDP_Callback(string calcNext, string dateString, string repoName, string[] entryIds)
        {
            try
            {
                if (calcNext == "calcNext")
                {
                    // DateTime.Parse uses the server thread's culture, unlike the other callbacks,
                    // which parse with the repository locale.
                    DateTime fromDate = DateTime.Parse(dateString);
                    return VRRDP_GetCalculatedDates(WebAccessSession.GetSessionObject(), repoName, entryIds, fromDate);
                }
                return null;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Saves the record properties dialog. Without the RecordsManagement privilege it returns
        /// null and writes nothing. A plain record only gets its retention schedule set or cleared.
        /// A record folder gets its filing date, authority, permanent flag, review setting,
        /// retention schedule and cutoff criterion, plus a "refresh" flag when the review setting,
        /// schedule or criterion changed.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> RecordPropertiesDialog_Callback(string repoName, int entryId, Dictionary<string, object> dict)
        {
            WebAccessSession WASession = WebAccessSession.GetSessionObject();
            LFDatabase db = null;
            LFConnection conn = null;
            try
            {
                // The repository comes from the connection manager bound to the request's session;
                // both the database and the connection are needed below.
                Repository r = ConnectionManager.GetConnectionManager(context.Session).GetRepositoryByNameEx(repoName);
                db = r.DB;
                conn = r.Conn;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
            // Checked outside the inner try, so a request without the privilege simply returns
            // null.
            if (conn.get_HasPrivilege(Privilege.RecordsManagement))
            {
                ILFEntry entry = null;
                LFFolder rf = null;
                RMInfo rmi = null;
                LFRecordMgrProperties rmProps = null;
                Dictionary<string, Object> data = new Dictionary<string, object>();
                try
                {
                    entry = WASession.OpenEntries.GetEntry(repoName, entryId, OpenOption.ReadOnly, ShortcutOption.Semantic);
                    // Documents and all other entry types go to different GetRMInfo overloads; the
                    // non-document case casts to a folder.
                    if (entry.EntryType == Entry_Type.ENTRY_TYPE_DOCUMENT)
                    {
                        rmi = RMHelper.GetRMInfo((LFDocument)(object)entry);
                    }
                    else
                    {
                        rmi = RMHelper.GetRMInfo((LFFolder)(object)entry);
                    }
                    rmProps = db.RecordMgrProperties;
                    // The record-folder test comes from the RMInfo built above, not from the entry
                    // type.
                    if (!rmi.IsRecordFolder)
                    {
                        LFRecordProperties rec = entry.RecordProperties;
                        int scheduleId = 0;
                        // A missing, null or non-numeric "RetentionSchedule" clears the record's
                        // schedule rather than keeping the old one.
                        if (dict.ContainsKey("RetentionSchedule") && dict["RetentionSchedule"] != null
                            && Int32.TryParse((string)dict["RetentionSchedule"], out scheduleId))
                        {
                            rec.RetentionSchedule = rmProps.GetRetentionScheduleByID(scheduleId);
                        }
                        else rec.RetentionSchedule = null;

                        rec.Update();
                    }
                    else
                    {
                        LFRecordFolderProperties rfp = null;
                        DateTime change = DateTime.Now;

                        DateTime old = DateTime.Now;
                        // "DispositionAuthority" must be present and hold a string, because it is
                        // cast and trimmed without a key check.
                        string newAuth = ((string)dict["DispositionAuthority"]).Trim();
                        // Starts false; each later comparison runs only while it is still false,
                        // so the first detected change decides and the rest are skipped.
                        bool refresh = false;

                        rf = (LFFolder)(object)entry;
                        rmi = RMHelper.GetRMInfo(rf);

                        // Year, Month and Day must be boxed ints. Any value of zero or less keeps
                        // the current filing date; for example, Year 0 leaves it unchanged.
                        int year = (int)dict["Year"];
                        int month = (int)dict["Month"];
                        int day = (int)dict["Day"];
                        if (year <= 0 || month <= 0 || day <= 0)
                        {
                            change = rmi.FilingDate;
                        }
                        else
                        {
                            // A non-positive-free but impossible combination, such as month 13,
                            // makes the DateTime constructor throw, and the outer catch
                            // standardizes that error.
                            change = new DateTime(year, month, day);
                        }
                        old = rmi.FilingDate;
                        rfp = rf.RecordFolderProperties;

                        // Only the whole-day part of the difference is compared. TimeSpan.Days
                        // truncates toward zero, so moving from 08:00 to midnight of the same day
                        // gives 0 and nothing is written.
                        TimeSpan dsp = change.Subtract(old);
                        if (dsp.Days != 0)
                        {
                            rfp.FilingDate = change;
                            // The filing date is saved by its own Update, before the other
                            // properties are assigned and saved at the end.
                            rfp.Update();
                        }
                        rfp.Authority = newAuth;
                        rfp.IsPermanent = (bool)dict["Permanent"];

                        // Either the review interval or the review cycle is written, never both.
                        // The other one is left as it was.
                        if ((bool)dict["UseReviewInterval"])
                        {
                            // The unit arrives as an enum member name; Enum.Parse is
                            // case-sensitive here and throws on an unknown name.
                            Review_Interval_Unit revIntUnit = (Review_Interval_Unit)Enum.Parse(typeof(Review_Interval_Unit), (string)dict["ReviewIntervalUnit"]);
                            int revInt = Int32.Parse((string)dict["ReviewInterval"]);
                            if (!refresh)
                            {
                                // A change in either the number or the unit counts as a change.
                                refresh = (rfp.ReviewInterval != revInt
                                    || !(rfp.ReviewIntervalUnit == revIntUnit));  // no type safety in RM API
                            }
                            rfp.ReviewInterval = revInt;
                            rfp.ReviewIntervalUnit = revIntUnit;
                        }
                        else
                        {
                            // When "Vital" is false, the cycle becomes null, which clears any
                            // existing review cycle.
                            LFCycle cycle = ((bool)dict["Vital"]) ? rmProps.GetCycleByCode((string)dict["ReviewCycle"]) : null;
                            if (!refresh)
                            {
                                LFCycle old_cycle = rfp.ReviewCycle;
                                // Null-aware comparison by ID. Old 4 and new 4 gives false; old 4
                                // and new null gives true; old null and new 7 gives true; both
                                // null gives false.
                                refresh = (old_cycle == null && cycle != null)
                                    || (old_cycle != null && (cycle == null || old_cycle.ID != cycle.ID)); // no type safety in RM API
                            }
                            rfp.ReviewCycle = cycle;
                        }
                        int scheduleId = 0;
                        LFRetentionSchedule retSched = null;
                        // Unlike the plain-record path, an unparseable value leaves retSched null,
                        // which clears the folder's schedule when it is assigned below.
                        if (dict.ContainsKey("RetentionSchedule") && dict["RetentionSchedule"] != null
                            && Int32.TryParse((string)dict["RetentionSchedule"], out scheduleId))
                        {
                            retSched = rmProps.GetRetentionScheduleByID(scheduleId);
                        }
                        if (!refresh)
                        {
                            LFRetentionSchedule old_retSched = rfp.RetentionSchedule;
                            refresh = (old_retSched == null && retSched != null)
                                || (old_retSched != null && (retSched == null || old_retSched.ID != retSched.ID)); // no type safety in RM API
                        }
                        rfp.RetentionSchedule = retSched;

                        int instructionId = 0;
                        LFCutoffCriterion ccritInstruction = null;
                        if (dict.ContainsKey("CutoffInstruction") && dict["CutoffInstruction"] != null
                            && Int32.TryParse((string)dict["CutoffInstruction"], out instructionId))
                        {
                            // The ID refers to a cutoff criterion, the same kind of object listed
                            // by GetAllCutoffInstruction.
                            ccritInstruction = rmProps.GetCutoffCriterionByID(instructionId);
                        }
                        if (!refresh)
                        {
                            LFCutoffCriterion old_ccritInstr = rfp.CutoffCriterion;
                            refresh = (old_ccritInstr == null && ccritInstruction != null)
                                || (old_ccritInstr != null && (ccritInstruction == null || old_ccritInstr.ID != ccritInstruction.ID)); // no type safety in RM API
                        }
                        rfp.CutoffCriterion = ccritInstruction;

                        // One Update saves every property set since the filing-date update.
                        rfp.Update();

                        if (refresh)
                        {
                            // The key is added only when true, so the client must treat a missing
                            // "refresh" as false.
                            data["refresh"] = true;
                        }
                    }

                    // For a plain record, the dictionary is returned empty.
                    return data;
                }
                catch (Exception ex)
                {
                    throw Util.ErrorHandler.Standardize(ex);
                }
                finally
                {
                    // The entry is disposed on both the success and the failure path, after the
                    // return value or the exception has been produced.
                    if (entry != null)
                    {
                        entry.Dispose();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Creates a record series under folderId when create is true; otherwise it edits the
        /// series folder at folderId. On failure it tries to undo the create or rename before
        /// rethrowing. The result reports "path" with "created" or "renamed"/"oldname"/"newname",
        /// or "refresh" when only the review setting, schedule or criterion changed.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> RecordSeriesPropertiesDialog_Callback(string repoName, int folderId, bool create, Dictionary<string, object> dict)
        {
            Repository repo = null;
            LFDatabase db = null;
            LFConnection conn = null;
            try
            {
                repo = ConnectionManager.GetConnectionManager(context.Session).GetRepositoryByNameEx(repoName);
                db = repo.DB;
                conn = repo.Conn;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
            if (conn.get_HasPrivilege(Privilege.RecordsManagement))
            {
                LFFolder rs = null;
                LFRecordSeriesProperties rsp = null;
                LFRecordMgrProperties rmProps = db.RecordMgrProperties;

                string newName;
                // Code, Name, Description and DispositionAuthority must all be present and hold
                // strings. The name is only trimmed at its end, so leading spaces stay part of it.
                string newCode = ((string)dict["Code"]).Trim();
                string newtName = ((string)dict["Name"]).TrimEnd();
                string comment = ((string)dict["Description"]).Trim();
                string auth = ((string)dict["DispositionAuthority"]).Trim();
                string oldName = null;
                bool renamed = false, refresh = false;
                try
                {
                    newName = newtName;
                    // The folder name is "code name" when a code is given; for example, code "A1"
                    // and name "Finance" give "A1 Finance", and an empty code gives just
                    // "Finance".
                    if (newCode.Length > 0) newName = newCode + " " + newName;

                    rs = (LFFolder)(object)db.GetEntryByID(folderId);
                    if (create)
                    {
                        // In create mode, folderId is the parent, and rs is replaced by the newly
                        // created series folder.
                        LFFolder parent = rs;
                        rs = new LFFolderClass();
                        rs.CreateAsSeries(newName, newCode, parent, true);
                        rsp = rs.RecordSeriesProperties;
                    }
                    else
                    {
                        rsp = rs.RecordSeriesProperties;
                        oldName = rs.Name;
                        string currentCode = rsp.Code; // this is a no-op.

                        // A rename happens only when the composed name differs from the current
                        // one. The properties object is fetched again after the rename, and the
                        // old name is kept for the rollback in the catch block.
                        if (newName != oldName)
                        {
                            rs.Name = newName;
                            rsp = rs.RecordSeriesProperties;
                            renamed = true;
                        }
                    }
                    // The comment is assigned only when it differs from the current one.
                    if (comment != rs.Comment)
                    {
                        rs.Comment = comment;
                    }
                    // Folder-level changes (name, comment) are saved before the series properties
                    // are changed and saved by their own Update below.
                    rs.Update();

                    rsp.Code = newCode;
                    rsp.Authority = auth;
                    rsp.IsPermanent = (bool)dict["Permanent"];

                    // As in the record folder dialog, either the interval or the cycle is written,
                    // and "refresh" records the first detected difference.
                    if ((bool)dict["UseReviewInterval"])
                    {
                        Review_Interval_Unit revIntUnit = (Review_Interval_Unit)Enum.Parse(typeof(Review_Interval_Unit), (string)dict["ReviewIntervalUnit"]);
                        int revInt = Int32.Parse((string)dict["ReviewInterval"]);
                        if (!refresh)
                        {
                            refresh = (rsp.ReviewInterval != revInt
                                || !(rsp.ReviewIntervalUnit == revIntUnit));  // no type safety in RM API
                        }
                        rsp.ReviewInterval = revInt;
                        rsp.ReviewIntervalUnit = revIntUnit;
                    }
                    else
                    {
                        LFCycle cycle = ((bool)dict["Vital"]) ? rmProps.GetCycleByCode((string)dict["ReviewCycle"]) : null;
                        if (!refresh)
                        {
                            LFCycle old_cycle = rsp.ReviewCycle;
                            refresh = (old_cycle == null && cycle != null)
                                || (old_cycle != null && (cycle == null || old_cycle.ID != cycle.ID)); // no type safety in RM API
                        }
                        rsp.ReviewCycle = cycle;
                    }
                    int scheduleId = 0;
                    LFRetentionSchedule retSched = null;
                    if (dict.ContainsKey("RetentionSchedule") && dict["RetentionSchedule"] != null
                        && Int32.TryParse((string)dict["RetentionSchedule"], out scheduleId))
                    {
                        retSched = rmProps.GetRetentionScheduleByID(scheduleId);
                    }
                    if (!refresh)
                    {
                        LFRetentionSchedule old_retSched = rsp.RetentionSchedule;
                        refresh = (old_retSched == null && retSched != null)
                            || (old_retSched != null && (retSched == null || old_retSched.ID != retSched.ID)); // no type safety in RM API
                    }
                    rsp.RetentionSchedule = retSched;

                    int instructionId = 0;
                    LFCutoffCriterion ccritInstruction = null;
                    if (dict.ContainsKey("CutoffInstruction") && dict["CutoffInstruction"] != null
                        && Int32.TryParse((string)dict["CutoffInstruction"], out instructionId))
                    {
                        ccritInstruction = rmProps.GetCutoffCriterionByID(instructionId);
                    }
                    if (!refresh)
                    {
                        LFCutoffCriterion old_ccritInstr = rsp.CutoffCriterion;
                        refresh = (old_ccritInstr == null && ccritInstruction != null)
                            || (old_ccritInstr != null && (ccritInstruction == null || old_ccritInstr.ID != ccritInstruction.ID)); // no type safety in RM API
                    }
                    rsp.CutoffCriterion = ccritInstruction;

                    // "Propagate" is stored in Cascade, which is saved together with the other
                    // series properties.
                    rsp.Cascade = (bool)dict["Propagate"];

                    rsp.Update();

                    Dictionary<string, object> data = new Dictionary<string, object>();
                    // A create or rename takes precedence: in those cases "refresh" is never
                    // reported, even when other settings changed.
                    if (renamed || create)
                    {
                        // Trailing backslashes are trimmed, so a FullPath of "\S\" under
                        // repository "R" gives "R\S".
                        data["path"] = (repoName + rs.FullPath).TrimEnd("\\".ToCharArray());
                        // renamed is set only in edit mode, so at most one of the two flags is
                        // reported.
                        if (renamed)
                        {
                            data["renamed"] = renamed;
                            data["oldname"] = oldName;
                            data["newname"] = rs.Name;
                        }
                        else if (create)
                        {
                            data["created"] = create;
                        }
                    }
                    else if (refresh)
                    {
                        data["refresh"] = true;
                    }
                    // An unlock is done only if the folder reports being locked, followed by
                    // Dispose; both happen only on the success path.
                    if (rs.IsLocked)
                    {
                        rs.UnlockObject();
                    }
                    rs.Dispose();
                    return data;
                }
                catch (Exception ex)
                {
                    // The exception is standardized first, so the error reported to the client is
                    // the original one even if rollback fails.
                    Exception cleanUpException = Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(ex);
                    try
                    {
                        // Rollback deletes a newly created series, or puts back the old name of a
                        // renamed one.
                        if (rs != null)
                        {
                            if (create)
                                rs.Delete();
                            else if (renamed && !string.IsNullOrEmpty(oldName))
                            {
                                rs.Name = oldName;
                                renamed = false;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    throw cleanUpException;
                }
            }
            // Reached only when the connection lacks the RecordsManagement privilege.
            return null;
        }


        /// <summary>
        /// Confirms the transfer at position index in the entry's retention schedule. A record
        /// folder that is itself allowed to transfer is confirmed as a whole; otherwise, if its
        /// records are eligible, the transfer is confirmed for those records. A record is confirmed
        /// directly, without the AllowConfirmTransfer check.
        /// </summary>
        [WAWebMethod]
        public bool TransferConfirm_Callback(string repoName, int entryId, int index)
        {
            try
            {
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                WASession.ConnectionManager.GetRepositoryByName(repoName);
                ILFEntry entry = WASession.OpenEntries.GetEntry(repoName, entryId, OpenOption.ReadOnly, ShortcutOption.Semantic);

                if (entry.EntryType == Entry_Type.ENTRY_TYPE_FOLDER && ((ILFFolder)(object)entry).IsRecordFolder)
                {
                    ILFFolder rf = (LFFolder)(object)entry;
                    if (rf.IsRecordFolder)
                    {
                        ILFRecordFolderProperties rfProps = rf.RecordFolderProperties;
                        ILFRetentionSchedule ret = rfProps.RetentionSchedule;
                            
                        // The transfer is taken by position from the folder's own retention
                        // schedule.
                        LFTransfer transfer = ret.get_Transfer(index);
                        // The same RecordFolderHelper test that GetRecordManagementData reports as
                        // "AllowConfirmTransfer" decides between confirming the folder and
                        // confirming its records.
                        if (RecordFolderHelper.AllowConfirmTransfer(rfProps))
                        {
                            rfProps.ConfirmTransfer(transfer);
                            rfProps.Update();
                        }
                        else if (rfProps.AreRecordsEligibleForTransfer())
                        {
                            // No Update is made on the folder properties in this branch.
                            rfProps.ConfirmTransferForRecords(transfer);
                        }
                    }
                }
                else if (entry.IsRecord)
                {
                    ILFRecordProperties recProps = entry.RecordProperties;
                    ILFRetentionSchedule ret = recProps.RetentionSchedule;
                    // The record's own schedule supplies the transfer, with index counted the same
                    // way as for folders.
                    LFTransfer transfer = ret.get_Transfer(index);
                    recProps.ConfirmTransfer(transfer);
                    recProps.Update();
                }
                // True is returned whenever no exception occurs, including when the entry is
                // neither kind and nothing was confirmed.
                return true;
            }
            catch (Exception ex)
            {
                throw Util.ErrorHandler.Standardize(ex);
            }
        }
    }
}
