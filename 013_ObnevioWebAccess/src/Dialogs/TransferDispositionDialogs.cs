/*
 * Code-behind for a set of ASP.NET dialog pages, mostly about records management retention. Every
 * class derives from DialogPage. Most of them set their button, title and help options in OnLoad
 * before calling base.OnLoad, and take a repository name and entry id from the query string. The
 * retention dialogs fetch the entry and follow a shortcut to the entry it references. They then
 * read record-folder or record properties to fill controls, or to compute projected dates that
 * they serialize as JSON or text into protected fields for the page markup. The projection pages
 * keep the repository name and ids in ViewState because the query-string block runs only on the
 * first request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccessHandlers;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Controls.Metadata;
using Obnevio.WebAccess.Common.UserSettings;

namespace Obnevio.WebAccess.Dialogs
{
    /// <summary>
    /// Lets the user pick one transfer from the retention schedule of a record folder or record.
    /// Drop-down values are one-based transfer indices. The text boxes and hidden fields mirror the
    /// selected transfer and record whether it differs from the last completed transfer.
    /// </summary>
    public class TransferExportPicker : DialogPage
    {
        /// <summary>
        /// Holds the repository looked up by the Repository property on its first use, so later
        /// reads in the same request reuse it.
        /// </summary>
        LFDatabase m_db;
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblLocation;
        protected global::System.Web.UI.WebControls.DropDownList ddLocations;
        protected global::System.Web.UI.WebControls.Label lblInstructions;
        protected global::System.Web.UI.WebControls.TextBox tbInstruction;
        protected global::System.Web.UI.WebControls.Label lblDuration;
        protected global::System.Web.UI.WebControls.TextBox tbDuration;
        /// <summary>
        /// Receives the integer value of the selected transfer's RetentionInstructions enum,
        /// written by updateTBDataByTransferIndex.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField dispositionType;
        /// <summary>
        /// Receives "True" or "False" from bool.ToString, as computed by HasIndexChanged.
        /// </summary>
        protected global::System.Web.UI.WebControls.HiddenField hasChanged;

        public string RepositoryName { get; set; }
        public int EntryID { get; set; }

        /// <summary>
        /// Looks up the repository lazily through the session's connection manager. RepositoryName
        /// must already be set, which OnLoad does before its first call to GetEffectiveEntry.
        /// </summary>
        protected LFDatabase Repository
        {
            get
            {
                if (m_db == null)
                {
                    WebAccessSession session = WebAccessSession.GetSessionObject();
                    m_db = session.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                }
                return m_db;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            OKFunc = "OKClick";
            ShowButtons = true;
            ShowOK = true;
            ShowCancel = true;
            IsYesNoCancel = false;

            Title = StringTable.GetString("RM_EXPORT_LOCATION");
            lblLocation.Text = StringTable.GetString("LOCATION_HEADER");
            lblInstructions.Text = StringTable.GetString("INSTRUCTIONS");
            lblDuration.Text = StringTable.GetString("DURATION_MONTHS");

            RepositoryName = Request["r"];

            // int.TryParse sets idParam to 0 when "i" is missing or not numeric, so the -1 initial
            // value never survives a failed parse and EntryID becomes 0.
            int idParam = -1;
            int.TryParse(Request["i"], out idParam);
            EntryID = idParam;

            // The entry is fetched on every load, including postbacks, but it is only used below
            // on the first request.
            ILFEntry entry = GetEffectiveEntry();

            // The list is filled only on the first request. On postbacks the items and selection
            // come back from view state, and ddSelectedIndexChange refreshes the text boxes.
            if (!Page.IsPostBack)
            {
                PopulateDropDownValues(entry);
            }
            base.OnLoad(e);

        }

        /// <summary>
        /// Adds one item per schedule transfer, labeled "index - location name" with the index as
        /// its value. It then preselects the last completed transfer, or the first item when there
        /// is none. Entries that are neither record folders nor records leave the list empty.
        /// </summary>
        protected void PopulateDropDownValues(ILFEntry en)
        {
            ddLocations.Items.Clear();
            // The cast to ILFFolder runs only after the entry type check succeeds, because &&
            // short-circuits.
            if (en.EntryType == Entry_Type.FOLD_TYPE && ((ILFFolder)en).IsRecordFolder)
            {
                ILFFolder rFolder = (ILFFolder)en;
                if (rFolder.IsRecordFolder)
                {
                    ILFRecordFolderProperties folderProp = rFolder.RecordFolderProperties;
                    ILFRetentionSchedule schedule = folderProp.RetentionSchedule;
                    // Schedule transfers are addressed one-based, from 1 through TransferCount.
                    for (int i = 1; i <= schedule.TransferCount; i++)
                    {
                        ILFTransfer t = schedule.get_Transfer(i);
                        ddLocations.Items.Add(new System.Web.UI.WebControls.ListItem(string.Format("{0} - {1}", i, t.Location.Name), i.ToString()));
                    }
                    int iLastTransferred = GetLastTransferredIndex(folderProp, schedule);
                    // A value of -1 means the properties have no LastTransfer.
                    if (iLastTransferred == -1)
                    {
                        // This branch expects at least one transfer, since it selects item 0 and
                        // reads transfer 1.
                        ddLocations.SelectedIndex = 0;
                        updateTBDataByTransferIndex(1);
                    }
                    else
                    {
                        // Converts the one-based last index to a zero-based list position and
                        // clamps both values to the list size. With 3 transfers and a last index
                        // of 2, item 1 is selected and transfer 2 is shown. A last index of 5
                        // would select item 2 and show transfer 3.
                        ddLocations.SelectedIndex = Math.Min(ddLocations.Items.Count - 1, iLastTransferred - 1);
                        updateTBDataByTransferIndex(Math.Min(schedule.TransferCount, iLastTransferred));
                    }

                }
            }
            else if (en.IsRecord)
            {
                ILFRecordProperties recProps = en.RecordProperties;
                ILFRetentionSchedule schedule = recProps.RetentionSchedule;
                for (int i = 1; i <= schedule.TransferCount; i++)
                {
                    ILFTransfer t = schedule.get_Transfer(i);
                    ddLocations.Items.Add(new System.Web.UI.WebControls.ListItem(string.Format("{0} - {1}", i, t.Location.Name), i.ToString()));
                }

                // Same selection rules as the record-folder branch above, applied to the record's
                // own properties and schedule.
                int iLastTransferred = GetLastTransferredIndex(recProps, schedule);
                if (iLastTransferred == -1)
                {
                    ddLocations.SelectedIndex = 0;
                    updateTBDataByTransferIndex(1);
                }
                else
                {
                    ddLocations.SelectedIndex = Math.Min(ddLocations.Items.Count - 1, iLastTransferred - 1);
                    updateTBDataByTransferIndex(Math.Min(schedule.TransferCount, iLastTransferred));
                }
            }
        }
        /// <summary>
        /// Converts the zero-based selected list position into the one-based transfer index that
        /// the schedule expects.
        /// </summary>
        protected void ddSelectedIndexChange(object sender, EventArgs e)
        {
            updateTBDataByTransferIndex(ddLocations.SelectedIndex + 1);
        }
        /// <summary>
        /// Fetches the entry again and fills the duration, instructions text and disposition-type
        /// fields from the transfer at transferIndex. It then sets hasChanged. HasIndexChanged
        /// reads ddLocations.SelectedIndex, so the selection must be set before this is called,
        /// which PopulateDropDownValues does.
        /// </summary>
        protected void updateTBDataByTransferIndex(int transferIndex)
        {
            ILFEntry entry = GetEffectiveEntry();

            if (entry.EntryType == Entry_Type.FOLD_TYPE && ((ILFFolder)entry).IsRecordFolder)
            {
                ILFFolder rFolder = (ILFFolder)entry;
                if (rFolder.IsRecordFolder)
                {
                    ILFRecordFolderProperties folderProp = rFolder.RecordFolderProperties;
                    ILFRetentionSchedule schedule = folderProp.RetentionSchedule;

                    ILFTransfer t = schedule.get_Transfer(transferIndex);
                    tbDuration.Text = t.Duration.ToString();
                    // RecordFolderHelper turns the RetentionInstructions value into display text,
                    // while the hidden field below keeps its numeric value.
                    tbInstruction.Text = RecordFolderHelper.GetRetentionInstructionsString(t.RetentionInstructions);
                    dispositionType.Value = ((int)t.RetentionInstructions).ToString();

                    GetLastTransferredIndex(folderProp, schedule);

                    // The result is True whenever the selection is not the last completed
                    // transfer. With no last transfer the index is -1, and SelectedIndex + 1 is at
                    // least 1, so the field is always True.
                    hasChanged.Value = HasIndexChanged(folderProp, schedule).ToString();
                }
            }
            else if (entry.IsRecord)
            {
                ILFRecordProperties recProps = entry.RecordProperties;
                ILFRetentionSchedule schedule = recProps.RetentionSchedule;

                ILFTransfer t = schedule.get_Transfer(transferIndex);
                tbDuration.Text = t.Duration.ToString();
                tbInstruction.Text = RecordFolderHelper.GetRetentionInstructionsString(t.RetentionInstructions);
                dispositionType.Value = ((int)t.RetentionInstructions).ToString();

                GetLastTransferredIndex(recProps, schedule);

                hasChanged.Value = HasIndexChanged(recProps, schedule).ToString();
            }
        }
        /// <summary>
        /// Loads EntryID from the repository and follows one shortcut level to its referenced
        /// entry. Other entry types are returned as they are.
        /// </summary>
        private ILFEntry GetEffectiveEntry()
        {
            ILFEntry en = (ILFEntry)Repository.GetEntryByID(EntryID);
            // If this entry is a shorcut we want to work from
            // the entry that the shortcut points to.....
            if (en.EntryType == Entry_Type.CLINK_TYPE)
            {
                en = (ILFEntry)((ILFShortcut)en).EntryReferenced;
            }
            return en;
        }

        /// <summary>
        /// Compares the last transfer's one-based index with the one-based selection. The two
        /// overloads differ only in whether folder or record properties are passed.
        /// </summary>
        private bool HasIndexChanged(ILFRecordFolderProperties recFolProps, ILFRetentionSchedule retSchedule)
        {
            int transferIndex = GetLastTransferredIndex(recFolProps, retSchedule);
            return (transferIndex != ddLocations.SelectedIndex + 1);
        }
        private bool HasIndexChanged(ILFRecordProperties recProps, ILFRetentionSchedule retSchedule)
        {
            int transferIndex = GetLastTransferredIndex(recProps, retSchedule);
            return (transferIndex != ddLocations.SelectedIndex + 1);
        }
        /// <summary>
        /// Returns -1 when no transfer has been completed; otherwise returns the schedule's index
        /// for LastTransfer. The record overload below works the same way.
        /// </summary>
        private static int GetLastTransferredIndex(ILFRecordFolderProperties recFolProps, ILFRetentionSchedule retSchedule)
        {
            int transferIndex = -1;
            if (recFolProps.LastTransfer != null)
            {
                transferIndex = retSchedule.get_IndexOfTransfer(recFolProps.LastTransfer);
            }
            return transferIndex;
        }
        private static int GetLastTransferredIndex(ILFRecordProperties recProps, ILFRetentionSchedule retSchedule)
        {
            int transferIndex = -1;
            if (recProps.LastTransfer != null)
            {
                transferIndex = retSchedule.get_IndexOfTransfer(recProps.LastTransfer);
            }
            return transferIndex;
        }
    }

    /// <summary>
    /// Prepares the defaults that the new-folder metadata dialog markup reads: parent entry id and
    /// path, repository name, default folder name and default template id.
    /// </summary>
    public class NewFolderMetadataDialog : DialogPage
    {
        private string m_parentEntryId;
        private string m_parentPath;
        private string m_RepositoryName;
        private string m_defaultFolderName;
        private int m_defaultTemplateId;
        /// <summary>
        /// Per-repository user settings, read here only for the default new-folder template name.
        /// </summary>
        private UserSettings m_userSettings;
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Obnevio.WebAccess.Common.Controls.Metadata.MetadataCoordinator newFolderMetadataControl;
        protected global::Obnevio.WebAccess.Common.Controls.Metadata.FieldControl newFolderFieldsControl;
        protected global::Obnevio.WebAccess.Common.Controls.Metadata.TagsControl newFolderTagsControl;
        protected global::System.Web.UI.WebControls.CheckBox cbDoNotDisplayAgain;

        /// <summary>
        /// Sub classes use this to persist the parent entry id between round trips, this is 
        /// then used in the web service calls.
        /// </summary>
        public string parentEntryId { get { return m_parentEntryId; } set { m_parentEntryId = value; } }

        /// <summary>
        /// Sub classes use this to persist the repository name between round trips, this is 
        /// then used in the web service calls.
        /// </summary>
        public string RepositoryName { get { return m_RepositoryName; } set { m_RepositoryName = value; } }

        /// <summary>
        /// Sub classes use this to persist the parent path between round trips, so it can be
        /// used when creating the icon URL.
        /// </summary>
        public string parentPath { get { return HttpUtility.HtmlAttributeEncode(m_parentPath); } set { m_parentPath = value; } }

        /// <summary>
        /// Sub classes use this to get the default folder name, which is populated from the resource bundle.
        /// </summary>
        public string defaultFolderName { get { return HttpUtility.HtmlAttributeEncode(m_defaultFolderName); } }

        /// <summary>
        /// Sub classes use this to get the default template id, which is populated from the user settings.
        /// </summary>
        public int defaultTemplateId { get { return m_defaultTemplateId; } }

        /// <summary>
        /// The order matters here. HelpFile is assigned first and replaced when suppression is
        /// allowed. RepositoryName must be set before the repository lookup, and the template
        /// default depends on the user settings loaded from that repository.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            OKName = StringTable.GetString("OK");
            OKFunc = "OKClick";
            HelpFile = Configuration.GetHelpUrl("#Create%20Documents%20by%20Importing.htm");
            RepositoryName = Request.QueryString["r"];
            // The "do not show again" checkbox is made visible only when the query string carries
            // AllowSuppress.
            bool displaySuppress = AllowSuppress();
            if (displaySuppress)
            {
                cbDoNotDisplayAgain.Visible = true;
                cbDoNotDisplayAgain.Text = StringTable.GetString("DO_NOT_SHOW_DIALOG_AGAIN");
                HelpFile = Configuration.GetHelpUrl("#Settings%20Prompts%20General.htm");
            }
            // int.Parse throws if ParentPathID is missing or not numeric. Storing the parsed
            // value's ToString normalizes input, so "007" becomes "7".
            int parentEntryId = int.Parse(Request["ParentPathID"]);
            this.parentEntryId = parentEntryId.ToString();
            // set the parent path to be used later for setting the icon
            WebAccess.Common.Util.WebAccessSession session = WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            LFDatabase connection = session.ConnectionManager.GetRepositoryByName(this.RepositoryName);
            // The parent entry is cast directly to LFFolder, so the id is expected to name a
            // folder.
            LFFolder parentFolder = (LFFolder)connection.GetEntryByID(parentEntryId);
            this.parentPath = parentFolder.FullPath;
            m_userSettings = session.ConnectionManager.GetUserSettings(connection);
            string templateName = m_userSettings["[SETTINGS]NewFolderTemplateName"];
            LFTemplate defaultTemplate;
            // An empty or absent template setting yields 0 as the default template id. Otherwise
            // the template is looked up by name and its ID is used.
            if (!string.IsNullOrEmpty(templateName))
            {
                defaultTemplate = connection.GetTemplateByName(templateName);
                m_defaultTemplateId = defaultTemplate.ID;
            }
            else
            {
                m_defaultTemplateId = 0;
            }
            m_defaultFolderName = StringTable.GetString("NEW_FOLDER");

            base.OnLoad(e);
        }
        /// <summary>
        /// Any non-empty value enables suppression, so "AllowSuppress=0" also returns true.
        /// </summary>
        public bool AllowSuppress()
        {
            return (!string.IsNullOrEmpty(Request.QueryString["AllowSuppress"]));
        }
        public string GetSettingsKey()
        {
            return "ConfirmMoveCopy";
        }
    }

    /// <summary>
    /// Shows projected cutoff and disposition eligibility dates for a record folder, computed from
    /// its event dates. On the first request it serializes the folder's event table into
    /// InitialEventData and the computed projection into InitialRetentionData. The markup reads
    /// both fields.
    /// </summary>
    public class EventProjection : DialogPage
    {
        /// <summary>
        /// Both JSON fields start as the literal text "null", so the markup receives a JavaScript
        /// null when the query-string block is skipped.
        /// </summary>
        protected string InitialRetentionData = "null";
        protected string InitialEventData = "null";
        protected string DateFormat;

        /// <summary>
        /// Script text for the callback bridge, set by LoadCallbackFunc when nothing else has set
        /// it.
        /// </summary>
        protected string CallbackFunc;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
        protected global::System.Web.UI.WebControls.Button bttnSetEventDate;
        protected global::System.Web.UI.WebControls.Button bttnUnsetEventDate;

        protected override void OnLoad(EventArgs e)
        {
            LoadCallbackFunc();
            // Runs only on a first, non-callback request that has both "db" and "id". Later
            // requests rely on the ViewState copies of these values.
            if (!IsPostBack && !IsCallback && !string.IsNullOrEmpty(Request.QueryString["db"]) && !string.IsNullOrEmpty(Request.QueryString["id"]))
            {
                string database = Request.QueryString["db"];
                this.Database = database;

                // The ids are split on commas and all of them are stored, but GetEventData and
                // GetCalculatedRetention use only the first.
                string[] ids = Request.QueryString["id"].Split(',');
                this.IDs = ids;

                var eventData = GetEventData();
                // JavaScriptSerializer writes a null list as "null", matching the field's default.
                var js = new System.Web.Script.Serialization.JavaScriptSerializer();
                this.InitialEventData = js.Serialize(eventData);

                // GetEventData returns null for entries that are not record folders. In that case
                // no event dates are built.
                int eventCount = eventData == null ? 0 : eventData.Count;
                LFEventDate[] dates = new LFEventDate[eventCount];
                for (int i = 0; i < eventCount; i++)
                {
                    LFEventDate eventDate = new LFEventDate();
                    // Column 2 of each event row holds the event date. A null there produces an
                    // LFEventDate with no date, and anything else is parsed with DateTime.Parse
                    // under the current culture.
                    var date = eventData[i][2];
                    if (date == null)
                    {
                        eventDate.Date = null;
                    }
                    else
                    {
                        eventDate.Date = DateTime.Parse(date.ToString());
                    }
                    dates[i] = eventDate;
                }
                // Array position i follows row i of the event data, and GetCalculatedRetention
                // relies on that order when it assigns event ids.
                InitialRetentionData = GetCalculatedRetention(dates);
            }
            bttnSetEventDate.Text = StringTable.GetString("SET_EVENT_DATE_STRING");
            bttnUnsetEventDate.Text = StringTable.GetString("UNSET_EVENT_DATE");

            ShowCancel = false;
            ShowButtons = true;
            OKName = StringTable.GetString("CLOSE");
            HelpFile = Configuration.GetHelpUrl("#Projected%20Eligibility%20Dates.htm");
            base.OnLoad(e);
        }

        /// <summary>
        /// Kept in ViewState so the repository name survives postbacks and callbacks, where the
        /// query-string block in OnLoad does not run.
        /// </summary>
        protected string Database
        {
            get
            {
                return (string)ViewState["Database"];
            }
            set
            {
                ViewState["Database"] = value;
            }
        }
        /// <summary>
        /// The comma-split id strings, also kept in ViewState. Only index 0 is read by the methods
        /// of this class.
        /// </summary>
        protected string[] IDs
        {
            get
            {
                return (string[])ViewState["IDs"];
            }
            set
            {
                ViewState["IDs"] = value;
            }
        }

        /// <summary>
        /// Called first in OnLoad so CallbackFunc always has a value before the page renders.
        /// </summary>
        protected void LoadCallbackFunc()
        {
            if (CallbackFunc == null)
                CallbackFunc = "callback_bridgeFunc.apply(this, arguments);";
        }

        /// <summary>
        /// Returns JSON with CutoffEligibilityDate and FinalDispEligibilityDate, plus Transfers
        /// when a cutoff date was computed. Each date is an empty string when the entry is not a
        /// record folder or when its calculation throws. For example, a computed cutoff with a
        /// failing disposition calculation gives Transfers, a short-date cutoff string and an empty
        /// FinalDispEligibilityDate.
        /// </summary>
        protected string GetCalculatedRetention(LFEventDate[] eventDates)
        {
            Dictionary<string, object> dataToReturn = new Dictionary<string, object>();
            ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Page.Session);
            LFDatabase repository = cm.GetRepositoryByName(Database);

            string[] ids = IDs;
            int entryId = int.Parse(ids[0]);

            DateTime? calculatedCutoff = null;
            string calculatedCutoffString = "";
            string calculatedDisposition = "";
            object retentionObject = null;

            ILFEntry test = (ILFEntry)repository.GetEntryByID(entryId);
            if (test.EntryType == Entry_Type.CLINK_TYPE)
            {
                test = (ILFEntry)((ILFShortcut)test).EntryReferenced;
            }

            if (test.EntryType == Entry_Type.FOLD_TYPE && ((ILFFolder)test).IsRecordFolder)
            {
                ILFFolder theFolder = (ILFFolder)test;
                LFRecordFolderProperties rfProperties = theFolder.RecordFolderProperties;
                LFCutoffCriterion cutoffCriteria = rfProperties.CutoffCriterion;
                // Cutoff criteria are one-based. Criterion i supplies the EventID for eventDates[i
                // - 1], so the array must list dates in criterion order and hold at least Count
                // items.
                for (int i = 1; i <= cutoffCriteria.Count; ++i)
                {
                    eventDates[i - 1].EventID = cutoffCriteria[i].ID;
                }

                object calculatedCutoffObject = null;
                // Any exception from the calculation is swallowed and leaves the cutoff unset,
                // which also suppresses the Transfers key below.
                try
                {
                    calculatedCutoffObject = rfProperties.CalcCutoffEligDateByEv((Array)eventDates);
                }
                catch (Exception)
                {
                    calculatedCutoffObject = null;
                }
                if (calculatedCutoffObject != null)
                {
                    calculatedCutoff = (DateTime)calculatedCutoffObject;
                }
                object calculatedDispositionObject = null;
                try
                {
                    calculatedDispositionObject = rfProperties.CalcDispEligDateByEv((Array)eventDates);
                }
                catch (Exception)
                {
                    calculatedDispositionObject = null;
                }
                if (calculatedDispositionObject != null)
                {
                    calculatedDisposition = DateTimeUtil.GetShortDateString((DateTime)calculatedDispositionObject);
                }
                bool triggerWithAnyEvent = rfProperties.CutoffCriterion.IsTriggerWithAnyEvent;
                // Inside this branch the folder is already known to be a record folder, so
                // retentionObject becomes rfProperties.
                retentionObject = theFolder.IsRecordFolder ? rfProperties : null;

            }
            // Projected transfer locations are built from the computed cutoff date and are added
            // only when that date exists.
            if (retentionObject != null && calculatedCutoff != null)
            {
                calculatedCutoffString = DateTimeUtil.GetShortDateString((DateTime)calculatedCutoff);
                dataToReturn.Add("Transfers", RecordFolderHelper.GetProjectedTransferLocationData(retentionObject, (DateTime)calculatedCutoff));
            }
            dataToReturn.Add("CutoffEligibilityDate", calculatedCutoffString);
            dataToReturn.Add("FinalDispEligibilityDate", calculatedDisposition);
            var js = new System.Web.Script.Serialization.JavaScriptSerializer();
            return js.Serialize(dataToReturn);
        }
        /// <summary>
        /// Returns the event table for the first id, resolved through a shortcut if needed, or null
        /// if that entry is not a record folder. As a side effect it sets DateFormat from the
        /// connection locale's date-only pattern, so DateFormat is filled only on requests that
        /// call this method.
        /// </summary>
        protected List<List<object>> GetEventData()
        {
            ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Page.Session);
            Repository idbs = cm.GetRepositoryByNameEx(Database);
            LFDatabase repository = idbs.DB;
            LFConnection originalConnection = idbs.Conn;

            string[] ids = IDs;
            int entryId = int.Parse(ids[0]);

            this.DateFormat = originalConnection.Locale.get_Pattern(Locale_Format.DateOnly);
            ILFEntry test = (ILFEntry)repository.GetEntryByID(entryId);
            // If this entry to edit is a shortcut we want to edit the
            // attributes of the entry that the shortcut points to
            // instead...
            if (test.EntryType == Entry_Type.CLINK_TYPE)
            {
                test = (ILFEntry)((ILFShortcut)test).EntryReferenced;
            }

            // check to see if it is a folder then check if it is a rcf
            if (test.EntryType == Entry_Type.FOLD_TYPE && ((ILFFolder)test).IsRecordFolder)
            {
                LFRecordFolderProperties recFolProps = ((ILFFolder)test).RecordFolderProperties;
                return RecordFolderHelper.GetEventDateData(recFolProps);
            }
            return null;
        }
    }

    /// <summary>
    /// Given a cutoff date from the query string, projects the final disposition eligibility date
    /// and the transfer dates for a record folder or record. It serializes the result into
    /// InitialRetentionData for the markup.
    /// </summary>
    public class CutoffProjection : DialogPage
    {
        protected string InitialRetentionData = "null";

        protected string CallbackFunc;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
        protected global::Obnevio.WebAccess.Dialogs.DatePickerModules.DatePicker CutoffDatePicker;

        protected override void OnLoad(EventArgs e)
        {
            LoadCallbackFunc();

            if (!IsPostBack && !IsCallback && !string.IsNullOrEmpty(Request.QueryString["r"]) && !string.IsNullOrEmpty(Request.QueryString["id"]))
            {
                string database = Request.QueryString["r"];
                this.Database = database;

                string[] ids = Request.QueryString["id"].Split(',');
                // Each id is parsed only to check it. A non-numeric id throws FormatException
                // here, before the ids reach ViewState.
                foreach (string id in ids)
                {
                    int.Parse(id);
                }
                this.IDs = ids;

                string dateString = Request.QueryString["date"];
                if (!string.IsNullOrEmpty(dateString))
                {
                    DateTime date;
                    // Any failure while parsing the date or computing the retention is swallowed.
                    // InitialRetentionData then stays "null" and the date picker keeps its
                    // default, because DateString is assigned only after the calculation succeeds.
                    try
                    {
                        // The query-string text is converted to a DateTime by
                        // RecordsManagementService.RMHijriDateHelper before the projection is
                        // computed.
                        date = RecordsManagementService.RMHijriDateHelper(dateString);
                        InitialRetentionData = GetCalculatedRetention(date);
                        CutoffDatePicker.DateString = dateString;
                    }
                    catch (Exception)
                    { }

                }
            }
            ShowCancel = false;
            ShowButtons = true;
            OKName = StringTable.GetString("CLOSE");
            HelpFile = Configuration.GetHelpUrl("#Projected%20Eligibility%20Dates.htm");
            base.OnLoad(e);
        }

        protected string Database
        {
            get
            {
                return (string)ViewState["Database"];
            }
            set
            {
                ViewState["Database"] = value;
            }
        }
        protected string[] IDs
        {
            get
            {
                return (string[])ViewState["IDs"];
            }
            set
            {
                ViewState["IDs"] = value;
            }
        }

        protected void LoadCallbackFunc()
        {
            if (CallbackFunc == null)
                CallbackFunc = "callback_bridgeFunc.apply(this, arguments);";
        }

        /// <summary>
        /// Resolves the first id, following a shortcut, and asks the record-folder or record
        /// properties for the disposition eligibility date from the given cutoff date. The JSON has
        /// FinalDispEligibilityDate, empty for other entry types, and Transfers when a retention
        /// object was found. Exceptions from these calls reach OnLoad's catch.
        /// </summary>
        protected string GetCalculatedRetention(DateTime date)
        {
            Dictionary<string, object> dataToReturn = new Dictionary<string, object>();
            ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Page.Session);
            LFDatabase repository = cm.GetRepositoryByName(Database);

            string[] ids = IDs;
            int entryId = int.Parse(ids[0]);
            string calculatedDisposition = "";
            object retentionObject = null;

            ILFEntry test = (ILFEntry)repository.GetEntryByID(entryId);
            if (test.EntryType == Entry_Type.CLINK_TYPE)
            {
                test = (ILFEntry)((ILFShortcut)test).EntryReferenced;
            }

            if (test.EntryType == Entry_Type.FOLD_TYPE && ((ILFFolder)test).IsRecordFolder)
            {
                ILFFolder theFolder = (ILFFolder)test;
                LFRecordFolderProperties rfProperties = theFolder.RecordFolderProperties;
                calculatedDisposition = DateTimeUtil.GetShortDateString((DateTime)rfProperties.CalcDispEligDate(date));
                retentionObject = theFolder.IsRecordFolder ? rfProperties : null;

            }
            else if (test.IsRecord)
            {
                LFRecordProperties recProperties = test.RecordProperties;
                calculatedDisposition = DateTimeUtil.GetShortDateString((DateTime)recProperties.CalcDispEligDate(date));
                retentionObject = test.IsRecord ? recProperties : null;
            }
            // Transfers are projected from the supplied date itself, unlike EventProjection, which
            // first derives a cutoff date from event dates.
            if (retentionObject != null)
            {
                dataToReturn.Add("Transfers", RecordFolderHelper.GetProjectedTransferLocationData(retentionObject, date));
            }
            dataToReturn.Add("FinalDispEligibilityDate", calculatedDisposition);
            var js = new System.Web.Script.Serialization.JavaScriptSerializer();
            return js.Serialize(dataToReturn);
        }

    }

    /// <summary>
    /// Shows an email input that is prefilled from the "email" query value when one is given.
    /// </summary>
    public class EWSAutodiscover : DialogPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText EmailInput;

        protected override void OnLoad(EventArgs e)
        {
            OKName = StringTable.GetString("OK");
            OKFunc = "OKClick";
            ShowButtons = true;
            ShowCancel = true;

            base.OnLoad(e);

            // The email is copied into the input after base.OnLoad. An empty or missing value
            // leaves the input as the markup defines it.
            string email = Request.QueryString["email"];
            if (!string.IsNullOrEmpty(email))
            {
                EmailInput.Value = email;
            }
        }
    }

    /// <summary>
    /// Passes the raw "r" and "i" query values to the versioning grid without parsing them.
    /// </summary>
    public class VersioningHistory : DialogPage
    {
        private string m_entryId;
        private string m_repository;

        #region Properties
        public string EntryId { get { return this.m_entryId; } }
        public string Repository { get { return this.m_repository; } }
        #endregion

        #region Control Declarations
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblDeleteMessage;
        protected global::Obnevio.WebAccess.Common.Controls.VersioningGrid VersioningGrid;
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            this.m_repository = this.Request.QueryString["r"];
            this.m_entryId = this.Request.QueryString["i"];
            // The grid receives its repository and entry before base.OnLoad raises the page's Load
            // event, and before child controls run their own load.
            this.VersioningGrid.RepositoryName = this.m_repository;
            this.VersioningGrid.EntryID = this.m_entryId;
            base.OnLoad(e);
        }


    }

    /// <summary>
    /// For one or more vital-record documents, projects the next review date from a date in the
    /// query string. It reports the distinct results through text and inline-style fields that the
    /// markup reads.
    /// </summary>
    public class VRReviewDateProjection : DialogPage
    {
        protected string CallbackFunc;
        /// <summary>
        /// The *Display fields hold inline CSS: an empty string shows an element and "display:
        /// none;" hides it. At first only the review-date message is visible.
        /// </summary>
        protected string ReviewDateMessageString = "";
        protected string ReviewDateMessageDisplay = "";
        protected string NextReviewDateString = "";
        protected string NextReviewDateDisplay = "display: none;";
        protected string MultipleReviewDatesDisplay = "display: none;";

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
        protected global::Obnevio.WebAccess.Dialogs.DatePickerModules.DatePicker ReviewDatePicker;

        protected override void OnLoad(EventArgs e)
        {
            LoadCallbackFunc();
            if (!IsPostBack && !IsCallback && !string.IsNullOrEmpty(Request.QueryString["db"]) && !string.IsNullOrEmpty(Request.QueryString["id"]))
            {
                string database = Request.QueryString["db"];
                this.Database = database;

                string[] ids = Request.QueryString["id"].Split(',');
                this.IDs = ids;
                // The "no projected date selected" message is loaded only on a first request that
                // carries both "db" and "id".
                ReviewDateMessageString = StringTable.GetString("NO_PROJECTED_DATE_SELECTED");
                
                string dateString = Request.QueryString["date"];
                if (!string.IsNullOrEmpty(dateString))
                {
                    DateTime date;
                    // If parsing or calculation throws, the catch leaves the initial state in
                    // place: the message is shown and the next-date and multiple-dates elements
                    // stay hidden.
                    try
                    {
                        // DateTime.Parse uses the current culture. The picker is then given the
                        // original query text rather than a reformatted date.
                        date = DateTime.Parse(dateString);
                        string[] calculatedDates = GetCalculatedDates(date);
                        ReviewDatePicker.DateString = dateString;
                        ReviewDateMessageDisplay = "display: none;";
                        NextReviewDateDisplay = "";
                        // Distinct dates are joined with the localized comma separator. The
                        // multiple-dates element appears only when more than one distinct date
                        // results; for example, three ids that yield two different dates show both
                        // dates with that element visible.
                        NextReviewDateString = String.Join(StringTable.GetString("COMMA_SEPARATOR"), calculatedDates);
                        if (calculatedDates.Length > 1)
                        {
                            MultipleReviewDatesDisplay = "";
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            ShowCancel = false;
            ShowButtons = true;
            OKName = StringTable.GetString("CLOSE");
            HelpFile = Configuration.GetHelpUrl("#Review%20Vital%20Record.htm");
            base.OnLoad(e);
        }

        protected string Database
        {
            get
            {
                return (string)ViewState["Database"];
            }
            set
            {
                ViewState["Database"] = value;
            }
        }
        protected string[] IDs
        {
            get
            {
                return (string[])ViewState["IDs"];
            }
            set
            {
                ViewState["IDs"] = value;
            }
        }

        protected void LoadCallbackFunc()
        {
            if (CallbackFunc == null)
                CallbackFunc = "callback_bridgeFunc.apply(this, arguments);";
        }

        /// <summary>
        /// Unlike the other projection methods, this one processes every id. Each id is parsed with
        /// int.Parse and resolved through a shortcut if needed. The entry is then cast to
        /// LFDocument, so a non-document entry throws InvalidCastException, which OnLoad catches.
        /// </summary>
        protected string[] GetCalculatedDates(DateTime date)
        {
            ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Page.Session);
            LFDatabase repository = cm.GetRepositoryByName(Database);

            string[] ids = IDs;
            List<DateTime> datesToBeSorted = new List<DateTime>();
            for (int i = 0; i < ids.Length; i++)
            {
                LFDocument doc = null;
                ILFEntry test = (ILFEntry)repository.GetEntryByID(int.Parse(ids[i]));
                if (test.EntryType == Entry_Type.CLINK_TYPE)
                {
                    doc = (LFDocument)((LFShortcut)test).EntryReferenced;
                }
                else
                {
                    doc = (LFDocument)test;
                }
                LFRecordProperties recProperties = doc.RecordProperties;
                DateTime eligibleDate = (DateTime)recProperties.CalcNextReviewDate(date);
                // Duplicates are dropped by exact DateTime equality, time included. For example,
                // results D2, D1, D2 leave D2 and D1, which the sort then orders as D1, D2.
                if (datesToBeSorted.Contains(eligibleDate) == false)
                {
                    datesToBeSorted.Add(eligibleDate);
                }
                // Each resolved document is disposed once its review date has been read.
                doc.Dispose();
            }
            // The dates are sorted ascending before being formatted as short date strings.
            datesToBeSorted.Sort();

            List<string> dates = new List<string>();
            foreach (DateTime sortedDate in datesToBeSorted)
            {
                dates.Add(DateTimeUtil.GetShortDateString(sortedDate));
            }
            return dates.ToArray();

        }

    }
}
