/*
 * Shows the record-management properties of one repository entry in a dialog, with the entry
 * picked by the "i" (id) and "r" (repository) query values. OnLoad first sets the text direction,
 * then calls ProcessQueryString, which must run before anything else because it sets m_id,
 * m_repository and m_readonly. InitUI runs on every request and sets control states, the dialog
 * title and the icon for the entry. FillData runs only on the first request. It loads the entry's
 * values and builds two JavaScript arrays, cutoffInstructions and retentionSchedules, which
 * JavascriptData emits. Element 0 of each array is a "not applicable" placeholder that matches the
 * "(none)" first dropdown item, so a dropdown index is also an array index.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Drawing2D;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Dialogs.DatePickerModules;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class RecordProperties : DialogPage
    {
        /// <summary>
        /// Set to true when the query has a non-empty "readonly" value or the connection lacks the
        /// DispositionManagement privilege. InitUI and FillData both read it to lock controls.
        /// </summary>
        private bool m_readonly = false;
        /// <summary>
        /// Set by InitUI from bit 64 of the entry's Flags. It is false when that bit is set and the
        /// entry is handled as a record folder, and true otherwise.
        /// </summary>
        private bool m_NotRF = false;
        /// <summary>
        /// Comes from the database's TransferOrAccessionToNARA option and becomes false if reading
        /// it throws. InitUI uses it to choose the text for PermanentLabel.
        /// </summary>
        private bool m_isNARA = false;
        private int m_id;
        private string m_repository;
        /// <summary>
        /// Collects JavaScript variable declarations during FillData. On a postback FillData is
        /// skipped, so this stays empty and JavascriptData renders an empty script element.
        /// </summary>
        private string m_javascriptData = "";
        private string m_errorScript = "";
        /// <summary>
        /// The CSS side for the leading edge of the text; opp_hDirection is the other side. Both
        /// are set at the start of OnLoad.
        /// </summary>
        protected string hDirection;
        protected string opp_hDirection;

        /// <summary>
        /// Text for the permanent option, chosen in InitUI from IsNARA.
        /// </summary>
        protected string PermanentLabel;

        public bool Readonly { get { return m_readonly; } }
        public bool NotRF { get { return m_NotRF; } }
        public bool IsNARA { get { return m_isNARA; } }
        public int DocumentID { get { return m_id; } }
        public string Repository { get { return m_repository; } }
        public string JavascriptData { get { return "<script>" + m_javascriptData + "</script>"; } }
        public string ErrorScript { get { return m_errorScript; } }

        protected override void OnLoad(EventArgs e)
        {

            // For a right-to-left string table, hDirection is "right" and opp_hDirection is
            // "left". InitUI then floats the icon right with a 10px left margin, and the
            // left-to-right case mirrors this.
            if (StringTable.GetString("_DIRECTION") == "rtl")
            {
                hDirection = "right";
                opp_hDirection = "left";
            }
            else
            {
                hDirection = "left";
                opp_hDirection = "right";
            }


            // ProcessQueryString must come first because InitUI and FillData use the id,
            // repository and read-only flag it sets. FillData is limited to the first request so
            // that it does not overwrite values the user posted back.
            ProcessQueryString();
            InitUI();

            if (!IsPostBack)
            {
                FillData();
            }

            this.OKFunc = "OKClick";
            this.OKName = StringTable.GetString("OK");
            this.CancelName = StringTable.GetString("CANCEL");
            this.HelpFile = Common.Configuration.GetHelpUrl("#Record%20Folder%20Properties.htm");

            base.OnLoad(e);
        }

        private void ProcessQueryString()
        {
            // int.Parse throws when "i" is missing or not numeric, so the page needs a valid
            // numeric id.
            m_id = int.Parse(Request["i"]);
            m_repository = Request["r"];

            // One repository lookup supplies both the database, used for the NARA option, and the
            // connection, used for the privilege check.
            Repository rep = ConnectionManager.GetConnectionManager(Session).GetRepositoryByNameEx(m_repository);
            LFSO91Lib.LFDatabase Db = rep.DB;

            // user may be using locked down settings, in which case this page should not be editable at all
            if (string.IsNullOrEmpty(Request["readonly"]))
            {
                // Any non-empty "readonly" value forces read-only. Otherwise the page is editable
                // only when the user holds the DispositionManagement privilege.
                m_readonly = !rep.Conn.get_HasPrivilege(LFSO91Lib.Privilege.DispositionManagement);
            }
            else
            {
                m_readonly = true;
            }

            try
            {
                // if we're licensed for NARA and we're an admin, then we can make the record a permanent record
                // to be sent off to NARA later.  We could also potentially have the dispostion process do 
                // other things, so this option can't be solely decided by licensing.
                m_isNARA = Db.DatabaseOptions.TransferOrAccessionToNARA;
            }
            catch (Exception)
            {
                // Any failure while reading the option is treated as "not NARA", so the standard
                // permanent label is shown.
                m_isNARA = false;
            }
        }

        private void InitUI()
        {
            // FillData may also set the date picker to read-only later, for entries that are not
            // record folders.
            DatePickerControl.ReadOnly = m_readonly;

            if (IsNARA)
            {
                PermanentLabel = StringTable.GetString("SET_TRANSFER_TO_NARA");
            }
            else
            {
                PermanentLabel = StringTable.GetString("DESIGNATE_THESE_RECORDS_AS_PERMANENT");
            }


            // Locks every editing control. ReviewIntervalValue is a plain HTML input, so it uses
            // Disabled instead of Enabled.
            if (m_readonly)
            {
                this.DispositionAuthorityTextBox.CssClass += " Readonly";
                this.PermanentCheckBox.Enabled = false;
                this.CutoffInstructionDropDown.Enabled = false;
                this.RetentionScheduleDropDown.Enabled = false;
                this.VitalCheckBox.Enabled = false;
                this.ReviewCycleDropDown.Enabled = false;
                this.DispositionAuthorityTextBox.ReadOnly = true;
                this.ReviewIntervalValue.Disabled = true;
                this.ReviewIntervalUnit.Enabled = false;
            }


            EntryIconImage.Attributes.CssStyle["float"] = hDirection;
            EntryIconImage.Attributes.CssStyle["margin-" + opp_hDirection] = "10px";

            ReviewCycleRadio.Text = StringTable.GetString("REVIEW_CYCLE_PROMPT");
            ReviewCycleRadio.Checked = true;
            ReviewIntervalRadio.Text = StringTable.GetString("REVIEW_INTERVAL_PROMPT");

            // The unit list has a fixed order: index 0 is a blank item with value "-1", index 1 is
            // day and index 2 is month. FillData selects units by these positions, so changing the
            // order would select the wrong unit.
            ReviewIntervalUnit.Items.Clear();
            ReviewIntervalUnit.Items.Add(new ListItem(StringTable.GetString(""), "-1"));
            ReviewIntervalUnit.Items.Add(new ListItem(StringTable.GetString("REVIEW_INTERVAL_UNIT_DAY"),
                LFSO91Lib.Review_Interval_Unit.LFReviewIntervalUnitDay.ToString()));
            ReviewIntervalUnit.Items.Add(new ListItem(StringTable.GetString("REVIEW_INTERVAL_UNIT_MONTH"),
                LFSO91Lib.Review_Interval_Unit.LFReviewIntervalUnitMonth.ToString()));

            LFSO91Lib.LFDatabase db = ConnectionManager.GetConnectionManager(Session).GetRepositoryByName(m_repository);

            LFSO91Lib.ILFEntry entry = db.GetEntryByID(m_id);
            // When the entry is a shortcut, the dialog shows and locks controls for the entry it
            // points to.
            if (entry.IsShortcut) // follow the shortcut for the purpose of this dialog
            {
                entry = ((LFSO91Lib.ILFShortcut)entry).EntryReferenced;
            }
            // If bit 64 is set, the entry is cast to a folder and its record-folder properties are
            // read. Otherwise the entry's own record properties are read. In either case, an entry
            // that is already cut off cannot change its cutoff instruction.
            if ((entry.Flags & 64) > 0)
            {
                m_NotRF = false;
                LFSO91Lib.ILFFolder tmp = (LFSO91Lib.ILFFolder)entry;
                if (tmp.RecordFolderProperties.IsCutoff)
                {
                    this.CutoffInstructionDropDown.Enabled = false;
                }
                this.Title = StringTable.GetString("RECORD_FOLDER_PROPERTIES");
            }
            else
            {
                m_NotRF = true;
                if (entry.RecordProperties.IsCutoff)
                {
                    this.CutoffInstructionDropDown.Enabled = false;
                }
                this.Title = StringTable.GetString("RECORD_PROPERTIES");
            }

            // The "../" prefix makes the icon path resolve from the dialog's location one level
            // down.
            EntryIconImage.Src = "../" + EntryHelper.GetIconPathFromEntry(m_id, db, Server, true);
        }

        private void FillData()
        {
            LFSO91Lib.LFDatabase db = ConnectionManager.GetConnectionManager(Session).GetRepositoryByName(m_repository);
            LFSO91Lib.ILFEntry entry = db.GetEntryByID(m_id);
            if (entry.IsShortcut) // follow the shortcut for the purpose of this dialog
            {
                entry = ((LFSO91Lib.ILFShortcut)entry).EntryReferenced;
            }
            RMInfo rmInfo = null;
            // Documents and folders each go through their own RMHelper.GetRMInfo overload. The
            // resulting rmInfo supplies every value shown below.
            if (entry.EntryType == LFSO91Lib.EntryType.DOCUMENT)
            {
                rmInfo = RMHelper.GetRMInfo((LFSO91Lib.LFDocument)entry);
            }
            else
            {
                rmInfo = RMHelper.GetRMInfo((LFSO91Lib.LFFolder)entry);
            }

            this.NameTextBox.Value = rmInfo.EntryName;

            this.PermanentCheckBox.Checked = rmInfo.IsPermanent;

            // if the properties are cutoff, but the record folder is not cutoff, the dates are different,
            // the user should not see the date, or be able to modify the cutoff instructions, unless the
            // user specifically has decided to uncutoff them.
            LFSO91Lib.ILFRecordProperties rp;
            LFSO91Lib.ILFRecordFolderProperties rf;

            try
            {
                rp = entry.RecordProperties;
                rf = ((LFSO91Lib.ILFFolder)rp.RecordFolder).RecordFolderProperties;

                // Hides the date picker and the cutoff instruction area when the record is cut off
                // but its folder is not, or when their cutoff dates differ. Object.Equals counts
                // two nulls as equal, so a set record date against a null folder date counts as
                // different and hides them.
                if ((rp.IsCutoff && !rf.IsCutoff) || !Object.Equals(rp.CutoffDate, rf.CutoffDate))
                {
                    this.DatePickerControlContainer.Style[HtmlTextWriterStyle.Display] = "none";
                    this.DatePickerControlContainer.Style[HtmlTextWriterStyle.Visibility] = "hidden";
                    this.CutoffInstructionDiv.Style[HtmlTextWriterStyle.Display] = "none";
                    this.CutoffInstructionDiv.Style[HtmlTextWriterStyle.Visibility] = "hidden";
                }
                else
                {
                    DatePickerControl.DateString = DateTimeUtil.GetShortDateString(rmInfo.FilingDate);
                    DatePickerControl.DateValue = rmInfo.FilingDate;
                }

            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // the "recordProperties" call will throw an exception on non-record entries
                DatePickerControl.DateString = DateTimeUtil.GetShortDateString(rmInfo.FilingDate);
                DatePickerControl.DateValue = rmInfo.FilingDate;
            }

            LFSO91Lib.LFRecordMgrProperties mgr = db.RecordMgrProperties;
            LFSO91Lib.ILFCollection allCutoffInstructions = mgr.GetAllCutoffCriteria();

            // Populate the cutoff instruction dropdown.
            this.CutoffInstructionDropDown.Items.Clear();
            // The "(none)" item at index 0 lines up with the placeholder element that starts the
            // cutoffInstructions array.
            this.CutoffInstructionDropDown.Items.Add("(" + StringTable.GetString("NONE") + ")");
            this.CutoffInstructionDropDown.SelectedIndex = 0;

            // The doubled braces are escapes for string.Format. The first element fills all six
            // fields with the same escaped "not applicable" text.
            m_javascriptData += string.Format(
                "var cutoffInstructions = [{{Type: \"{0}\", Cycle: \"{0}\", Interval: \"{0}\", DocumentRelationship: \"{0}\", LinkedDocumentAction: \"{0}\", Location: \"{0}\"}}",
                StringUtil.JsEscape(StringTable.GetString("NOT_APPLICABLE")));
            foreach (LFSO91Lib.ILFCutoffCriterion criterion in allCutoffInstructions)
            {
                string cycle = StringTable.GetString("NOT_APPLICABLE");
                if (criterion.Cycle != null)
                {
                    cycle = string.Format("{0} ({1})", criterion.Cycle.Code, criterion.Cycle.Description);
                }
                // An Interval above 1 uses the months formatter, so 3 becomes the X_MONTHS text
                // filled with 3. Exactly 1 gives ONE_MONTH, and 0 or a negative value gives "not
                // applicable".
                string interval = (criterion.Interval > 1 ? string.Format(StringTable.GetString("X_MONTHS_FORMATTER"), criterion.Interval) :
                    (criterion.Interval > 0 ? StringTable.GetString("ONE_MONTH") : StringTable.GetString("NOT_APPLICABLE")));
                string relationship = StringTable.GetString("NOT_APPLICABLE");
                string action = StringTable.GetString("NOT_APPLICABLE");
                string linkedDocLocation = StringTable.GetString("NOT_APPLICABLE");
                // Relationship, action and location are filled only for linked-document criteria.
                // For all other types they stay "not applicable".
                if (criterion != null && criterion.Type == LFSO91Lib.Disposition_Type.LFDispositionLinkedDocs)
                {
                    LFSO91Lib.ILFLinkType link = criterion.TriggerLinkType;
                    if (link != null)
                    {
                        relationship = string.Format("{0}:{1}", link.SourceName, link.TargetName);
                    }
                    LFSO91Lib.Disposition_Trigger_Action act = criterion.TriggerAction;
                    // The action text is FINAL_DISPOSITION on every path. Only the location
                    // differs: a move leaves it "not applicable", a destroy gives "any location",
                    // and any other action uses the trigger location's name.
                    if (act == LFSO91Lib.Disposition_Trigger_Action.LFDispositionTriggerActionMove)
                    {
                        action = StringTable.GetString("FINAL_DISPOSITION");
                    }
                    else
                    {
                        action = StringTable.GetString("FINAL_DISPOSITION");
                        if (act == LFSO91Lib.Disposition_Trigger_Action.LFDispositionTriggerActionDestroy)
                        {
                            linkedDocLocation = StringTable.GetString("ANY_LOCATION");
                        }
                        else
                        {
                            LFSO91Lib.LFLocation loc = criterion.TriggerLocation;
                            linkedDocLocation = loc.Name;
                        }
                    }
                }

                this.CutoffInstructionDropDown.Items.Add(new ListItem(criterion.Name, criterion.ID.ToString()));

                // The match is by name. If several criteria share the record's cutoff name, the
                // last one wins, because each match overwrites SelectedIndex.
                if (rmInfo.HasCutoffCriterion && rmInfo.CutoffName == criterion.Name)
                {
                    this.CutoffInstructionDropDown.SelectedIndex = this.CutoffInstructionDropDown.Items.Count - 1;
                }

                // Each criterion is appended in the same order as its dropdown item, which keeps
                // dropdown and array indices aligned.
                m_javascriptData += string.Format(
                    ", {{Type: \"{0}\", Cycle: \"{1}\", Interval: \"{2}\", DocumentRelationship: \"{3}\", LinkedDocumentAction: \"{4}\", Location: \"{5}\"}}",
                    StringUtil.JsEscape(StringTable.GetString(criterion.Type.ToString())),
                    StringUtil.JsEscape(cycle),
                    StringUtil.JsEscape(interval),
                    StringUtil.JsEscape(relationship),
                    StringUtil.JsEscape(action),
                    StringUtil.JsEscape(linkedDocLocation));
            }
            m_javascriptData += "];";

            // The retention array also starts with a "not applicable" placeholder, here with seven
            // fields, to match the "(none)" item added below.
            m_javascriptData += string.Format(
                "var retentionSchedules = [{{Type: \"{0}\", For: \"{0}\", Location: \"{0}\", Superseded: \"{0}\", Event: \"{0}\", Metadata: \"{0}\", Schedule: \"{0}\"}}",
                StringUtil.JsEscape(StringTable.GetString("NOT_APPLICABLE")));

            LFSO91Lib.ILFCollection allRetentionSchedules = mgr.GetAllRetentionSchedules();

            // populate retention schedule dropdown
            this.RetentionScheduleDropDown.Items.Clear();
            this.RetentionScheduleDropDown.Items.Add("(" + StringTable.GetString("NONE") + ")");
            this.RetentionScheduleDropDown.SelectedIndex = 0;
            foreach (LFSO91Lib.ILFRetentionSchedule retSched in allRetentionSchedules)
            {
                this.RetentionScheduleDropDown.Items.Add(new ListItem(retSched.Name, retSched.ID.ToString()));

                // Selection is again by name, and the last matching schedule wins.
                if (rmInfo.HasRetentionSchedule && rmInfo.RetentionName == retSched.Name)
                {
                    this.RetentionScheduleDropDown.SelectedIndex = this.RetentionScheduleDropDown.Items.Count - 1;
                }

                string supersededFolder = "";
                string triggerEvent = "";
                string altRetention = "";
                string finalDisposition = "";
                // The value worked out here is written to the Metadata property, not to
                // Superseded; Superseded is always YES. Keep-by-reference and keep-by-copy give
                // YES, delete gives NO, and any other value gives "not applicable".
                switch (retSched.KeepMetadata)
                {
                    case LFSO91Lib.Retention_Instruction.LFRetentionKeepByReference:
                    case LFSO91Lib.Retention_Instruction.LFRetentionKeepByCopy:
                        supersededFolder = StringTable.GetString("YES");
                        break;
                    case LFSO91Lib.Retention_Instruction.LFRetentionDelete:
                        supersededFolder = StringTable.GetString("NO");
                        break;
                    default:
                        supersededFolder = StringTable.GetString("NOT_APPLICABLE");
                        break;
                }
                // Both the trigger event and the alternate schedule depend only on whether an
                // alternate schedule exists. When one does, TriggerEvent is read as well.
                if (retSched.AltRetentionSchedule == null)
                {
                    triggerEvent = StringTable.GetString("NOT_APPLICABLE");
                    altRetention = StringTable.GetString("NOT_APPLICABLE");
                }
                else
                {
                    triggerEvent = retSched.TriggerEvent.Name;
                    altRetention = retSched.AltRetentionSchedule.Name;
                }

                // A missing final-disposition location and a location with an empty name both show
                // "not applicable".
                if (retSched.FinalDispositionLocation == null || string.IsNullOrEmpty(retSched.FinalDispositionLocation.Name))
                {
                    finalDisposition = StringTable.GetString("NOT_APPLICABLE");
                }
                else
                {
                    finalDisposition = retSched.FinalDispositionLocation.Name;
                }

                // JavaScript reads object properties by key, so the order of the placeholders in
                // this format does not matter. Type is looked up in the string table by the name
                // of the enum value.
                m_javascriptData += string.Format(
                    ", {{Type: \"{0}\", For: \"{1}\", Location: \"{2}\", Superseded: \"{3}\", Metadata: \"{4}\", Event: \"{5}\", Schedule: \"{6}\"}}",
                    StringUtil.JsEscape(StringTable.GetString(retSched.FinalDispositionAction.ToString())),
                    StringUtil.JsEscape(MakeHoldDurationString(retSched)),
                    StringUtil.JsEscape(finalDisposition),
                    StringUtil.JsEscape(StringTable.GetString("YES")),
                    StringUtil.JsEscape(supersededFolder),
                    StringUtil.JsEscape(triggerEvent),
                    StringUtil.JsEscape(altRetention));
            }
            m_javascriptData += "];";


            // populate the review cycle dropdown
            bool hasReviewCycle = (rmInfo != null && rmInfo.HasReviewCycle);
            // A review interval counts as present whenever its unit is anything other than NotSet.
            bool hasReviewInterval = (rmInfo != null && rmInfo.ReviewIntervalUnit != LFSO91Lib.Review_Interval_Unit.LFReviewIntervalUnitNotSet);

            LFSO91Lib.ILFCollection allCycles = mgr.GetAllCycles();
            ReviewCycleDropDown.Items.Clear();
            // This list has no "(none)" item. When no cycle code matches, no item is explicitly
            // selected.
            foreach (LFSO91Lib.ILFCycle cycle in allCycles)
            {
                ReviewCycleDropDown.Items.Add(new ListItem(string.Format("{0} ({1})", cycle.Code, cycle.Description), cycle.Code));

                if (rmInfo.HasReviewCycle && rmInfo.ReviewCycleCode == cycle.Code)
                {
                    ReviewCycleDropDown.SelectedIndex = ReviewCycleDropDown.Items.Count - 1;
                }
            }

            // by default, if vital metadata is set, the vital checkbox is checked
            VitalCheckBox.Checked = (hasReviewCycle ? true : hasReviewInterval);
            // A review cycle takes precedence over an interval. The cycle radio was already
            // checked in InitUI, so with neither present it stays checked.
            if (hasReviewCycle)
            {
                ReviewCycleRadio.Checked = true;
            }
            else if (hasReviewInterval)
            {
                ReviewIntervalRadio.Checked = true;
                ReviewIntervalValue.Value = rmInfo.ReviewInterval.ToString();
                // The unit is mapped to the fixed positions set up in InitUI: month selects index
                // 2 and day selects index 1. Any other unit leaves the selection as it was.
                switch (rmInfo.ReviewIntervalUnit)
                {
                    case LFSO91Lib.Review_Interval_Unit.LFReviewIntervalUnitMonth:
                        ReviewIntervalUnit.SelectedIndex = 2;
                        break;
                    case LFSO91Lib.Review_Interval_Unit.LFReviewIntervalUnitDay:
                        ReviewIntervalUnit.SelectedIndex = 1;
                        break;
                }
            }

            DispositionAuthorityTextBox.Text = rmInfo.Authority;

            // An editable entry that rmInfo reports as not a record folder still has most fields
            // locked. The retention schedule dropdown and the review interval value and unit
            // controls stay enabled.
            if (false == m_readonly && (rmInfo.IsRecordFolder == false))
            {
                DatePickerControl.ReadOnly = true;

                DispositionAuthorityTextBox.CssClass += " Readonly";
                this.PermanentCheckBox.Enabled = false;
                this.CutoffInstructionDropDown.Enabled = false;
                this.VitalCheckBox.Enabled = false;
                this.ReviewCycleDropDown.Enabled = false;
                DispositionAuthorityTextBox.ReadOnly = true;
            }

        }

        // This function returns the hold duration of the "trigger event",
        // plus the durations of all the transfers.
        private string MakeHoldDurationString(LFSO91Lib.ILFRetentionSchedule retentionSchedule)
        {
            // The hold duration and the duration of every transfer are summed as months and then
            // split into years and months. For example, a hold of 18 plus transfers of 6 and 4
            // gives 28 months, which is 2 years and 4 months.
            int months = retentionSchedule.HoldDuration;
            // Transfers are read through get_Transfer with indices 1 to TransferCount inclusive.
            for (int i = 1, count = retentionSchedule.TransferCount; i <= count; i++)
            {
                LFSO91Lib.ILFTransfer transfer = retentionSchedule.get_Transfer(i);
                months += transfer.Duration;
            }
            int years = months / 12;
            months = months % 12;

            return string.Format(StringTable.GetString("YEARS_MONTHS_FORMATTER"), years, months);
        }
    }
}
