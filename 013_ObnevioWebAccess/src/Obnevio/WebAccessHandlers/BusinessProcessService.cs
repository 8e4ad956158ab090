using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.Workflow.BusinessProcess;
using Obnevio.Workflow.BusinessProcess.Instructions;
using Obnevio.Workflow.BusinessProcess.Messages;
using Obnevio.Workflow.BusinessProcess.Security;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// Handler methods for business process service
    /// </summary>
    public class BusinessProcessService : BaseWAIHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Name of the settings attribute that holds a comma seperated list of
        /// current user's favoriate business processes.
        /// </summary>
        public const string FavoriteBPAttribute = "[SETTINGS]FavoriteBusinessProcesses";

        /// <summary>
        /// Gets the list of Business processes
        /// </summary>
        /// <remarks>The result excludes retired business processes, except retired
        /// favorites are included on demand.  This a tradeoff between aesthetics
        /// (listing every retired business processes vs not listing any them at all)
        /// vs performance (extracting badges from deleted favorites is as expensive
        /// as a non-retired).</remarks>
        /// <param name="repoName">The identity of the repository</param>
        /// <param name="includeRetiredFavorites">True to include "favorites" that 
        /// happens to be retired.</param>
        /// <returns>List of business processes</returns>
        [WAWebMethod]
        public BusinessProcess[] GetStartableProcesses(string repoName, bool includeRetiredFavorites)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();

                Repository repo = session.ConnectionManager.GetRepositoryByNameEx(repoName);
                LFDatabase database = repo.DB;
                LFConnection lfConn = repo.Conn;
                bool isReadOnly = lfConn.LicenseType == License_Type.READONLY_LIC;

                // Favorite ids go into a HashSet so each process is checked with a constant-time
                // lookup. Repeated ids in the setting collapse to one.
                HashSet<int> favIds = new HashSet<int>(GetFavoriteIds(session.ConnectionManager.GetUserSettings(database)));
                List<BusinessProcess> bps = new List<BusinessProcess>();

                LFBusinessProcessDatabase bpDatabase = database.GetBusinessProcessDatabase();
                SecurityPolicyEvaluator evaluator = new SecurityPolicyEvaluator(new ObnevioSDK84(database));

                string sid = lfConn.SID;

                // The permission cache is taken from the HTTP session and keyed by repository
                // name. Rights it holds may therefore be reused across requests in the same
                // session.
                BusinessProcessPermissionCache cache = BusinessProcessPermissionCache.GetPermissionCache(
                    HttpContext.Current.Session, repoName, evaluator, sid, bpDatabase);
                foreach (LFBusinessProcess bp in bpDatabase.GetAllProcesses())
                {
                    BpFlags flags = (BpFlags)bp.Flags;
                    //List favs even if retired
                    if (BpHelper.IsRetired(flags) && !(includeRetiredFavorites && favIds.Contains(bp.ID)))
                    {
                        // Retired processes are skipped unless the caller asked for retired
                        // favorites and this id is in the favorites set.
                        continue;
                    }

                    StartingInstructionsDocument instructions = new StartingInstructionsDocument();
                    instructions.LoadXml(bp.StartInstructions);

                    Obnevio.Workflow.BusinessProcess.Security.SecurityPolicyDocument securityPolicy =
                        new Obnevio.Workflow.BusinessProcess.Security.SecurityPolicyDocument();
                    securityPolicy.LoadXml((string)bp.SecurityPolicy);

                    Obnevio.Workflow.BusinessProcess.Security.SecurityPolicyToken rightsToken;
                    bool canStart = cache.HasStartRights(bp.ID, evaluator, sid, bpDatabase, out rightsToken);

                    // A missing rights token is replaced by one with an empty rights string, which
                    // converts to an access mask of 0.
                    BusinessProcess clientBp = ToClientBP(bp, rightsToken ?? new Obnevio.Workflow.BusinessProcess.Security.SecurityPolicyToken() { EntryRightsString = "" }, instructions);
                    clientBp.IsFavorite = favIds.Contains(bp.ID);
                    // A retired process can appear in the list as a favorite, but it is never
                    // viewable.
                    clientBp.CanView = !BpHelper.IsRetired(flags) && cache.HasViewRights(bp.ID, evaluator, sid, bpDatabase);
                    // Starting requires the process to be neither retired nor disabled, start
                    // rights, and a license that is not read-only.
                    clientBp.CanStart = !BpHelper.IsRetired(flags) &&
                        !BpHelper.IsDisabled(flags) && canStart && !isReadOnly;
                    bps.Add(clientBp);
                }

                // Sort by name and create array
                bps.Sort((left, right) => string.Compare(left.Name, right.Name, StringComparison.CurrentCultureIgnoreCase));
                return bps.ToArray();
            }
            catch (Exception exported_exception)
            {
                throw ErrorHandler.Standardize(exported_exception);
            }
        }

        /// <summary>
        /// Convert a process from the API into a list item for the client
        /// </summary>
        /// <param name="bp">Business process from the API</param>
        /// <returns>A business process usable by the client</returns>
        private static BusinessProcess ToClientBP(LFBusinessProcess bp,
            Obnevio.Workflow.BusinessProcess.Security.SecurityPolicyToken rightsToken)
        {
            Obnevio.Workflow.BusinessProcess.StartingInstructionsDocument instructions =
                new Obnevio.Workflow.BusinessProcess.StartingInstructionsDocument();
            instructions.LoadXml(bp.StartInstructions);

            return ToClientBP(bp, rightsToken, instructions);
        }

        /// <summary>
        /// Convert a process from the API into a list item for the client, from the API's
        /// RightsTokenization extension
        /// </summary>
        /// <param name="bp">Business process from the API</param>
        /// <param name="rightsToken"></param>
        /// <param name="instructions">Loaded instructions document</param>
        /// <returns>A business process usable by the client</returns>
        private static BusinessProcess ToClientBP(LFBusinessProcess bp,
            Obnevio.Workflow.BusinessProcess.Security.SecurityPolicyToken rightsToken,
            Obnevio.Workflow.BusinessProcess.StartingInstructionsDocument instructions)
        {
            // Disabled and retired processes get a filter that always returns false, so no entry
            // can enable them on the client.
            BpFlags flags = (BpFlags)bp.Flags;
            // Javascript for filtering is an empty string if it matches all. Using "false" for the file
            // save a call from client to server and potential switching of the script engine.

            System.Text.StringBuilder enableFunc = new System.Text.StringBuilder();
            enableFunc.Append(BpHelper.IsDisabled(flags) || BpHelper.IsRetired(flags) ? "function(entry) { return false; }" : instructions.CompileFiltersToJavaScript());

            // Convert to client format
            BusinessProcess p = new BusinessProcess
            {
                enableFunc = enableFunc.ToString(),
                Name = bp.Name,
                Instructions = instructions.Instructions,
                Id = bp.ID,
                RequiredAccessRights = ConvertAccessRights(rightsToken.EntryRightsString),
                IconIndex = instructions.IconIndex,
                IsRetired = BpHelper.IsRetired(flags),
                IsDisabled = BpHelper.IsDisabled(flags)
            };
            return p;
        }

        private static Dictionary<string, int> s_rights;
        /// <summary>
        /// The rights string is read as back-to-back three-character codes. Each code found in
        /// s_rights ORs its value into the mask, and unknown codes add nothing. An empty string
        /// gives a mask of 0. For a six-character string, the codes at offsets 0 and 3 are looked
        /// up and their two values are combined.
        /// </summary>
        private static int ConvertAccessRights(string rightString)
        {
            //cache
            if (s_rights == null)
            {
                Dictionary<string, int> rights = new Dictionary<string, int>();
                // The abbreviation array and entryRightsStringOrder are paired by index, so the
                // two must stay in the same order. The value array must be at least as long as the
                // abbreviation array.
                for (int i = 0; i < AccessRightsHelpers.entryRightsStringOrderAbbr.Length; i++)
                {
                    rights[AccessRightsHelpers.entryRightsStringOrderAbbr[i]] = (int)AccessRightsHelpers.entryRightsStringOrder[i];
                }
                // The table is built in a local and assigned to the static field only once it is
                // full. A caller that sees s_rights as non-null therefore never sees it
                // half-filled.
                s_rights = rights;
            }

            int mask = 0;
            for (int i = 0; i < rightString.Length; i += 3)
            {
                string three = rightString.Substring(i, 3);
                int bits;
                if (s_rights.TryGetValue(three, out bits))
                {
                    mask |= bits;
                }
            }
            return mask;
        }


        #region Business Process Start

        /// <summary>
        /// Starts a business process
        /// </summary>
        /// <param name="repoName">Repository name where the process resides</param>
        /// <param name="processId">Business process id</param>
        /// <param name="entryIds">Entry ids of entries to start the process with</param>
        /// <returns>URL to go to for these purposes, otherwise started normally</returns>
        [WAWebMethod]
        public string StartProcess(string repoName, int processId, int[] entryIds)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();

                Repository repo = session.ConnectionManager.GetRepositoryByNameEx(repoName);
                LFDatabase database = repo.DB;
                LFConnection conn = repo.Conn;

                //Don't allow read only users to start processes.
                if (conn.LicenseType == License_Type.READONLY_LIC)
                {
                    // Read-only licenses are refused before the process is looked up or any entry
                    // is touched.
                    throw new Exception(Obnevio.WebAccess.Resources.StringTable.GetString("ACCESS_IS_DENIED"));
                }

                LFBusinessProcessDatabase bpDatabase = database.GetBusinessProcessDatabase();

                LFBusinessProcess bp = bpDatabase.LookupProcessByID(processId);

                StartingInstructionsDocument startingInstructions = new StartingInstructionsDocument();
                startingInstructions.LoadXml(bp.StartInstructions);

                // When the start instructions name a parameter form URL, that URL is returned and
                // no workflow is started for any entry. A non-null return means the client should
                // go there. A null return means every entry was started.
                if (!string.IsNullOrEmpty(startingInstructions.StartingParameterFormURL))
                {
                    return startingInstructions.StartingParameterFormURL;
                }

                List<string> errors = new List<string>();

                string sid = conn.SID;
                string dbname = database.Server.Name;
                string dbGUID = database.GUID;
                string userName = conn.UserName;

                // An empty entryIds array starts nothing and falls through to return null.
                foreach (int entryId in entryIds)
                {
                    ILFEntry lfEntry = (ILFEntry)database.GetEntryByID(entryId);

                    // The path stays null when it cannot be read, and the workflow is started with
                    // a null FullPath.
                    string fullPath = null;
                    try
                    {
                        fullPath = lfEntry.FullPath;
                    }
                    catch
                    {
                        //keep going, just an informational detail
                    }

                    try
                    {
                        StartWorkflowResponse rspStart = startingInstructions.StartWorkflow(
                            new StartingWorkflowInformation()
                            {
                                EntryID = entryId,
                                BusinessProcessId = processId,
                                InitiatorSID = sid,
                                InitiatorName = userName,
                                ObnevioRepository = repoName,
                                ObnevioServer = dbname,
                                ObnevioRepositoryGuid = dbGUID,
                                EntryGuid = lfEntry.EntryGUID,
                                FullPath = fullPath,
                                ApplicationName = "Obnevio Web Access"
                            }, new string[0] { }, new object[0] { });

                        // A non-success response is turned into an exception so it takes the same
                        // per-entry error path as a thrown failure.
                        if (rspStart.ResponseErrorCode != ResponseErrorCode.Success)
                        {
                            throw new Exception(rspStart.DetailedErrorMessage);
                        }

                        //Should cache the info for any new entities started.
                        bp.ReportBPEvent(new ILFEntry[] { lfEntry }, null);
                    }
                    catch (Exception e)
                    {
                        //If this was only one entry, the error report is not clunky already
                        if (entryIds.Length == 1)
                        {
                            // With a single entry, the original exception goes up unchanged. With
                            // several entries, each failure is recorded and the loop goes on.
                            // Entries before and after a failure may therefore already have
                            // started.
                            throw;
                        }
                        string err = string.Format(Obnevio.WebAccess.Resources.StringTable.GetString("ERR_START_BP2"),
                            lfEntry.Name, e.Message);
                        errors.Add(err);
                    }
                }

                if (errors.Count > 0)
                {
                    // Failures are reported only after every entry has been tried, joined with ",
                    // " into one message.
                    throw new Exception(string.Join(", ", errors.ToArray()));
                }

                return null;
            }
            catch (Exception exported_exception)
            {
                throw ErrorHandler.Standardize(exported_exception);
            }
        }
        #endregion

        #region favorites

        /// <summary>
        /// Get a list of ids of business processes that are on the user's favorites list
        /// </summary>
        /// <param name="settings">Settings to search</param>
        /// <returns>Enumeration of ids of the user's current favorite processes</returns>
        private IEnumerable<int> GetFavoriteIds(UserSettings settings)
        {
            // The setting is split on commas and spaces, and empty tokens are dropped. Tokens that
            // are not integers are skipped silently, so "12, 7,,x" yields 12 and 7. The method is
            // an iterator, so nothing is parsed until the caller enumerates it.
            string favoriteIds = settings[FavoriteBPAttribute];
            if (!string.IsNullOrEmpty(favoriteIds))
            {
                string[] tokens = favoriteIds.Split(new char[] { ',', ' ' },
                    StringSplitOptions.RemoveEmptyEntries);
                foreach (string tok in tokens)
                {
                    int tmp;
                    if (int.TryParse(tok, out tmp))
                    {
                        yield return tmp;
                    }
                }
            }
        }

        /// <summary>
        /// Add a process to the user's favorites list
        /// </summary>
        /// <param name="repoName">Repository name where ids are from</param>
        /// <param name="processId">Id of business process to mark as a favorite</param>
        [WAWebMethod]
        public void AddFavoriteProcess(string repoName, int processId)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFDatabase database = session.ConnectionManager.GetRepositoryByName(repoName);
                UserSettings settings = session.ConnectionManager.GetUserSettings(database);
                string settingValue = settings[FavoriteBPAttribute];
                if (string.IsNullOrEmpty(settingValue))
                {
                    settingValue = processId.ToString();
                }
                else
                {
                    // The id is appended even if it is already present, so "3,5" plus 9 becomes
                    // "3,5,9". Duplicates collapse when the ids are read into a HashSet, and
                    // RemoveFavoriteProcess drops every copy.
                    settingValue += "," + processId;
                }

                settings[FavoriteBPAttribute] = settingValue;
                settings.Update();
            }
            catch (Exception exported_exception)
            {
                throw ErrorHandler.Standardize(exported_exception);
            }
        }

        /// <summary>
        /// Remove a process from the user's favorites list
        /// </summary>
        /// <param name="repoName">Repository name where ids are from</param>
        /// <param name="processId">Id of business process to mark as a favorite</param>
        [WAWebMethod]
        public void RemoveFavoriteProcess(string repoName, int processId)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFDatabase database = session.ConnectionManager.GetRepositoryByName(repoName);
                UserSettings settings = UserSettings.GetUserSettings(database);

                string oldValue = settings[FavoriteBPAttribute];
                // An empty or missing setting has nothing to remove, so nothing is written.
                if (string.IsNullOrEmpty(oldValue))
                {
                    return;
                }

                // The rebuilt value keeps tokens that do not match the id, joined with bare
                // commas. Removing 9 from "3, 9, 9" gives "3". Separators are normalized even when
                // the id was absent, so "3, 5" becomes "3,5" and still counts as a change.
                string newValue = string.Join(",", oldValue.Split(new char[] { ',', ' ' },
                    StringSplitOptions.RemoveEmptyEntries).Where(s => s != processId.ToString()).ToArray());
                // The settings are written only when the value actually changed.
                if (oldValue != newValue)
                {
                    settings[FavoriteBPAttribute] = newValue;
                    settings.Update();
                }
            }
            catch (Exception exported_exception)
            {
                throw ErrorHandler.Standardize(exported_exception);
            }
        }
        #endregion


        #region Bw/Flow Connections
        /// <summary>
        /// Check to not ask to start a business process
        /// </summary>
        /// <param name="repoName">The identity of the repository</param>
        /// <param name="processId">Id of business process to mark as a favorite</param>
        /// <returns>Whether to ask to start a business process</returns>
        [WAWebMethod]
        public bool ConfirmAskToStartBusinessProcess(string repoName, int processId)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFDatabase database = session.ConnectionManager.GetRepositoryByName(repoName);

                UserSettings settings = UserSettings.GetUserSettings(database, session);

                // This attribute holds a comma-separated list of process ids whose start
                // confirmation the user has hidden. Tokens are compared with processId.ToString()
                // exactly, without trimming.
                string hiddenDialogs = settings.GetAttribute("[HIDDENDIALOGS]ConfirmStartBusinessProcess");

                if (hiddenDialogs != null)
                {
                    string[] processIds = hiddenDialogs.Split(new char[] { ',' });
                    foreach (string id in processIds)
                    {
                        if (id == processId.ToString())
                        {
                            return false;
                        }
                    }

                    return true;
                }
                else
                {
                    // When the attribute is missing, no dialog has been hidden, so the user is
                    // asked.
                    return true;
                }
            }
            catch (Exception exported_exception)
            {
                throw ErrorHandler.Standardize(exported_exception);
            }
        }
        #endregion

        #region Business process history
        private static IEnumerable<T> ToEnum<T>(ILFCollection coll)
        {
            foreach (T item in coll)
            {
                yield return item;
            }
        }


        /// <summary>
        /// Returns the list of business process entities that this entry participates in.
        /// </summary>
        /// <param name="dbname">Database name to look for </param>
        /// <param name="entryId">Entry to search business process info for.</param>
        /// <returns>A list of business process entities related to this entry.</returns>
        [WAWebMethod]
        public BpEntity[] GetBusinessProcessesByEntry(string dbname, int entryId)
        {
            List<BpEntity> bpEntries = new List<BpEntity>();

            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();

                Repository repo = session.ConnectionManager.GetRepositoryByNameEx(dbname);
                LFDatabase db = repo.DB;
                LFConnection conn = repo.Conn;

                string sid = conn.SID;

                LFBusinessProcessDatabase lfBPDbase = db.GetBusinessProcessDatabase();
                // Names and icons come from a cache held in application state, which is shared
                // across sessions. View rights come from the per-session permission cache.
                BusinessProcessCache lfCache = BusinessProcessCache.GetCache(
                    HttpContext.Current.Application, db);
                SecurityPolicyEvaluator evaluator = new SecurityPolicyEvaluator(new ObnevioSDK84(db));
                BusinessProcessPermissionCache permCache = BusinessProcessPermissionCache.GetPermissionCache(
                    HttpContext.Current.Session, dbname, evaluator, sid, lfBPDbase);

                foreach (LFBusinessProcessEntity entity in lfBPDbase.GetEntitiesByEntryID(entryId))
                {
                    // Entities of processes the user cannot view are left out without an error.
                    if (!permCache.HasViewRights(entity.BusinessProcessID, evaluator, sid, lfBPDbase))
                    {
                        continue;
                    }

                    string processName;
                    string iconClass;
                    lfCache.GetInfo(entity.BusinessProcessID, out processName, out iconClass);

                    bpEntries.Add(new BpEntity
                        {
                            StartTime = entity.StartDate.ToString("g"),
                            Name = entity.Name,
                            Status = entity.Status,
                            BpeId = entity.ID,
                            IconClass = iconClass,
                            IsComplete = entity.EndDate != null
                        });
                }

                // Running entities (IsComplete false) come first. OrderBy is stable, so each group
                // keeps the order in which the entities were returned.
                return bpEntries.OrderBy(bpe => bpe.IsComplete).ToArray();
            }
            catch (Exception exported_exception)
            {
                throw ErrorHandler.Standardize(exported_exception);
            }
        }

        /// <summary>
        /// Enumerates the structured data in a process journal
        /// </summary>
        /// <param name="journal"></param>
        /// <returns></returns>
        private static IEnumerable<BpeHistoryItem> ReadJournal(ILFJournal journal)
        {
            // This method is lazy, and the journal advances only as results are enumerated. Every
            // journal message yields one history item. Message types other than step and status
            // updates yield an item whose Status array is empty.
            DateBinner binner = new DateBinner();
            JournalMessageFactory parser = new JournalMessageFactory();
            while (journal.MoveNext())
            {
                var message = parser.ConstructMessage(journal.CurrentEntrySchema, journal.CurrentEntryText, journal.CurrentEntryTimestamp, journal.CurrentEntryID, true);

                List<HistoryItem> historyItems = new List<HistoryItem>();

                string eventTime = DateTimeUtil.GetShortBPDateTimeString(message.JournalTimeStamp,
                    System.Web.HttpContext.Current.Session);
                // The date bin of the timestamp is sent to the client as an integer category.
                int eventCategory = (int) binner.GetBin(message.JournalTimeStamp);

                switch (message.Type)
                {
                    case EntityMessageType.StepUpdate:
                        IEntityStepMessage stepMessage = (IEntityStepMessage)message;
                        // A step without an end time is shown as running instead of with a
                        // duration.
                        string activeTime = stepMessage.HasEndTime ? DateTimeUtil.GetShortDurationString(stepMessage.EndTime - stepMessage.StartTime) :
                            Obnevio.WebAccess.Resources.StringTable.GetString("BPH_RUNNING");
                        // StepAverage is treated as a number of seconds.
                        string averTime = DateTimeUtil.GetShortDurationString(TimeSpan.FromSeconds(stepMessage.StepAverage));

                        historyItems.Add(new HistoryItem(Obnevio.WebAccess.Resources.StringTable.GetString("HISTORY_STEP_LABEL"), stepMessage.StepName));
                        historyItems.Add(new HistoryItem(Obnevio.WebAccess.Resources.StringTable.GetString("DURATION_PROMPT"),
                            string.Format(Obnevio.WebAccess.Resources.StringTable.GetString("HISTORY_DURATION"), activeTime, averTime)));
                        if (!string.IsNullOrEmpty(stepMessage.ResolutionMessage))
                        {
                            historyItems.Add(new HistoryItem(
                                string.Format(Obnevio.WebAccess.Resources.StringTable.GetString("HISTORY_RESOLUTION_LABEL"),
                                stepMessage.ResolutionMessage)));
                        }
                        break;
                    case EntityMessageType.StatusUpdate:
                        IStatusUpdateMessage statusMessage = (IStatusUpdateMessage)message;
                        // An unchanged status is shown as the current stage. A status with no
                        // previous value is shown as "to" the new one. Anything else is shown as
                        // "from old to new".
                        if (statusMessage.OldStatus == statusMessage.NewStatus)
                        {
                            historyItems.Add(new HistoryItem(Obnevio.WebAccess.Resources.StringTable.GetString("BPH_CURR_STAGE") + statusMessage.NewStatus));
                        }
                        else if (string.IsNullOrEmpty(statusMessage.OldStatus))
                        {
                            historyItems.Add(new HistoryItem(string.Format(Obnevio.WebAccess.Resources.StringTable.GetString("BPH_STAGE_TO"),
                                    statusMessage.NewStatus)));
                        }
                        else
                        {
                            historyItems.Add(new HistoryItem(string.Format(Obnevio.WebAccess.Resources.StringTable.GetString("BPH_STAGE_FROM_TO"),
                                    statusMessage.OldStatus, statusMessage.NewStatus)));
                        }
                        break;
                    default:
                        break;
                }

                
                yield return new BpeHistoryItem
                {
                    Status = historyItems.ToArray(),
                    EventTime = eventTime,
                    Category = eventCategory
                };
            }
        }

        /// <summary>
        /// A snapshot of the embedded status document
        /// </summary>
        public class BpStepInstructions
        {
            /// <summary>
            /// A step is collapsed only when it has participants and the current user matches none
            /// of them, either by account name or through one of the user's groups.
            /// </summary>
            public BpStepInstructions(StepInstructions inst, string currentTrustee, LFGroupNameCollection groups)
            {
                Children = new List<BpStepInstructions>();
                StepName = inst.StepName;
                Text = inst.Text;
                Participants = inst.Participants.ToArray();
                // DueDate is set only when the step has a due date and the value really is a
                // DateTime. Otherwise it stays null, and HasDueDate reports false.
                if (inst.HasDueDate && inst.DueDate is DateTime)
                {
                    DueDate = ((DateTime)inst.DueDate).ToString("g");
                }
                StepId = inst.StepId;
                ParentStepId = inst.ParentStepId;
                var expand = ShouldExpand(Participants, currentTrustee, groups);
                Collapse = Participants.Length > 0 && !expand;
            }

            /// <summary>
            /// If there are no participants this returns false. Collapse is still false in that
            /// case, because the constructor collapses only when participants exist.
            /// </summary>
            private static bool ShouldExpand(StepParticipant[] participants, string currentTrustee, LFGroupNameCollection groups)
            {
                //Default behavior: if no one, then there's no one to participate so show "public" instructions.
                if (participants.Length == 0)
                {
                    return false;
                }

                bool participantApplies = participants.Any(p =>
                    string.Equals(p.AccountName, currentTrustee, StringComparison.InvariantCultureIgnoreCase));
                if (participantApplies)
                {
                    return true;
                }

                // Group names are compared with participant account names case-insensitively under
                // the invariant culture, the same comparison used for the user's own name.
                foreach (string groupName in groups)
                {
                    if (participants.Any(p =>
                        string.Equals(p.AccountName, groupName, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        return true;
                    }
                }

                return false;
            }

            public string DueDate { get; set; }

            public StepParticipant[] Participants { get; set; }

            public string Text { get; set; }

            public string StepName { get; set; }

            public bool HasDueDate { get { return !string.IsNullOrEmpty(DueDate); } }

            public long StepId { get; set; }

            public long ParentStepId { get; set; }

            public List<BpStepInstructions> Children { get; private set; }

            public bool Collapse { get; set; }
        }

        /// <summary>
        /// Translates the instructions value from the BPE into something the Javascript
        /// client model can used to display status information to the user
        /// </summary>
        /// <param name="instructions">Instructions read from the API</param>
        /// <param name="currentTrustee"></param>
        /// <param name="groups"></param>
        /// <returns>An array of instructions suitable for the XML type in jQuery</returns>
        private static BpStepInstructions[] MakeInstructionTree(IEnumerable<StepInstructions> instructions,
            string currentTrustee, LFGroupNameCollection groups)
        {
            //Make a map of all the steps per id
            Dictionary<long, BpStepInstructions> idMap = new Dictionary<long, BpStepInstructions>();
            foreach (StepInstructions inst in instructions)
            {
                // If two instructions share a StepId, the later one replaces the earlier one.
                idMap[inst.StepId] = new BpStepInstructions(inst, currentTrustee, groups);
            }


            //Remove any Bp instructions that would be rendered automatically in their parent's content
            List<long> removeIds = new List<long>();
            BpStepInstructions parent;
            foreach (var kvp in idMap)
            {
                // A step whose ParentStepId matches another step's id is attached to that parent
                // and later dropped from the top level. A step whose parent is not in the map
                // stays top-level. With steps 1 (parent 0), 2 (parent 1) and 3 (parent 1) and no
                // step 0, the result is [1], and step 1 has children 2 and 3.
                if (idMap.TryGetValue(kvp.Value.ParentStepId, out parent))
                {
                    parent.Children.Add(kvp.Value);
                    removeIds.Add(kvp.Key);
                }
            }
            // Removal waits until the walk is over, because removing from a Dictionary while
            // enumerating it throws.
            foreach (long id in removeIds)
            {
                idMap.Remove(id);
            }

            //Return all of the top level items
            return idMap.Values.ToArray();
        }


        /// <summary>
        /// A snapshot of the embedded status document
        /// </summary>
        [Serializable]
        public class BpEntity
        {
            public string Name { get; set; }

            public string StartTime { get; set; }

            public bool IsComplete { get; set; }

            public string Status { get; set; }

            public long BpeId { get; set; }

            /// <summary>
            /// CSS class for Standard BP Icon.  Null if user defined.
            /// </summary>
            public string IconClass { get; set; }
        }

        /// <summary>
        /// A snapshot of the embedded status document 
        /// </summary>
        [Serializable]
        public class BpeHistoryItem
        {
            public string EventTime { get; set; }

            public HistoryItem[] Status { get; set; }

            public int Category { get; set; }

        }

        /// <summary>
        /// An item of history information about a BPE
        /// </summary>
        [Serializable]
        public class HistoryItem
        {
            public HistoryItem()
            {
            }

            public HistoryItem(string details)
            {
                Details = details;
            }

            public HistoryItem(string label, string details)
            {
                Label = label;
                Details = details;
            }

            public string Label { get; set; }

            public string Details { get; set; }
        }

        /// <summary>
        /// Item for the business process history displayer.
        /// </summary>
        [Serializable]
        public class BpeInfo
        {
            public BpStepInstructions[] Instructions { get; set; }

            public string Milestone { get; set; }

            public string StartTime { get; set; }

            public string Duration { get; set; }

            public string AverageTime { get; set; }

            public BpeHistoryItem[] History { get; set; }

            public string EntityName { get; set; }

            public string ProcessName { get; set; }

            public bool IsComplete { get; set; }
        }

        /// <summary>
        /// Gets business process entity info.
        /// </summary>
        /// <param name="dbname">Database name of binding to a session</param>
        /// <param name="bpeid">Id of a business process entity.</param>
        /// <returns>Rendering information about an instanced process run</returns>
        [WAWebMethod]
        public BpeInfo GetBpeHistory(string dbname, long bpeid)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();

                Repository repo = session.ConnectionManager.GetRepositoryByNameEx(dbname);

                LFBusinessProcessDatabase lfBPD = repo.DB.GetBusinessProcessDatabase();
                LFBusinessProcessEntity lfBPEntity = lfBPD.LookupEntityByID(bpeid);

                string sid = repo.Conn.SID;
                SecurityPolicyEvaluator evaluator = new SecurityPolicyEvaluator(new ObnevioSDK84(repo.DB));
                BusinessProcessPermissionCache permCache = BusinessProcessPermissionCache.GetPermissionCache(
                    HttpContext.Current.Session, dbname, evaluator, sid, lfBPD);
                // View rights are checked before the instructions or the journal are loaded, so a
                // denied caller learns nothing about the entity.
                if (!permCache.HasViewRights(lfBPEntity.BusinessProcessID, evaluator, sid, lfBPD))
                {
                    throw new Exception(Obnevio.WebAccess.Resources.StringTable.GetString("ACCESS_IS_DENIED"));
                }

                UserInstructionsDocument lfInstructions = new UserInstructionsDocument();
                lfInstructions.LoadXml(lfBPEntity.UserInstructions);

                LFJournal lfBPJournal = new LFJournalClass();
                // The journal is addressed by the entity id with a "BPE$" prefix, so entity 42
                // reads "BPE$42".
                lfBPJournal.ReadJournal(repo.Conn, "BPE$" + bpeid);
                // AverageDuration is treated as a number of seconds.
                TimeSpan averSeconds = TimeSpan.FromSeconds(lfBPD.LookupProcessByID(lfBPEntity.BusinessProcessID).AverageDuration);

                // While an entity has no end date, its duration is measured up to DateTime.Now,
                // and IsComplete is false. Calling ToArray on the history drains the whole journal
                // before the result is returned.
                return new BpeInfo()
                {
                    Instructions = MakeInstructionTree(lfInstructions.Instructions, repo.Conn.UserName, repo.Conn.GetGroupNames()),
                    StartTime = lfBPEntity.StartDate.ToString("g"),
                    History = ReadJournal(lfBPJournal).ToArray<BpeHistoryItem>(),
                    Milestone = lfBPEntity.Status,
                    Duration = DateTimeUtil.GetShortDurationString((DateTime)(lfBPEntity.EndDate ?? DateTime.Now) - lfBPEntity.StartDate),
                    AverageTime = DateTimeUtil.GetShortDurationString(averSeconds),
                    EntityName = lfBPEntity.Name,
                    ProcessName = lfBPD.LookupProcessByID(lfBPEntity.BusinessProcessID).Name,
                    IsComplete = lfBPEntity.EndDate != null
                };
            }
            catch (Exception exported_exception)
            {
                throw ErrorHandler.Standardize(exported_exception);
            }
        }
        #endregion
    }
}
